/*
 * Summarizes a PlacementDefinition as a display card. UpdateInfo copies the definition's flags and
 * fills the title and counts through the helper methods, which count non-null entries and pick the
 * first prefab's instance ID. UpdateInfo sets voxMatFilters back to false and leaves pref
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

using System;
using System.Runtime.CompilerServices;
using System.Linq;

[Serializable]
public class PlacementInfoCard
{
    public GameObject pref;
    public string title;
    public int variants;

    public bool spawnObj;
    public bool spawnIgnoreProtected;
    public bool spawnVoxels;
    public bool voxMatFilters;
    public int numVoxMats;

    public VoxelMaterial[] voxMats;

    public int CountNonNull<T>(List<T> l)
    {
        int count = 0;
        // Counts the non-null entries; a null list itself throws, because ForEach is called on it.
        l.ForEach(item => { if (item != null) ++count; });
        return count;
    }

    public int CountNonNullPrefabs(PrefabOption[] l)
    {
        int count = 0;
        Array.ForEach(l, item => { if (item.prefab != null) ++count; });
        return count;
    }

    public int FirstPrefab(PrefabOption[] l)
    {
        foreach(PrefabOption o in l)
        {
            if(o.prefab != null)
                return o.prefab.GetInstanceID();
        }
        // Returned when no option has a prefab, so the title then starts with -1.
        return -1;
    }

    public void UpdateInfo(PlacementDefinition placementDefinition)
    {
        OutProtections op = placementDefinition.GetOutProtections();

        if(op.geometry == 0.125f /*empty, if definitions are not from GCS yet*/)
        {
            title = $"N/A - OUT_PROTECTIONS_NEEDS_UPDATE";
        }
        else
        {
            // For example, no prefab set and a geometry of 0.5 gives "-1 w0.5".
            title = $"{FirstPrefab(placementDefinition.prefabOptions)} w{op.geometry}";
        }

        variants = CountNonNullPrefabs(placementDefinition.prefabOptions);

        spawnObj = true;
        spawnIgnoreProtected = placementDefinition.ignoreNoSpawnZones;
        spawnVoxels = placementDefinition.spawnOnVoxels;
        voxMatFilters = false;
        numVoxMats = CountNonNull(placementDefinition.voxelMaterials);
    }
}
