/*
 * Cable knot with a position, a rotation, and in, out and bitangent vectors.
 */
using Unity.Mathematics;
using UnityEngine;

public struct CableKnot
{
    public Vector3    Position;
    public Quaternion Rotation;
    public float3     TangentIn;
    public float3     TangentOut;
    public float3     Bitangent;
}
