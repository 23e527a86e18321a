/*
 * One weighted prefab choice. The inspector limits spawnRate to the range 0–1.
 */
using System;
using UnityEngine;

[Serializable]
public class PrefabOption
{
    public GameObject prefab;
    [Range(0f, 1f), Tooltip("How often to spawn this prefab option relative to other prefab options.")]
    public float spawnRate;
}
