/*
 * Scans every loaded component of type T and returns the first buildable whose voxel list contains
 * the given cell, or null if none does.
 */
using UnityEngine;

public class Facility : MonoBehaviour
{
    public static T FindBuildableParentInCurrentInstance<T>(int x, int y, int z) where T : FacilityBuildableVoxelContainer
    {
        var coord = new Vector3Int(x, y, z);
        foreach (var buildable in FindObjectsOfType<T>())
        {
            if (buildable.voxelCoords.Contains(coord))
            {
                return buildable;
            }
        }
        return null;
    }
}
