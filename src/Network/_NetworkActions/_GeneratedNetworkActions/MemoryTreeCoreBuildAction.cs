/*
 * Host step for placing cores on a memory tree. Each pending core with a placement state spends
 * one item from the matching player slot. It also adds a machine change: the contained item for
 * built cores, the core item for queued ones. These changes then run as cached transactions on
 * each MemoryTreeCore they target, and a host sync follows when any stacks were added.
 */
using Mirror;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RFLib.Extensions;
using UnityEngine;

public class MemoryTreeCoreBuildAction : NetworkAction
{
	public MemoryTreeCoreBuildInfo info;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		MemoryTree instance = MemoryTree.Instance;
		if (instance == null)
		{
			return false;
		}
		// Every core is taken to belong to the first core's tree, so cores must not be empty.
		ref MemoryTreeInstance memoryTreeInstance = ref instance.TryGetMemoryTree(this.info.cores[0].memoryTreeId, out bool found);
		if (!found)
		{
			return false;
		}
		// num walks playerChanges in step with cores and advances for every core, skipped ones
		// included, so the two lists must line up index for index.
		int num = 0;
		foreach (MemoryTreeInstance.PendingCore core in this.info.cores)
		{
			if (core.placementState != MemoryTreeInstance.CorePlacementState.None)
			{
				ResourceInfo machineInfo = SaveState.GetResInfoFromId(ResourceInfo.MEMORY_TREE_CORE);
				NetworkInventorySlot networkInventorySlot = this.playerChanges[num];
				if (networkInventorySlot.slotType != 1 || !GameData.IsHarvestableResourceSlot(networkInventorySlot.slotIndex))
				{
					return false;
				}
				if (networkInventorySlot.resID != 1360 || networkInventorySlot.quantity < 1)
				{
					return false;
				}
				if (core.containedMachineInfoId != ResourceInfo.NONE && (core.containedMachineInfoId >= 1170 && core.containedMachineInfoId <= 1184))
				{
					return false;
				}
				this.playerChanges[num] = new NetworkInventorySlot(networkInventorySlot.resID, networkInventorySlot.quantity - 1, networkInventorySlot.slotType, networkInventorySlot.slotIndex, 0);
				int num2 = this.info.cores.GetIndexAtCoordinates(core.place);
				if (core.placementState == MemoryTreeInstance.CorePlacementState.Built && core.containedMachineInfoId != ResourceInfo.NONE)
				{
					// machineChanges is a dictionary, so two cores with the same machineId would
					// make Add throw.
					this.machineChanges.Add(core.machineId, MachineInventoryChange.CreateSummedChangeForSlot(0, core.containedMachineInfoId, 1, 0));
					this.playerChanges.Add(new NetworkInventorySlot(core.containedMachineInfoId, 1, 1, num2, 0));
				}
				if (core.placementState == MemoryTreeInstance.CorePlacementState.Queued && machineInfo.uniqueId != ResourceInfo.NONE)
				{
					this.machineChanges.Add(core.machineId, MachineInventoryChange.CreateSummedChangeForSlot(0, machineInfo.uniqueId, 1, 0));
				}
			}
			num++;
		}
		bool flag = false;
		foreach (KeyValuePair<uint, MachineInventoryChange> keyValuePair in this.machineChanges)
		{
			IMachine machineForId = NetworkMapSharedClient.Instance.GetMachineForId(keyValuePair.Key);
			if (!(machineForId == null) && machineForId is MemoryTreeCore)
			{
				MachineInventoryChange value = keyValuePair.Value;
				// Craft speed is halved but kept at least 1: speed 5 gives 2, and speed 1 gives 1.
				Player.instance.inventory.myInv.PerformCachedTransaction(true, machineForId, Mathf.Max(1, machineForId.GetCraftSpeed() / 2), false, ref value.itemStacks);
				if (value.addingItemStacks.Count > 0)
				{
					flag = true;
				}
			}
		}
		if (flag && GameSync.Instance)
		{
			GameSync.Instance.DoSyncFromHost(true);
		}
		return true;
	}
}
