using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[System.Serializable]

/// <summary>
/// Client requests the host to rotate a machine
/// If Success(true), then the host accepted the action request and already made changes to State
/// Any client with this scene will also execute the action logic with their predictions of the State data to change the scene
///
/// Finally, the client that wants the action and the host submits the change of inventory
///
/// If Success(false), then the host rejected the action. The client that submitted the action also Undoes the action, causing state to revert.
/// </summary>
public class RotateMachineAction : NetworkAction
{
	public RotateMachineInfo info;
	public int amount;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
	{
		return base.playerChanges;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		// An unknown machine id rejects the action.
		if (!MachineManager.instance.GetGenericRefFromId(this.info.machineID, out GenericMachineInstanceRef machine))
		{
			return false;
		}
		// gridInfo is held by ref, so the collider call below reads its contents after RotateBy,
		// not a snapshot.
		ref GridInfo gridInfo = ref machine.GetGridInfo();
		// Frees every cell of the current footprint, bounds inclusive, before rotating. The
		// footprint is then registered again.
		for (int x = gridInfo.xMin; x <= gridInfo.xMax; x++)
			for (int y = gridInfo.yMin; y <= gridInfo.yMax; y++)
				for (int z = gridInfo.zMin; z <= gridInfo.zMax; z++)
					WorldGrid.inst.occupiedCells.Remove(new Vector3Int(x, y, z));
		machine.builderInfo.RotateBy(machine, this.amount);
		WorldGrid.inst.SetCollidersInGrid(ref gridInfo, (uint)machine.typeIndex, gridInfo.baseInstanceNum);
		return true;
	}
}
