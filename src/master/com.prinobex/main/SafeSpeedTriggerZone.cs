/*
 * TriggerZone subclass overriding the player enter and exit hooks and the local-processing flag;
 * its zone count and enabled flag are static, so every zone shares them.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class SafeSpeedTriggerZone : TriggerZone {
	public static int numSafeSpeedZonesPlayerIsIn;
	public static bool isEnabled;

	public override bool processLocally {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get { return default; }
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPlayerEnter() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnPlayerExit() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSprintState(bool isOn) {}
}
