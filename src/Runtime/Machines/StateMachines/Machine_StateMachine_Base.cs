/*
 * Voxel coordinate box with a subtract mode. The skip field is excluded from serialization.
 */
using System;
using UnityEngine;

[Serializable]
public struct ModifyOperationData
{
    public Vector3Int minCoord;
    public Vector3Int maxCoord;
    public bool isSubtractOperation;
    [NonSerialized]
    public bool skip;
}
