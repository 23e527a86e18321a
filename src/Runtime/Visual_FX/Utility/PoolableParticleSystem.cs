/*
 * Component referencing a root particle system and an array of all its systems.
 */
using UnityEngine;

public class PoolableParticleSystem : MonoBehaviour
{
    public ParticleSystem rootParticleSystem;
    public ParticleSystem[] allParticleSystems;
}
