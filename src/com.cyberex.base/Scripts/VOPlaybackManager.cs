/*
 * A persistent singleton that turns a dialogue speaker into an FMOD Studio event instance.
 * GetDialogueEventInstance picks the speaker's event, creates an instance, registers
 * dialogueCallback for SOUND_PLAYED and reports the event length in seconds. The static
 * DialogueEventCallback runs when FMOD plays a sound on that instance and hands the instance, plus
 * a sub-sound of parentSound, to NarrativeDialoguePlayer. parentSound and currentSound are reset
 * to empty handles for each new instance.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using System;
using AOT;

public partial class VOPlaybackManager : MonoBehaviour {
    public static VOPlaybackManager instance;

    /// <summary>
    /// Registered on every created instance; keeping the delegate in a field keeps it alive while
    /// FMOD holds the native callback.
    /// </summary>
    public EVENT_CALLBACK dialogueCallback;

    [Header("Speaker Event References")]
    [SerializeField] FMODUnity.EventReference defaultSpeakerEvent;
    [SerializeField] FMODUnity.EventReference systemEvent;
    [SerializeField] FMODUnity.EventReference sparksEvent;
    [SerializeField] FMODUnity.EventReference sparksRadioEvent;
    [SerializeField] FMODUnity.EventReference paladinEvent;
    [SerializeField] FMODUnity.EventReference cutsceneEvent;
    [SerializeField] FMODUnity.EventReference unknownSpeakerEvent;
    [SerializeField] FMODUnity.EventReference tapwireAEvent;
    [SerializeField] FMODUnity.EventReference tapwireBEvent;
    [SerializeField] FMODUnity.EventReference environmentSpeakerEvent;
    [SerializeField] FMODUnity.EventReference cutscene2Event;
    [SerializeField] FMODUnity.EventReference paladinTapwirePlaybackEvent;
    [SerializeField] FMODUnity.EventReference sparksTapwirePlaybackEvent;
    

    public FMOD.Sound parentSound;
    public FMOD.Sound currentSound;

    
    /// <summary>
    /// The first instance claims the static slot; a later copy destroys its GameObject.
    /// </summary>
    public void Awake () {

        if (instance == null) {
            instance = this;
        }

        else if (instance != this) {
            Destroy (gameObject);
        }

        DontDestroyOnLoad (gameObject);
    }

    /// <summary>
    /// Speakers without a case fall back to defaultSpeakerEvent and log an error. The instance is
    /// returned without being started; nothing here starts it.
    /// </summary>
    public EventInstance GetDialogueEventInstance (string key, NarrativeEntryData.Speaker speaker, out float length) {
        FMOD.RESULT result;
        EventDescription eventDescription = RuntimeManager.GetEventDescription (defaultSpeakerEvent);
        EventInstance eventInstance;

        switch (speaker) {
            case NarrativeEntryData.Speaker.None:
                eventDescription = RuntimeManager.GetEventDescription (defaultSpeakerEvent);
                break;

            case NarrativeEntryData.Speaker.System:
                eventDescription = RuntimeManager.GetEventDescription (systemEvent);
                break;

            case NarrativeEntryData.Speaker.Sparks:
                eventDescription = RuntimeManager.GetEventDescription (sparksEvent);
                break;

            case NarrativeEntryData.Speaker.SparksRadio:
                eventDescription = RuntimeManager.GetEventDescription (sparksRadioEvent);
                break;

            case NarrativeEntryData.Speaker.Paladin:
                eventDescription = RuntimeManager.GetEventDescription (paladinEvent);
                break;

            case NarrativeEntryData.Speaker.Cutscene:
                eventDescription = RuntimeManager.GetEventDescription (cutsceneEvent);
                break;

            case NarrativeEntryData.Speaker.Unknown:
                eventDescription = RuntimeManager.GetEventDescription (unknownSpeakerEvent);
                break;

            case NarrativeEntryData.Speaker.TapwireA:
                eventDescription = RuntimeManager.GetEventDescription (tapwireAEvent);
                break;

            case NarrativeEntryData.Speaker.TapwireB:
                eventDescription = RuntimeManager.GetEventDescription (tapwireBEvent);
                break;

            case NarrativeEntryData.Speaker.EnvironmentalObject:
                eventDescription = RuntimeManager.GetEventDescription (environmentSpeakerEvent);
                break;

            case NarrativeEntryData.Speaker.Cutscene2:
                eventDescription = RuntimeManager.GetEventDescription (cutscene2Event);
                break;

            default:
                Debug.LogErrorFormat ("Could not find implemented type {0} under NarrativeDialoguePlayer.cs", speaker);
                break;
        }

        result = eventDescription.createInstance (out eventInstance);
        parentSound = new FMOD.Sound ();
        currentSound = new FMOD.Sound ();
        // Only SOUND_PLAYED events reach the callback.
        result = eventInstance.setCallback (dialogueCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.SOUND_PLAYED);

        if (result != FMOD.RESULT.OK) {
            Debug.LogErrorFormat ("Callback event FAIL: {0}", result);
        }

        List<EventReference> dialogueReferences = new List<EventReference> ();
        // Paladin and Sparks lines also get an instance of their tapwire playback event created.
        if (speaker == NarrativeEntryData.Speaker.Paladin) {
            dialogueReferences.Add (paladinTapwirePlaybackEvent);
        }
        else if (speaker == NarrativeEntryData.Speaker.Sparks) {
            dialogueReferences.Add (sparksTapwirePlaybackEvent);
        }
        
        EventInstance tapwirePlaybackInstance;
        switch (dialogueReferences.Count) {
        case 0:
            break;
        
        case 1:
            tapwirePlaybackInstance = RuntimeManager.CreateInstance (dialogueReferences[0]);
            break;
        default:
            break;
    }

        // The length comes from the event description, not from the instance's playback state.
        length = FindEventLength (eventInstance);

        return eventInstance;
    }

    /// <summary>
    /// FMOD reports milliseconds: 2500 ms becomes 2.5 s.
    /// </summary>
    public float FindEventLength (EventInstance eventInstance) {
        eventInstance.getDescription (out EventDescription description);
        description.getLength (out int lengthMs);
        return lengthMs / 1000f;
    }

    /// <summary>
    /// Static and marked MonoPInvokeCallback so FMOD can call it from native code in AOT builds
    /// such as IL2CPP.
    /// </summary>
    [MonoPInvokeCallback (typeof (EVENT_CALLBACK))]

    public static FMOD.RESULT DialogueEventCallback (EVENT_CALLBACK_TYPE type, System.IntPtr instancePtr, System.IntPtr parameterPtr) {
        EventInstance instance = new EventInstance (instancePtr);
        NarrativeDialoguePlayer.instance.currentPlayback = instance;

        FMOD.RESULT result;

        switch (type) {
            case EVENT_CALLBACK_TYPE.SOUND_PLAYED:
                FMOD.Sound sound;
                // The parameter pointer's value is used as the sub-sound index into parentSound.
                result = VOPlaybackManager.instance.parentSound.getSubSound (parameterPtr.ToInt32 (), out sound);
                NarrativeDialoguePlayer.instance.currentSound = sound;

                var description = new EventDescription ();
                result = instance.getDescription (out description);
                if (result != FMOD.RESULT.OK)
                    Debug.LogError ("Event description could not be found");
                break;

            default:
                Debug.LogFormat ("Event callback we dont care about: {0}", type);
                break;
        }
        // Always reports OK to FMOD, whatever the intermediate results.
        result = FMOD.RESULT.OK;
        return result;
    }
}
