/*
 * Records the teleporter reference an option stands for, with its integer grid location converted
 * to a Vector3 terminus.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class TeleporterOptionCatcher : MonoBehaviour
{
	public MachineInstanceRef<TeleporterPadInstance> teleporterRef;

	public Vector3 terminus;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetTeleporterReference(TeleporterUI ui, MachineInstanceRef<TeleporterPadInstance> newRef, Vector3Int loc, int newIndex)
	{
		teleporterRef = newRef;
		terminus = loc;
	}
}
