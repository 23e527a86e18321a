/*
 * Tracks the voxel cells a buildable occupies and destroys its game object once the last listed
 * cell is removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacilityBuildableVoxelContainer : MonoBehaviour
{
    public List<Vector3Int> voxelCoords = new List<Vector3Int>();

    public void MassDeletionCheck(Vector3Int coord)
    {
        voxelCoords.Remove(coord);
        if (voxelCoords.Count == 0)
        {
            Destroy(gameObject);
        }
    }
}
