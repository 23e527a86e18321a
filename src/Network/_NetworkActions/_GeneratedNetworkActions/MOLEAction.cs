/*
 * Host side of a terrain-digging action. The shape in MOLEActionInfo is validated and applied to
 * the terrain, and the outcome becomes voxel rereads, banked resources, dropped items and messages
 * to clients. PostTerrainManipulationHelper runs even when validation fails, so the sender always
 * gets an answer.
 */
using Mirror;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]

public class MOLEAction : NetworkAction
{
	public MOLEActionInfo info;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		// Stays default when validation fails, which leaves coordsModified null and madeChanges
		// false, so the helper goes straight to the failed reply.
		var digResultInfo = default(PlayerDigger.DigResultInfo);
		bool madeChanges = false;
		if (info.ValidateMOLEShape())
		{
			info.ManipulateTerrain(out madeChanges, ref digResultInfo);
		}
        PostTerrainManipulationHelper(sender, info.tick, madeChanges, ref digResultInfo);
        return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void PostTerrainManipulationHelper(NetworkConnectionToClient sender, int tick, bool madeChanges, ref PlayerDigger.DigResultInfo digResultInfo)
	{
		// Needs at least two entries, because the first two are both passed to ReadFromVoxeland.
		if (digResultInfo.coordsModified != null && digResultInfo.coordsModified.Count > 1)
		{
			VoxelManager.instance.ReadFromVoxeland(digResultInfo.coordsModified[0], digResultInfo.coordsModified[1]);
		}
		// With no terrain change, only the sender gets a failed response tagged with the action's
		// tick, and nothing is banked or dropped.
		if (!madeChanges)
		{
			NetworkServer.SendToClientOfPlayer<NetworkActionResponseMessage>(sender.identity, 
				new NetworkActionResponseMessage(new NetworkActionResponseInfo(NetworkMapSharedCommon.GetSerializablePlayerDisplayName(sender), tick, false))
			);
			return;
		}
		// If the sender has no player, digger stays null and the null-conditional calls skip
		// banking.
		NetworkMapSharedClient.Instance.TryGetPlayerForConnection(sender, out var digger);
		foreach (var resourceCount in digResultInfo.resourceCounts)
		{
			digger?.Inventory.AddToBank(resourceCount.Key.uniqueId, 0, resourceCount.Value, 0);
		}
		ItemInstance itemInstance = null;
		// A dropped item instance takes precedence; the banked item is added only when there is no
		// instance.
		if (digResultInfo.instance)
		{
			itemInstance = GameData.DropItemInstance(digResultInfo.instance, digResultInfo.pos, digResultInfo.eject, digResultInfo.yeet);
		}
		else if (digResultInfo.banked)
		{
			NetworkMapSharedClient.Instance.TryGetPlayerForConnection(sender, out var playerForConnection);
            playerForConnection?.Inventory.AddToBank(digResultInfo.itemType, digResultInfo.itemState, 1, 0);
		}
		if (digResultInfo.sendUpdate)
		{
			NetworkItemStateUpdateMessage networkItemStateUpdateMessage = new NetworkItemStateUpdateMessage(new ItemStateUpdateInfo(digResultInfo.itemID, digResultInfo.durability, digResultInfo.powerGrid), false);
			// The update goes to clients near the dropped item when there is one, otherwise only
			// to the sender.
			if (itemInstance != null)
			{
				NetworkServer.SendToNearClients(itemInstance.gameObject, Channels.Reliable, networkItemStateUpdateMessage);
				return;
			}
			NetworkServer.SendToClientOfPlayer(sender.identity, Channels.Reliable, networkItemStateUpdateMessage);
		}
	}
}
