/*
 * Groups several AudioSource components so they can be played, stopped, muted, faded or set to one
 * volume together. Awake records each source's starting volume in maxVolumes at the same index as
 * the source. FadeIn and SetVolume find entries by that index, so the two lists must stay
 * parallel. Fades run as coroutines on this component, and each advances by Time.deltaTime per
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioCollection : MonoBehaviour
{
    [SerializeField] public List<AudioSource> audioSources;
    public List<float>                        maxVolumes;

    /// <summary>
    /// Appends rather than replaces, and runs before any fade, so FadeIn has a stored target for
    /// every source.
    /// </summary>
    public void Awake()
    {
        foreach (AudioSource source in audioSources)
            maxVolumes.Add(source.volume);
    }

    public void Play()
    {
        foreach (AudioSource source in audioSources)
            source.Play();
    }

    public void Stop()
    {
        foreach (AudioSource source in audioSources)
            source.Stop();
    }

    /// <summary>
    /// Each source ramps from silence up to its stored volume; with duration 2, after 0.5 s a
    /// source stored at 0.8 is at Lerp(0, 0.8, 0.25) = 0.2.
    /// </summary>
    public void FadeIn(float duration)
    {
        foreach (AudioSource source in audioSources)
            StartCoroutine(FadeSource(source, 0f, maxVolumes[audioSources.IndexOf(source)], duration));
    }

    /// <summary>
    /// Starts from each source's volume at the moment of the call, so the ramp begins from whatever
    /// level the source has then.
    /// </summary>
    public void FadeOut(float duration)
    {
        foreach (AudioSource source in audioSources)
            StartCoroutine(FadeSource(source, source.volume, 0f, duration));
    }

    /// <summary>
    /// Unlike FadeIn and FadeOut, this drives every source to the same volume from one shared start
    /// and target, ignoring stored per-source volumes. A duration of zero or less never enters the
    /// loop and leaves volumes unchanged.
    /// </summary>
    public System.Collections.IEnumerator Fade(float startVolume, float targetVolume, float duration)
    {
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            float fadeValue = Mathf.Clamp01(time / duration);
            foreach (AudioSource source in audioSources)
                source.volume = Mathf.Lerp(startVolume,
                                           targetVolume,
                                           fadeValue);
            yield return null;
        }
    }

    /// <summary>
    /// Clamp01 stops the last frame from overshooting: once time passes duration the source lands
    /// exactly on targetVolume and the loop ends.
    /// </summary>
    private System.Collections.IEnumerator FadeSource(AudioSource source, float startVolume, float targetVolume, float duration)
    {
        float time = 0f;
        while (time < duration)
        {
            time += Time.deltaTime;
            source.volume = Mathf.Lerp(startVolume, targetVolume, Mathf.Clamp01(time / duration));
            yield return null;
        }
    }

	/// <summary>
	/// Also overwrites the stored volumes, so a later FadeIn ramps to newVolume instead of the
	/// value recorded in Awake.
	/// </summary>
	public void SetVolume(float newVolume) {
		foreach (AudioSource source in audioSources) {
			maxVolumes[audioSources.IndexOf(source)] = newVolume;
            source.volume = newVolume;
		}
	}

    public void Mute() {
        foreach (AudioSource source in audioSources) {
            source.mute = true;
        }
    }
    
    public void Unmute() {
        foreach (AudioSource source in audioSources) {
            source.mute = false;
        }
    }
}
