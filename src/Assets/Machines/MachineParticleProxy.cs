/*
 * A MonoBehaviour on a machine prefab that forwards every call to its MachineParticleState field.
 * The state tracks whether a ParticleSystem is bound, whether looping playback is on, and whether
 * a one-shot was requested while nothing was bound. Because the state is a struct held in a field,
 * the proxy's calls change its own copy in place. A system assigned later picks up a pending
 * one-shot or an active loop.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Profiling;

//Attached to the machine prefab, should be really simple -
//most of the update logic is handled by MachineParticleState struct which instances are managed by 
//the macine list
public class MachineParticleProxy : MonoBehaviour
{
    /// <summary>
    /// Excluded from Unity serialization. A copy of this struct taken elsewhere would not see or
    /// affect the proxy's own state.
    /// </summary>
    [System.NonSerialized]
    public MachineParticleState state;

    #region Public API
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayOneShot() {
        state.PlayOneShot();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play() {
        state.Play();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop() {
        state.Stop();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateParticleState(bool turnOn, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) {
        state.UpdateParticleState(turnOn, stopBehavior);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AssignParticleSystem(ParticleSystem instance) {
        state.AssignParticleSystem(instance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForgetParticleSystem() {
        state.ForgetParticleSystem();
    }
    #endregion
}

//Cluster this information tightly for the job
[System.Serializable]
public struct MachineParticleState
{
    /// <summary>
    /// Kept next to the reference so the play paths can branch on a plain bool.
    /// </summary>
    public bool hasParticleInstance;
    public ParticleSystem particleInstance;

    public bool playing;
    /// <summary>
    /// Set when a one-shot is requested with no system bound; AssignParticleSystem reads it to
    /// start playback on arrival.
    /// </summary>
    public bool playingWithoutInstance;

    public int prevParticleStreamingIndex;
    public int particleStreamingTruthIndex;

    public MachineParticleProxy myProxy;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init() {
        hasParticleInstance = false;
        particleInstance = null;
        playing = false;
        playingWithoutInstance = false;
        prevParticleStreamingIndex = -1;
        particleStreamingTruthIndex = -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Clear() {
        particleInstance = null;
        hasParticleInstance = false;
        playing = false;
        playingWithoutInstance = false;
    }

    #region Public API
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayOneShot() {
        // Plays on every call, with no check against playing, so repeated one-shots restart.
        // Without a bound system the request is only remembered.
        if (hasParticleInstance) {
            Assert.IsNotNull(particleInstance);
            
            Profiler.BeginSample("SetActive");
            particleInstance.gameObject.SetActive(true);
            Profiler.EndSample();
            Assert.AreEqual(true, hasParticleInstance);
            //If we are changing a machine to be dead and are using a one shot the particle instance will
            //be nulled out before we would have finished playing it - use a flag to work around this hacky issue
            particleInstance.Play();
            playingWithoutInstance = false;
        } else {
            playingWithoutInstance = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play() {
        // Activates the GameObject on every call but starts the system only when moving from not
        // playing to playing. Without a bound system nothing is recorded, so, unlike a one-shot,
        // this request is not replayed on assignment.
        if (hasParticleInstance) {
            Profiler.BeginSample("SetActive");
            particleInstance.gameObject.SetActive(true);
            Profiler.EndSample();

            if (!playing) {
                particleInstance.Play();
                playing = true;
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop(bool withChildren = true, 
        ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) {
        // Flags are cleared only when a system is bound, so a one-shot pending without an instance
        // survives Stop.
        if (hasParticleInstance) {
            
            if (particleInstance != null) {
                Profiler.BeginSample("StopParticle");
                particleInstance.Stop(withChildren, stopBehavior);
                Profiler.EndSample();
            }

            playing = false;
            playingWithoutInstance = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateParticleState(bool turnOn, 
        ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) {
        if (turnOn) {
            Play();
        } else {
            Stop(stopBehavior: stopBehavior);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AssignParticleSystem(ParticleSystem instance) {
        Assert.IsNotNull(instance);
        particleInstance = instance;
        hasParticleInstance = true;

        if (playingWithoutInstance) {
            Profiler.BeginSample("SetActive");
            particleInstance.gameObject.SetActive(true);
            Play();
            Profiler.EndSample();
        } else if (playing) {
            particleInstance.Play();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForgetParticleSystem() {
        // Keeps the playing flags, so the next AssignParticleSystem resumes what was running.
        if (hasParticleInstance) {
            hasParticleInstance = false;
            particleInstance = null;
        }
    }
    #endregion
}
