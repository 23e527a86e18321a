/*
 * A component that links an audio zone to a playlist with a priority, registers itself with the
 * active DJManager at Start, and orders zones by priority.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlaylistZone : MonoBehaviour, IComparable<PlaylistZone>
{
    [SerializeField]
    public int _priority;

    [SerializeField]
    public AudioZone zone;
    public Playlist playlist;

    public int priority
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _priority;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // The DJManager that instance resolves at this moment also builds a shuffled queue for
        // this zone's playlist.
        DJManager.instance.RegisterPlaylistZone(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareTo(PlaylistZone other)
    {
        // Lower priority sorts first, and equal priorities compare as 0.
        if (priority == other.priority)
        {
            return 0;
        }
        else if (priority < other.priority)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool InBounds(Vector3 playerPos)
    {
        return zone.bounds.Contains(playerPos);
    }
}
