/*
 * Lazily created singleton that starts FMOD events on request.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

public class SyncedAudioManager : MonoBehaviour
{
    public static SyncedAudioManager _instance;

    public static SyncedAudioManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("SyncedAudioManager").AddComponent<SyncedAudioManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public FMODAudioSource PlayAttached(string clipRef, AudioSource source, bool allowDistancePausing)
    {
        FMODAudioSource audioParams = new FMODAudioSource();
        audioParams.eventReference.Path = clipRef;
        // A null source leaves the sound unattached, with hasTransform false.
        audioParams.worldPosition = source != null ? source.transform : null;
        audioParams.hasTransform = audioParams.worldPosition != null;
        audioParams.volumeHandledByDistancePausing = allowDistancePausing;
        audioParams.eventInstance = RuntimeManager.CreateInstance(audioParams.eventReference);
        // The instance starts before the caller gets the wrapper, and _isPlaying is set to match.
        audioParams.eventInstance.start();
        audioParams._isPlaying = true;
        return audioParams;
    }
}
