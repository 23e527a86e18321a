/*
 * Owns a list of AudioSources on a throwaway object. PlayAudioSources starts each one that has a
 * clip. KillAudioSourceAfterDuration, run as a coroutine, waits, empties the list and destroys the
 * whole GameObject. longestClipLength gives a wait long enough for every clip at its pitch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gameobjects that spawn an AudioSource for sfx then destroy themselves when done.
/// </summary>
public class TempAudioSource : MonoBehaviour {

    [SerializeField] public List<AudioSource> audioSources;

    // Time is in seconds, scale also.
    public float longestClipLength {
        get {
            var length = 0f;
            for (int i = 0; i < audioSources.Count; ++i) {
                var s = audioSources[i];

                // Playback time scales inversely with pitch: a 4 s clip lasts 2 s at pitch 2 and 8
                // s at pitch 0.5.
                var lengthScale = 1f / s.pitch;

                var clip = s.clip;
                if (clip != null) {
                    if (clip.length * lengthScale > length) {
                        length = clip.length * lengthScale;
                    }
                }
            }
            return length;
        }
    }

    public bool hasSourcePlaying {
        get {
            for(int i = 0; i < audioSources.Count; ++i) {
                var s = audioSources[i];
                if (s.isPlaying) {
                    return true;
                }
            }

            return false;
        }
    }

    void Awake() {
    }

    public void PlayAudioSources() {
        foreach (var s in audioSources) {
            if (s != null && s.clip != null) {
                s.Play();
            }
        }
    }

    public IEnumerator KillAudioSourceAfterDuration(float duration) {
        yield return new WaitForSeconds(duration);
        // Waits one extra frame after the delay before the list is cleared and the object
        // destroyed.
        yield return null;

        audioSources.Clear();
        Destroy(this.gameObject);
    }
}
