/*
 * An asset that groups songs, an optional song to play first and an FMOD audio source, with a
 * silence range exposed through read-only properties.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// Location on disk where this will get created
[CreateAssetMenu(fileName = "Playlist_", menuName = "DJ/Playlist")]
public class Playlist : UniqueIdScriptableObject
{
    public List<Song> songs;
    public Song playFirstSong;
    public FMODAudioSource playlistAudio;

    [SerializeField]
    public float _minSilenceDuration;

    [SerializeField]
    public float _maxSilenceDuration;

    /// <summary>
    /// DJManager draws a random silence length between this value and the maximum.
    /// </summary>
    public float minSilenceDuration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _minSilenceDuration;
    }

    public float maxSilenceDuration
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _maxSilenceDuration;
    }
}
