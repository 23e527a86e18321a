/*
 * A singleton holding the FMOD event instance and the sound that is current. Awake registers an
 * instance placed in the scene, and otherwise the getter creates one on demand.
 */
using FMOD.Studio;
using UnityEngine;

public class NarrativeDialoguePlayer : MonoBehaviour {
    public static NarrativeDialoguePlayer _instance;

    public static NarrativeDialoguePlayer instance {
        get {
            if (_instance == null) {
                _instance = new GameObject ("NarrativeDialoguePlayer").AddComponent<NarrativeDialoguePlayer> ();
            }
            return _instance;
        }
    }

    public EventInstance currentPlayback;
    public FMOD.Sound currentSound;

    public void Awake () {
        _instance = this;
    }
}
