/*
 * Base component for build and erase effects: holds timing and mode fields plus three virtual
 * hooks, all empty here, that subclasses override to set up, update and stop their particles.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildEffect : MonoBehaviour
{
    public float lifetime;
    public float steadyLifetime;
    public float lifetimeWhileErasing;
    public float steadyLifetimeWhileErasing;
    public float curTime;
    public bool isInInactiveMode;
    public bool currentlyScreenshaking;

    public virtual void DisableAllParticles()
    {
    }

    public virtual void SetupEffect(List<Renderer> renderers, bool isErasing, BuilderInfo info)
    {
    }

    public virtual void UpdateEffect(float uncurvedProgress, List<Renderer> renderers, BuilderInfo info)
    {
    }
}
