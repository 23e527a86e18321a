using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// This MonoBehaviour will optimize how children particle systems are played/paused/stopped by batching their commands into the root
/// particle system.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class NestedParticleSystem : MonoBehaviour
{
    /// <summary>
    /// RequireComponent keeps a ParticleSystem on this GameObject; ReadOnly only locks these fields
    /// in the inspector.
    /// </summary>
    [ReadOnly] public ParticleSystem rootPS;
    [ReadOnly] public ParticleSystem[] particleSystems;
    [ReadOnly] public Transform[] xfms;
}
