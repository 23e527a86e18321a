/*
 * Serializable position and rotation pair for a resource's visual state.
 */
using System;
using Mirror;
using UnityEngine;

[Serializable]
public struct ResVisualData
{
    public Vector3 pos;
    public Quaternion rot;
}
