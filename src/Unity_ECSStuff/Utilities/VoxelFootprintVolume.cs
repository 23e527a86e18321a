/*
 * Component holding an integer voxel box and a subtract mode. ExecuteAlways makes it active in
 * edit mode as well as play mode.
 */
using NaughtyAttributes;
using Rewired;
using UnityEngine;

[ExecuteAlways]
public class VoxelFootprintVolume : MonoBehaviour
{
    public Vector3Int minInt;
    public Vector3Int maxInt;
    public bool isSubtractOperation;

    [ReadOnly]
    [SerializeField]
    public Vector3 _lastPos;
}
