/*
 * Asset storing prebuilt render parts (mesh, materials, matrix, rotation, scale) and GPU Instancer
 * references. Every field is read-only in the inspector, so none can be edited there by hand.
 */
using GPUInstancer;
using NaughtyAttributes;
using UnityEngine;

public class StreamableRenderable : ScriptableObject
{
    [System.Serializable]
    public struct RenderableData
    {
        public Mesh mesh;
        public Material[] mats;
        public Matrix4x4 matrix;

        public Quaternion rot;
        public Vector3 scale;
    }

    [ReadOnly]
    public RenderableData[] renderableData;

    [ReadOnly]
    public bool isGPUInstanced;

    [ReadOnly]
    public GPUInstancerPrefabPrototype prototype;

    [ReadOnly]
    public GPUInstancerPrefab gpuiPrefab;
}
