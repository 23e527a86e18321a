/*
 * Collects voxel action data in four lists that only grow: extents, point counts, and values
 * paired with points. The three Push overloads choose a list by argument type. The pairing form
 * appends a value and a point together, so their indices match.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelActionList
{
    public List<Vector3Int> extents = new List<Vector3Int>();
    public List<int> pointCounts = new List<int>();
    public List<int> values = new List<int>();
    public List<Vector4> points = new List<Vector4>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Push(Vector3Int extent)
    {
        extents.Add(extent);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Push(int pointCount)
    {
        pointCounts.Add(pointCount);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Push(int value, Vector4 point)
    {
        values.Add(value);
        points.Add(point);
    }
}
