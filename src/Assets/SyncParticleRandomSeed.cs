/*
 * In Awake, gives each listed particle system a randomSeed made by reinterpreting a float's bits
 * as a uint. The float starts at 0 and then takes the previous system's seed value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SyncParticleRandomSeed : MonoBehaviour
{
    [SerializeField] public List<ParticleSystem> ps;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        var p = 0f;
        for (var i = 0; i < ps.Count; i++)
        {
            ps[i].randomSeed = System.BitConverter.ToUInt32(System.BitConverter.GetBytes(p), 0);
            Debug.Log((float)ps[i].randomSeed);
            p = (float)ps[i].randomSeed;
        }
    }
}
