using System.Collections.Generic;
using UnityEngine;

public class AudioCollection : MonoBehaviour
{
    [SerializeField] public List<AudioSource> audioSources;
    public List<float>                        maxVolumes;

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

    public void FadeIn(float duration)
    {
        foreach (AudioSource source in audioSources)
            StartCoroutine(Fade(0f, maxVolumes[audioSources.IndexOf(source)], duration));
    }

    public void FadeOut(float duration)
    {
        foreach (AudioSource source in audioSources)
            StartCoroutine(Fade(source.volume, 0f, duration));
    }

    public System.Collections.IEnumerator Fade(float startVolume, float targetVolume, float duration)
    {
        float time = 0f;
        while (time < 1f)
        {
            float fadeValue = Mathf.Clamp01(time / duration);
            foreach (AudioSource source in audioSources)
                source.volume = Mathf.Lerp(startVolume,
                                           targetVolume / maxVolumes[audioSources.IndexOf(source)],
                                           fadeValue);
            time += Time.deltaTime;
            yield return null;
        }
    }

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
