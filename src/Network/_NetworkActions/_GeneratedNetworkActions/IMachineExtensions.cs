/*
 * Finds the registered machine nearest to a world position by scanning the client's machine map.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class IMachineExtensions
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IMachine GetSimMachineAtPosition(this Vector3 worldPos)
	{
		IMachine closest = null;
		float closestDist = float.MaxValue;
		foreach (var machine in NetworkMapSharedClient.Instance.machines.Values)
		{
			if (machine == null)
				continue;

			float dist = Vector3.Distance(machine.transform.position, worldPos);
			// The strict comparison keeps the first machine found when distances tie; with no live
			// machines the result is null, and there is no distance limit.
			if (dist < closestDist)
			{
				closestDist = dist;
				closest = machine;
			}
		}
		return closest;
	}
}
