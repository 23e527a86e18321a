/*
 * Component listing instanced mesh groups, each with its transform matrices and instance count,
 * plus a target material, layer mask and material property block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GridMaskCBManager : MonoBehaviour
{
    [Serializable]
    public struct InstancedGroup
    {
        public Mesh mesh;
        public int submeshCount;
        public Matrix4x4[] transformMatrices;
        public int numInstances;
    }

    [SerializeField]
    public List<InstancedGroup> instancedGroups;
    [SerializeField]
    public Material targetMaterial;
    [SerializeField]
    public LayerMask layerMask;
    public MaterialPropertyBlock propBlock;
}
