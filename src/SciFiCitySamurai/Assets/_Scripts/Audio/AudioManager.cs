/*
 * Describes a sound either as an FMOD event reference or as legacy Unity AudioClips, optionally
 * with random variants, and plays those events through a MonoBehaviour singleton. On Awake the
 * first AudioManager builds a table from each clip name in its AudioDefines to that
 * PlayableAudioClip, so sounds can be fetched by string, and on Start it publishes the defines as
 * AudioDefines.instance. One-shots started by PlayOneShot are tracked per event reference, so
 * starting the same event again fades out the earlier instance first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using FMODUnity;

[Serializable]
public class PlayableAudioClip
{
    [Obsolete]
    [SerializeField] public AudioClip _audioClip;
    public EventReference eventReference;
    public virtual int numClips {
        get {
            return 1;
        }
    }

    public virtual AudioClip audioClip
    {
        get
        {
        #pragma warning disable CS0612 // Type or member is obsolete

            return _audioClip;

        #pragma warning restore CS0612 // Type or member is obsolete
        }
    }
    public virtual List<AudioClip> audioClips
    {
        get
        {
            // Wraps the single clip so callers can treat plain and variant clips alike; the list
            // has one element, which is null when no clip is assigned.
            return new List<AudioClip>() { audioClip };
        }
    }
}
[Serializable]
public class PlayableAudioClipVariants: PlayableAudioClip
{
    [Obsolete]
    [SerializeField] public List<AudioClip> _audioClips;
    public override int numClips {
        get {
            return audioClips.Count;
        }
    }

    public override AudioClip audioClip
    {
        get
        {
            // Random.Range with ints excludes the upper bound, so with three clips the index is 0,
            // 1 or 2; an empty list gives index 0 and the indexer throws.
            return audioClips[Random.Range(0, audioClips.Count)];
        }
    }
    public override List<AudioClip> audioClips
    {
        get
        {
            #pragma warning disable CS0612 // Type or member is obsolete
            return _audioClips;
            #pragma warning restore CS0612 // Type or member is obsolete
        }
    }
}

public class AudioManager : MonoBehaviour
{
    [SerializeField] public AudioDefines _audioDefines;
    public Dictionary<string ,PlayableAudioClip> propertyToAudioClip;
    public static AudioManager instance { get; private set; }
    public AudioDefines audioDefines { get { return _audioDefines; } }
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }else
        {   
            // Destroy(this) removes only this component from the duplicate, and the early return
            // keeps it from building its own lookup.
            Destroy(this);
            return;
        }
        CompileAudioClipLookup();
    }
    public void Start()
    {
        AudioDefines._instance = _audioDefines;
    }
    public void PlayOneShotpAtPos(string s, Vector3 position)
    {
        // Plays at a world position without tracking, so this instance is not in playingOneShots
        // and FadeOutOneShot cannot stop it.
        FMODUnity.RuntimeManager.PlayOneShot(GetAudioClip(s).eventReference, position);
    }
    /// <summary>
    /// Holds at most one running instance per event reference, the last one started by PlayOneShot.
    /// </summary>
    public readonly Dictionary<EventReference, FMOD.Studio.EventInstance> playingOneShots = new Dictionary<EventReference, FMOD.Studio.EventInstance>();
    public void PlayOneShot(EventReference eventReference)
    {
        // Stops and forgets any earlier instance of the same event before the new one starts, so
        // rapid repeats do not stack.
        FadeOutOneShot(eventReference);
        var oneShot = FMODUnity.RuntimeManager.CreateInstance(eventReference);
        oneShot.start();
        playingOneShots[eventReference] = oneShot;
    }
    public void FadeOutOneShot(EventReference eventReference)
    {
        if (playingOneShots.TryGetValue(eventReference, out var oneShot))
        {
            oneShot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            // Release after stop lets FMOD free the instance once its fade-out has finished.
            oneShot.release();
            playingOneShots.Remove(eventReference);
        }
    }
    public void CompileAudioClipLookup()
    {
        propertyToAudioClip = new Dictionary<string, PlayableAudioClip>();
        List<string> audioClips = audioDefines.GetAllAudioClipFieldNames();
        foreach (var clip in audioClips)
        {
            // Reads each field value once through reflection so later lookups are plain dictionary
            // hits; _audioDefines must be assigned before Awake.
            PlayableAudioClip playableAudioClip = (PlayableAudioClip) audioDefines.GetType().GetField(("_" + clip), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(audioDefines);
            propertyToAudioClip[clip] = playableAudioClip;
        }
    }
    public PlayableAudioClip GetAudioClip(string s)
    {
        if (propertyToAudioClip.TryGetValue(s, out PlayableAudioClip toRet))
        {
            return toRet;
        }else
        {
            Debug.LogWarning(string.Format("Could not find audio clip {0}", s));
            return null;
        }
    }

    public static void OnMenuOpen()
    {
        if (instance != null && instance.audioDefines != null && instance.audioDefines.mainMenu_ClickOption != null)
        {
            instance.PlayOneShot(instance.audioDefines.mainMenu_ClickOption.eventReference);
        }
    }

    public static FMOD.Studio.PARAMETER_ID GetParameterIDFromPath(string path)
    {
        FMODUnity.RuntimeManager.StudioSystem.getParameterDescriptionByName(path, out FMOD.Studio.PARAMETER_DESCRIPTION description);
        return description.id;
    }
}
