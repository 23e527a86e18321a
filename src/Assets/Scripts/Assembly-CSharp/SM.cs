/*
 * Logs each distinct pair of machine type and message once. A repeated pair is dropped because
 * HashSet.Add returns false for a key it already holds.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class SM
{
	public static HashSet<string> missingWarnings = new HashSet<string>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void AddMissingWarning(string message, MachineTypeEnum machineType)
	{
		if (missingWarnings.Add(machineType.ToString() + ": " + message))
		{
			Debug.LogWarning(message);
		}
	}
}
