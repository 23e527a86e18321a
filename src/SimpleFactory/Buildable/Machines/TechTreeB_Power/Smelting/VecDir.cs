/*
 * Six unit direction vectors in a fixed order: forward, right, back, left, up, down.
 */
using UnityEngine;

public static class VecDir
{
    public static readonly Vector3[] dirList = { Vector3.forward, Vector3.right, Vector3.back, Vector3.left, Vector3.up, Vector3.down };
}
