/*
 * Plays FMOD Studio events on two independent channels, a general event and music, from a lazily
 * created singleton. Each FadeOut…AndPlay call swaps that channel's stored instance at once, then
 * runs FadeOutAndPlay as a coroutine: the previous instance fades over FADE_OUT_TIME, is stopped,
 * released and cleared, and only then does the new one start.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class GameplayMusicController : MonoBehaviour
{
    public const float FADE_OUT_TIME = 1f;

    public static GameplayMusicController _instance;
    public EventInstance currentEvent;
    public EventInstance currentMusic;

    public static GameplayMusicController instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's null check also treats a destroyed controller as missing, so a fresh
            // GameObject is made then.
            if (_instance == null)
            {
                _instance = new GameObject("GameplayMusicController").AddComponent<GameplayMusicController>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Coroutine FadeOutCurrentEventAndPlayEvent(EventReference eventReference)
    {
        var previous = currentEvent;
        // A null reference leaves a default, invalid handle, so the old event still fades out but
        // nothing new starts.
        currentEvent = eventReference.IsNull ? default : RuntimeManager.CreateInstance(eventReference);
        return StartCoroutine(FadeOutAndPlay(previous, currentEvent));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Coroutine FadeOutCurrentMusicAndPlayEvent(EventReference eventReference)
    {
        var previous = currentMusic;
        currentMusic = eventReference.IsNull ? default : RuntimeManager.CreateInstance(eventReference);
        return StartCoroutine(FadeOutAndPlay(previous, currentMusic));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeOutAndPlay(EventInstance previous, EventInstance next)
    {
        if (previous.isValid())
        {
            // Volume falls linearly from 1; after 0.25 seconds it is 0.75. Unscaled time keeps the
            // fade running while timeScale is 0.
            for (float t = FADE_OUT_TIME; t > 0f; t -= Time.unscaledDeltaTime)
            {
                previous.setVolume(t / FADE_OUT_TIME);
                yield return null;
            }
            previous.stop(STOP_MODE.IMMEDIATE);
            previous.release();
            previous.clearHandle();
        }

        if (next.isValid())
        {
            next.start();
        }
    }
}
