/*
 * Asset naming a particle prefab, with helpers that spawn a new unrotated instance at a bounds
 * center for one asset or for each asset in a list.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "Pooled Particle Data_", menuName = "Prop Data/Pooled Particle Data")]
public class PooledParticleData : ScriptableObject
{
    public GameObject prefab;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SpawnAtBounds(PooledParticleData data, Bounds bounds)
    {
        // Missing assets or prefabs are skipped, so null list entries don't stop the loop.
        if (data == null || data.prefab == null)
        {
            return;
        }
        Instantiate(data.prefab, bounds.center, Quaternion.identity);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SpawnAtBounds(List<PooledParticleData> datas, Bounds bounds)
    {
        if (datas == null)
        {
            return;
        }
        for (int i = 0; i < datas.Count; i++)
        {
            SpawnAtBounds(datas[i], bounds);
        }
    }
}
