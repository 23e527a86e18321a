/*
 * Starts a sound through SyncedAudioManager.PlayAttached, tied to the required AudioSource. Every
 * frame it copies this object's transform, and its parent's, onto the source. When destroyed, it
 * silences the sound and releases it.
 */
using NaughtyAttributes;

using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Audio;


[System.Obsolete]
[RequireComponent(typeof(AudioSource))]
public class SyncAudioSource : MonoBehaviour
{
    [SerializeField] public AudioSource audioSource;

    [AudioClipRef]
    [SerializeField] public string clipRef;

    [SerializeField] public bool allowDistancePausing = false;

    public FMODAudioSource audioParams;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // clipRef is normalised to end in .clip2, so "door" becomes "door.clip2". A null clipRef
        // throws here.
        if (!clipRef.EndsWith(".clip2"))
        {
            clipRef += ".clip2";
        }
        if (audioParams.IsNull)
        {
            // If PlayAttached returns an empty handle, the whole GameObject is destroyed, so an
            // unplayable clip reference removes the object this component sits on.
            audioParams = SyncedAudioManager.instance.PlayAttached(clipRef, audioSource, allowDistancePausing);
            if (audioParams.IsNull)
            {
                Object.Destroy(gameObject);
                return;
            }
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        if (audioSource != null)
        {
            if (transform.position != audioSource.transform.position)
                audioSource.transform.position = transform.position;
            if (transform.rotation != audioSource.transform.rotation)
                audioSource.transform.rotation = transform.rotation;
            // The parent's pose is copied only when both objects have parents. This moves the
            // AudioSource's parent, which also carries any other children of that parent along
            // with it.
            if (transform.parent != null && audioSource.transform.parent != null)
                if (transform.parent.position != audioSource.transform.parent.position)
                    audioSource.transform.parent.position = transform.parent.position;
            if (transform.parent != null && audioSource.transform.parent != null)
                if (transform.parent.rotation != audioSource.transform.parent.rotation)
                    audioSource.transform.parent.rotation = transform.parent.rotation;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        if (!audioParams.IsNull)
        {
            if (allowDistancePausing)
                audioParams.volumeHandledByDistancePausing = true;
            audioParams.Volume = 0;
            // Destroy is called only while the event instance is still valid; otherwise the volume
            // is just set to zero.
            if(audioParams.eventInstance.isValid())
                audioParams.Destroy();
        }
    }
}
