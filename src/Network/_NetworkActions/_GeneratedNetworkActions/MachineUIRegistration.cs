/*
 * Resolves a display name for a machine and returns an empty string instead of null when no name
 * is available.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MachineUIRegistration
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMachineName(Component machine)
	{
		return machine != null ? machine.gameObject.name : string.Empty;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static string GetMachineName(GenericMachineInstanceRef machine)
	{
		// Both a valid ref and builder info are required; otherwise the result is empty.
		return machine.IsValid() && machine.builderInfo != null ? machine.builderInfo.displayName : string.Empty;
	}
}
