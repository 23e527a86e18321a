/*
 * Plays a one-shot FMOD event at a world position, building the event path by prefixing the given
 * name with the SFX folder.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

public static class AudioHelper
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PlaySFXFromListAtPosition(string sfxName, Vector3 position)
	{
		RuntimeManager.PlayOneShot(new EventReference
		{
			Path = "event:/SFX/" + sfxName
		}, position);
	}
}
