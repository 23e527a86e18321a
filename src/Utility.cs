/*
 * FromMatrix splits a matrix into its position, rotation and lossy scale as one named tuple.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Utility
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static (Vector3 translation, Quaternion rotation, Vector3 scale) FromMatrix(Matrix4x4 matrix)
    {
        return (matrix.GetPosition(), matrix.rotation, matrix.lossyScale);
    }
}
