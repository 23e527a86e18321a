/*
 * Creates an empty GameObject named "SpawnPointCube" at the given position; each call adds
 * another.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class SpawnPointChecker
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SpawnCubes(Vector3 position)
    {
        var cube = new GameObject("SpawnPointCube");
        cube.transform.position = position;
    }
}
