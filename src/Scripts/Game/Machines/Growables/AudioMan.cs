/*
 * Names the FMOD event and parameter for the planter loop. It creates a new GameObject with a
 * StudioEventEmitter that starts playing at once.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

public static class AudioMan
{
	public const string snd_generic_planter_loop = "event:/Machines/Planter/Loop";
	public const string param_generic_planter_activity = "Activity";
	public const float param_value_activity_on = 1f;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static StudioEventEmitter CreateLoopingEmitter(Vector3 position, float radius, string eventPath)
	{
		// The object is named after the event path. Nothing here destroys it, so it lives until
		// the caller removes it.
		GameObject emitterObj = new GameObject(eventPath);
		emitterObj.transform.position = position;
		StudioEventEmitter emitter = emitterObj.AddComponent<StudioEventEmitter>();
		emitter.EventReference = new EventReference { Path = eventPath };
		emitter.OverrideMaxDistance = radius;
		emitter.Play();
		return emitter;
	}
}
