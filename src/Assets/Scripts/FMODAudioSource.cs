/*
 * Wraps one FMOD Studio event for gameplay: a serialized event reference and description, a live
 * event instance handle, and flags that decide whether the sound follows a Transform, sits at a
 * fixed point or plays without position. Play builds a fresh instance from the reference after
 * releasing the old one, pushes 3D attributes, starts it and applies the schedule delay. The other
 * play variants create from the description and can seek to a random timeline point. _isPlaying
 * records what callers asked for, FMODIsPlaying asks FMOD, and IsPlaying combines the two. Being a
 * struct, a copy shares the same instance handle but keeps its own flags.
 */
using FMODUnity;
using NaughtyAttributes;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;
using FMOD;
using FMOD.Studio;
using UnityEngine.SceneManagement;

[Serializable]
public struct FMODAudioSource
{
    public EventReference eventReference;

    /// <summary>
    /// Set only by SetPosition, and only for 3D events; while true, Update3DParameters keeps the
    /// stored point instead of reading worldPosition.
    /// </summary>
    [NonSerialized] public bool hasPosition;
    [NonSerialized] public Vector3 position;
    /// <summary>
    /// Cached from worldPosition != null in Init and CustomSetupParameters, and cleared by
    /// DetachFromVisuals and ReleaseFromMachine.
    /// </summary>
    [NonSerialized] public bool hasTransform;
    [FormerlySerializedAs("playbackPosition")] public Transform worldPosition;
    public bool randomizePitch;
    /// <summary>
    /// Full width of the pitch spread used by SetMachinePitch, centred on a pitch of 1.
    /// </summary>
    [ShowIf("randomizePitch"), AllowNesting] public float pitchRandomRange;
    [ShowIf("randomizePitch"), AllowNesting] public float playDelay;
    [HideInInspector] public FMOD.Studio.EventInstance eventInstance;
    public FMOD.Studio.EventDescription eventDescription;
    public bool eventIs3D;
    /// <summary>
    /// Set by the play methods and cleared by Stop and Destroy, but not when FMOD ends an event on
    /// its own, so IsPlaying can stay true while FMODIsPlaying is false.
    /// </summary>
    public bool _isPlaying;
    [NonSerialized] public Action onStop;
    [NonSerialized] public bool volumeHandledByDistancePausing;

    public bool IsPlaying
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Either FMOD's state or the requested flag counts as playing, but only while the
            // reference is set and the handle is valid.
            return (FMODIsPlaying || _isPlaying) && !IsNull;
        }
    }

    public bool FMODIsPlaying
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (eventInstance.isValid())
            {
                // STARTING counts as playing, so an event reads as playing as soon as start() is
                // called.
                return eventInstance.getPlaybackState(out var state) == FMOD.RESULT.OK &&
                    (state == PLAYBACK_STATE.STARTING || state == PLAYBACK_STATE.PLAYING);
            }

            return false;
        }
    }

    public bool IsNull
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // True before the first instance is created and after DestroyInstance clears the
            // handle.
            return eventReference.IsNull || !eventInstance.isValid();
        }
    }

    public bool Mute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (!IsNull)
            {
                var result = eventInstance.getVolume(out var v);
                // Reads true only for a volume of zero or less; a failed getVolume reads as not
                // muted.
                return result == FMOD.RESULT.OK && v <= 0f;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (!IsNull)
            {
                // Unmuting sets volume to exactly 1, so any level set earlier through Volume is
                // lost.
                eventInstance.setVolume(value ? 0f : 1f);
            }
        }
    }

    public bool Is3D
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Depends only on the position and transform flags, not on eventIs3D.
            return hasPosition || hasTransform;
        }
    }

    public float MaxDistance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (eventDescription.isValid())
            {
                var result = eventDescription.getMaximumDistance(out var maxDist);
                if (result == FMOD.RESULT.OK)
                {
                    return maxDist;
                }
            }

            // A zero here can mean either an invalid description, a failed query or a real maximum
            // distance of zero.
            return 0f;
        }
    }

    public float Volume
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (eventInstance.isValid())
            {
                var result = eventInstance.getVolume(out var v);
                // Returns 0 rather than 1 when the handle is invalid or the call fails; Pitch
                // behaves the same way.
                return result == FMOD.RESULT.OK ? v : 0f;
            }

            return 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (eventInstance.isValid())
            {
                eventInstance.setVolume(value);
            }
        }
    }

    public float Pitch
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (eventInstance.isValid())
            {
                var result = eventInstance.getPitch(out var v);
                return result == FMOD.RESULT.OK ? v : 0f;
            }

            return 0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (eventInstance.isValid())
            {
                eventInstance.setPitch(value);
            }
        }
    }

    public bool IsOneShot
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // False only for a 3D event that follows a transform without a fixed point: eventIs3D
            // true, hasTransform true, hasPosition false gives false; any non-3D event gives true.
            return !eventIs3D || !hasTransform || hasPosition;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Init(ref FMOD.Studio.EventInstance newInstance)
    {
        return Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Init()
    {
        // Transform and position are reset only for a valid description, while hasPosition is
        // always cleared; eventDescription must already be assigned because Init does not look it
        // up.
        if (eventDescription.isValid())
        {
            hasTransform = worldPosition != null;
            position = Vector3.zero;

        }
        hasPosition = false;
        return eventDescription.isValid();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPosition(Vector3 position)
    {
        this.position = position;
        // A non-3D event still stores the point, which Update3DParameters sends, but hasPosition
        // stays false.
        hasPosition = eventIs3D;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update3DParameters()
    {
        // Reads the transform only for a 3D, transform-following event without a fixed point; in
        // every other case the stored position is sent unchanged.
        if (eventIs3D && hasTransform && !hasPosition)
        {
            position = worldPosition.position;
        }

        FMOD.ATTRIBUTES_3D eventAttributes = position.To3DAttributes();
        eventInstance.set3DAttributes(eventAttributes);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayRandomClip(bool releaseOnEnd = true)
    {
        if (eventDescription.isValid())
        {
            eventDescription.getLength(out var length);
            // The int overload of Random.Range excludes the maximum, so a 4000 ms event seeks to
            // somewhere in 0 to 3999 ms.
            var rng = UnityEngine.Random.Range(0, length);
            // Reuses a still-valid instance instead of replacing it; this path sets neither 3D
            // attributes nor a delay.
            if (!eventInstance.isValid())
            {
                eventDescription.createInstance(out eventInstance);
            }
            eventInstance.start();
            eventInstance.setTimelinePosition(rng);
            _isPlaying = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Play()
    {
        if (eventDescription.isValid())
        {
            if (!eventReference.IsNull)
            {
                // Stops and releases the previous instance first, so repeated Play calls do not
                // stack instances; with a null reference the existing instance is restarted.
                DestroyInstance(ref eventInstance);
                eventInstance = RuntimeManager.CreateInstance(eventReference);
            }

            // Attributes go in before start so the event begins at the right place.
            Update3DParameters();

            eventInstance.start();
            eventInstance.setProperty(EVENT_PROPERTY.SCHEDULE_DELAY, playDelay);
            _isPlaying = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayAtRandomStart()
    {
        if (eventDescription.isValid())
        {
            if (!eventReference.IsNull)
            {
                eventDescription.createInstance(out eventInstance);
            }
            // Order here is start, then position, then a random seek within the event length, then
            // the delay.
            eventInstance.start();
            Update3DParameters();
            eventDescription.getLength(out var length);
            var rng = UnityEngine.Random.Range(0, length);
            eventInstance.setTimelinePosition(rng);
            eventInstance.setProperty(EVENT_PROPERTY.SCHEDULE_DELAY, playDelay);
            _isPlaying = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayAtPosition(Vector3 position)
    {
        if (eventDescription.isValid())
        {
            if (!eventReference.IsNull)
            {
                eventDescription.createInstance(out eventInstance);
            }
            // Setting the fixed point first makes Update3DParameters use it instead of the
            // transform.
            SetPosition(position);
            eventInstance.start();
            Update3DParameters();
            eventInstance.setProperty(EVENT_PROPERTY.SCHEDULE_DELAY, playDelay);
            _isPlaying = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayNewInstanceAtPosition(ref FMOD.Studio.EventInstance newInstance, Vector3 position)
    {
        PlayAtPosition(position);
        // Caller and struct now hold handles to the same FMOD instance.
        newInstance = eventInstance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Stop(FMOD.Studio.STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
    {
        if (!IsNull)
        {
            // While the active scene is not loaded, the FMOD stop is skipped but the playing flag
            // is still cleared.
            if(SceneManager.GetActiveScene().isLoaded)
            {
                eventInstance.stop(stopMode);
            }

            _isPlaying = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool DestroyInstance(ref FMOD.Studio.EventInstance instToClear, FMOD.Studio.STOP_MODE stopMode = FMOD.Studio.STOP_MODE.IMMEDIATE)
    {
        // Returns true only when the instance was stopped and released in a loaded scene;
        // releasing without stopping, an invalid handle or a caught exception all return false.
        if (instToClear.isValid())
        {
            try
            {
                if (instToClear.isValid() && SceneManager.GetActiveScene().isLoaded)
                {
                    
                    instToClear.stop(stopMode);
                    instToClear.release();
                    // Zeroing the handle makes later isValid checks fail, which IsNull and the
                    // play methods rely on.
                    instToClear.clearHandle();
                    return true;
                }
                else
                {
                    instToClear.release();
                    instToClear.clearHandle();
                }

            }
            catch (Exception e)
            {
                // Exceptions are logged as warnings and not rethrown.
                UnityEngine.Debug.LogWarning($"Handled error on due to destroying audio source instance\n {e}");

            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy(FMOD.Studio.STOP_MODE stopMode = STOP_MODE.IMMEDIATE)
    {
        // _isPlaying is cleared only when DestroyInstance reports the stopped-and-released path.
        if (DestroyInstance(ref eventInstance, stopMode))
        {
            // We clear here in case there is no event description...
            _isPlaying = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FMOD.Studio.EventInstance GetInstance()
    {
        if (!eventInstance.isValid())
        {
            // Creates the instance on first request but neither starts nor positions it.
            eventDescription.createInstance(out eventInstance);
        }
        return eventInstance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyAudioFrom(FMODAudioSource other)
    {
        // Copies event configuration only; instance handle, position, transform binding and onStop
        // are left as they are.
        eventReference = other.eventReference;
        eventDescription = other.eventDescription;
        eventIs3D = other.eventIs3D;
        randomizePitch = other.randomizePitch;
        pitchRandomRange = other.pitchRandomRange;
        playDelay = other.playDelay;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleSourcePlayback(bool play, bool randomStart = false)
    {
        // Acts only when the requested state differs from IsPlaying, and stops with fade-out.
        if (play && !IsPlaying)
        {
            if (randomStart)
            {
                PlayAtRandomStart();
            }
            else
            {
                Play();
            }
        }
        else if (!play && IsPlaying)
        {
            Stop(STOP_MODE.ALLOWFADEOUT);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CustomSetupParameters()
    {
        hasTransform = worldPosition != null;
        Update3DParameters();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMachinePitch(int machineIndex, int pitchSteps)
    {
        if (randomizePitch)
        {
            // Spreads machines over pitchSteps evenly spaced pitches: range 0.2 and 4 steps give
            // 0.9 for index 4 and 0.95 for index 5; pitchSteps 0 throws DivideByZeroException.
            Pitch = 1f + pitchRandomRange * ((float)(machineIndex % pitchSteps) / pitchSteps - 0.5f);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetParamAsPercent(string paramName, float percent)
    {
        // The parameter is looked up by name on every call; an unknown name leaves the instance
        // untouched, and the value is clamped to 0..1.
        if (eventDescription.getParameterDescriptionByName(paramName, out var param) == FMOD.RESULT.OK)
        {
            eventInstance.setParameterByID(param.id, Mathf.Clamp01(percent));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseFromMachine()
    {
        // Fades out and releases the instance, then unbinds from the machine's transform and fixed
        // point.
        Destroy(STOP_MODE.ALLOWFADEOUT);
        worldPosition = null;
        hasTransform = false;
        hasPosition = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OneShotDucking()
    {
        SetParamAsPercent("OneShotDucking", 1f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TriggerOnStop(Action callback)
    {
        onStop = callback;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SkipOneShot()
    {
        SetParamAsPercent("OneShotDucking", 0f);
        // The callback is cleared before it is invoked, so it fires at most once and may register
        // a new one.
        var callback = onStop;
        onStop = null;
        callback?.Invoke();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PauseAndRestart()
    {
        // Rewinds after a fade-out stop and starts again; _isPlaying then follows the handle's
        // validity.
        eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        eventInstance.setTimelinePosition(0);
        eventInstance.start();
        _isPlaying = eventInstance.isValid();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DetachFromVisuals()
    {
        hasTransform = false;
        worldPosition = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeferredReleaseWhenFinished()
    {
        // Same as Destroy with fade-out, so the sound tails off before release.
        Destroy(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
