/*
 * Serialized settings for playing a list of audio clips through one AudioSource: a delay before
 * the first song, a minimum and maximum gap between songs, and a second clip list, reorderedSongs.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	[SerializeField]
	public AudioSource audioSource;

	[SerializeField]
	public List<AudioClip> songs;

	[SerializeField]
	public float timeTillFirstSong;

	[SerializeField]
	public float minTimeBetweenSongs;

	[SerializeField]
	public float maxTimeBetweenSongs;

	public List<AudioClip> reorderedSongs;
}
