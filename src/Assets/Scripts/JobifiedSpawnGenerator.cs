/*
 * Spawn job for a SpawnGroup. On Execute it gives each placement option a fresh, empty object list
 * and then calls that option's GetThrowIndex.
 */
using System.Collections.Generic;
using UnityEngine;

public class JobifiedSpawnGenerator
{
    public SpawnGroup spawnGroup;
    public float density;
    public int seed;

    public void Execute()
    {
        foreach (SpawnGroup.PlacementOption option in spawnGroup.placementOptions)
        {
            option.placed_objects = new List<GameObject>();
            option.GetThrowIndex();
        }
    }
}
