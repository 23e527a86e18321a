/*
 * Chooses background music by zone. Each PlaylistZone registers itself and gets its own shuffled
 * song queue, keyed by its playlist. Update picks the highest-priority registered zone whose audio
 * zone reports InBounds, and keeps the zone just left as a reserve when none does. SwitchPlaylist
 * points curZone at the zone that owns a playlist and starts FadeToNextPlaylist; that coroutine
 * fades out and then hands off to WaitThenPlayNextSong, which steps through the queue. When the
 * queue runs out, the state goes to FADE_WAIT until WaitThenRevertToBiomeMusic restarts the FMOD
 * source. PlayAudio and StopAudio duck that FMOD source around one-shots and later resume it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Random = UnityEngine.Random;

public class DJManager : MonoBehaviour
{
    public State currentState;
    [SerializeField]
    public AudioSource audioSource;
    public FMODAudioSource audioWithParams;
    public List<PlaylistZone> registeredZones;
    public Dictionary<Playlist, List<Song>> playlistToSongsDict;
    /// <summary>
    /// Points one past the song last started, because WaitThenPlayNextSong sets it to index + 1; it
    /// returns to 0 when the queue runs out.
    /// </summary>
    public int queueIndex = 0;
    public bool shuffleQueue;
    public bool hasInit;
    public PlaylistZone curZone;

    [Space(10)]
    [SerializeField]
    public float fadeAfterSeconds;

    [SerializeField]
    public float fadeDuration;

    public float switchZoneTimer;
    public PlaylistZone reserveZone;

    public bool loadBiomePlaylistOnStart;
    public FMODAudioSource[] biomePlaylists;

    public int currentBiome = 0;
    public bool firstFrame = false;

    /// <summary>
    /// The manager is not cached. Each access takes the DJManager on the child of
    /// PickupSpawnHandler's transform at the current music location index, so the answer changes
    /// when that location changes.
    /// </summary>
    public static DJManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => PickupSpawnHandler.instance.transform.GetChild(MusicLocationManager.instance.currentMusicLocation).GetComponent<DJManager>();
    }

    /// <summary>
    /// Needs curZone to be set and its playlist to be registered; otherwise the Dictionary indexer
    /// throws.
    /// </summary>
    public List<Song> currentQueue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => playlistToSongsDict[curZone.playlist];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFinishInit()
    {

    }

    /// <summary>
    /// The clamp keeps the index in range: queueIndex 0 reads song 0, and queueIndex 5 on a
    /// three-song queue reads song 2.
    /// </summary>
    public Song currentlyPlaying
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => currentQueue[Mathf.Clamp(queueIndex - 1, 0, currentQueue.Count - 1)];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterPlaylistZone(PlaylistZone p)
    {
        // If a second zone shares a playlist, Dictionary.Add throws after the zone is already in
        // registeredZones. SwitchPlaylist's Single also needs each playlist to belong to exactly
        // one zone.
        registeredZones.Add(p);
        playlistToSongsDict.Add(p.playlist, RandomizedPlaylist(p.playlist.songs, p.playlist.playFirstSong));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayAudio(FMODUnity.EventReference eventToPlay)
    {
        // The FMOD source ducks for the one-shot. RevertToBiomePlaylist, registered as its stop
        // callback, later sets the state back to PLAYING.
        currentState = State.SILENT;
        
        if (!audioWithParams.IsNull)
        {
            audioWithParams.OneShotDucking();
            audioWithParams.TriggerOnStop(RevertToBiomePlaylist);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopAudio(FMODUnity.EventReference eventToPlay, bool revertToBiomePlaylist = true)
    {
        if (revertToBiomePlaylist)
        {
            // After one second the FMOD one-shot is skipped; when revertToBiomePlaylist is false,
            // nothing happens.
            StartCoroutine(DelayedStartMusic(1f));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFirstFrame()
    {
        //Switch to first available biome playlist
        curZone = PriorityZone();
        if (curZone != null)
        {
            SwitchPlaylist(curZone.playlist);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (!hasInit)
        {
            // This is the same start-up pick as OnFirstFrame and runs once. curZone is assigned
            // before the call because SwitchPlaylist does nothing while curZone is null.
            if (loadBiomePlaylistOnStart)
            {
                //Switch to first available biome playlist
                curZone = PriorityZone();
                if (curZone != null)
                {
                    SwitchPlaylist(curZone.playlist);
                }
            }

            hasInit = true;
        }

        //Switch playlist if we've moved away from the current one
        if (curZone && !curZone.zone.InBounds())
        {
            var priorityZone = PriorityZone();
            if (priorityZone == null)
            {
                // No zone applies, so the zone just left is kept as the reserve and its playlist
                // can be restored if it reports InBounds again.
                reserveZone = curZone;
                switchZoneTimer = 0f;
            }
            else if (reserveZone && priorityZone != reserveZone)
            {
                reserveZone = null;
                SwitchPlaylist(priorityZone.playlist);
            }
            else
            {
                reserveZone = null;
                switchZoneTimer = 0f;
                SwitchPlaylist(priorityZone.playlist);
            }
        }

        //Handle switching to reserve zone
        if (reserveZone && reserveZone.zone.InBounds())
        {
            // A result of 0 or more means the current zone's priority is at least the reserve's.
            // When the reserve is curZone itself, this compares equal and switches to the same
            // playlist again.
            if (curZone.CompareTo(reserveZone) >= 0)
            {
                SwitchPlaylist(reserveZone.playlist);
            }

            reserveZone = null;
            switchZoneTimer = 0f;
        }
        else if (reserveZone && switchZoneTimer < 1f)
        {
            // This branch adds frame time to switchZoneTimer, and the branches above zero it. When
            // the total reaches 1, it switches to the playlist of whatever PriorityZone returns at
            // that moment.
            switchZoneTimer += Time.deltaTime;
            if (switchZoneTimer >= 1f)
            {
                PlaylistZone nextPriority = PriorityZone();
                reserveZone = null;
                switchZoneTimer = 0f;
                SwitchPlaylist(nextPriority.playlist);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PlaylistZone PriorityZone()
    {
        // Until the save is unlocked, no zone is ever chosen.
        if (!SaveDataManager.sdm.isUnlocked)
        {
            return null;
        }

        PlaylistZone highPriority = null;
        foreach (var zone in registeredZones)
        {
            if (zone.zone.InBounds())
            {
                // The strict greater-than keeps the earliest registered zone on a tie: in-bounds
                // priorities 2, 5, 5 pick the first 5.
                if (highPriority == null || zone.priority > highPriority.priority)
                {
                    highPriority = zone;
                }
            }
        }

        return highPriority;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SwitchPlaylist(Playlist newPlaylist, Song currentSong = null, float waitTime = 0f)
    {
        // With no current zone this does nothing. Otherwise curZone becomes the single zone that
        // uses newPlaylist, and Single throws if none or several match. queueIndex is not reset,
        // so it must be a valid index into that zone's queue.
        if (curZone)
        {
            curZone = registeredZones.Single(x => x.playlist == newPlaylist);
            StartCoroutine(FadeToNextPlaylist(fadeDuration, currentQueue[queueIndex]));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float RandomizeWaitTime()
    {
        float minWait = curZone.playlist.minSilenceDuration;
        float maxWait = curZone.playlist.maxSilenceDuration;
        // The float overload of Random.Range includes both ends, so bounds of 5 and 10 give a
        // value from 5 to 10 seconds.
        return Random.Range(minWait, maxWait);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetVolume(float volume)
    {
        audioSource.volume = volume;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<Song> RandomizedPlaylist(List<Song> songs, Song playFirst = null, Song lastPlayed = null)
    {
        // The shuffle works on a copy, so the asset's song list is left as it is.
        List<Song> toReturn = new List<Song>(songs);
        // With a single song, playFirst is not removed, so inserting it again gives [A, A] for
        // songs [A] with playFirst A.
        if (playFirst != null && songs.Count > 1)
        {
            toReturn.Remove(playFirst);
        }

        toReturn.Shuffle();
        if (playFirst != null)
        {
            toReturn.Insert(0, playFirst);
        }

        // Removes the first occurrence of the previous song. lastPlayed is used only when the
        // active instance's queueIndex is 0; otherwise the song before that index in currentQueue
        // is removed. Example: [A, B, C] with playFirst B becomes [B, A, C] or [B, C, A], and if C
        // is removed the result is [B, A].
        toReturn.Remove(instance.queueIndex == 0 ? lastPlayed : currentQueue[instance.queueIndex - 1]);

        return toReturn;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DelayedStartMusic(float delay)
    {
        yield return new WaitForSeconds(delay);
        audioWithParams.SkipOneShot();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitThenRevertToBiomeMusic()
    {
        yield return new WaitForSeconds(curZone.playlist.minSilenceDuration);
        RevertToBiomePlaylist();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RevertToBiomePlaylist()
    {
        audioWithParams.PauseAndRestart();
        currentState = State.PLAYING;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitThenPlayNextSong(int index)
    {
        yield return new WaitForSeconds(0.1f);
        // An index past the end means the queue is finished: the queue may be reshuffled,
        // queueIndex returns to 0, playback stops, and the state is FADE_WAIT until
        // minSilenceDuration has passed.
        if (index >= currentQueue.Count)
        {
            //skip forward index at end of queue, should skip the next round of silence
            if (curZone.playlist.songs.Count == 1)
            {
                // With a one-song playlist, index is set to 1 so the reshuffle reads
                // currentQueue[0] as the last song.
                index = 1;
            }

            if (shuffleQueue)
            {
                // queueIndex still holds its old value here, so RandomizedPlaylist removes
                // currentQueue[queueIndex - 1] and ignores the passed song unless queueIndex is 0.
                playlistToSongsDict[curZone.playlist] = RandomizedPlaylist(curZone.playlist.songs, curZone.playlist.playFirstSong, currentQueue[index - 1]);
            }

            float randomWait = RandomizeWaitTime();

            queueIndex = 0;
            ++index;
            currentState = State.FADE_WAIT;
            switchZoneTimer = 0f;
            StartCoroutine(WaitThenRevertToBiomeMusic());
            audioSource.Stop();
        }
        else
        {
            audioSource.clip = currentQueue[index].clip;
            audioSource.Play();
            // Stored one past the started song; currentlyPlaying and FadeToNextPlaylist subtract 1
            // to read it back.
            queueIndex = index + 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator FadeToNextPlaylist(float fadeTime, Song wasPlaying = null)
    {
        float startTime = Time.time;
        float startVolume = audioSource.volume;

        //if fading down
        while (Time.time <= startTime + fadeTime + 0.1f)
        {
            yield return null;
            // Volume falls linearly from the captured start: a start of 1 with fadeTime 2 gives
            // 0.5 after one second.
            audioSource.volume = startVolume * (1 - (Time.time - startTime) / fadeTime);
        }

        yield return new WaitForSeconds(2);

        // Playback stops only when wasPlaying is null. When a song is given, WaitThenPlayNextSong
        // continues from queueIndex and replaces this clip with that entry if one remains.
        if (!wasPlaying && wasPlaying != currentQueue[Mathf.Clamp(queueIndex - 1, 0, currentQueue.Count - 1)])
        {
            audioSource.Stop();
        }

        else if (wasPlaying)
        {
            audioSource.clip = wasPlaying.clip;
            StartCoroutine(WaitThenPlayNextSong(queueIndex));
        }

        startTime = Time.time;

        //if fading up
        while (Time.time <= startTime + fadeTime + 0.1f)
        {
            yield return null;
            // Rises back toward the volume captured before the fade-out, over the same fadeTime.
            audioSource.volume = startVolume * ((Time.time - startTime) / fadeTime);
        }
    }

    public enum State
    {
        PLAYING = 0,
        FADE_WAIT = 1,
        FADING = 2,
        SILENT = 3,
    }
}
