/*
 * Asks the host to sort one inventory of a machine: the host sorts it through the sender's player
 * inventory, and the sort's result decides acceptance.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[System.Serializable]
public class SortInventoryAction : NetworkAction
{
    public SortInventoryInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
		NetworkMapSharedClient.Instance.TryGetPlayerForConnection(sender, out var results);
		return results.Inventory.ServerSortInventory(this.info.machineID, this.info.inventoryIndex);
    }

}
