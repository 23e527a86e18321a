/*
 * Moves items between an inventory slot and the mouse buffer. The action carries the item,
 * quantity, slot and direction, with an empty info. The predicted changes come from
 * GetMouseBufferChange and GetPlayerInventoryChanges, and the host applies the move through
 * ModifyMouseBuffer.
 */
using FMODUnity;
using Microsoft.Win32;
using Mirror;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class ModifyMouseBufferAction : NetworkAction
{
    public EmptyNetworkInfo info;
    public int resID;
    public int quantity;
    public int inventorySlot;
    public bool isPickup;
    public bool clearBuffer;
    public SlotTransferMode mode;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
	{
		return this.info;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MouseBufferChange GetMouseBufferChange()
	{
		// The sign follows the direction: picking up 5 gives +5 in the buffer, putting down 5
		// gives -5.
		return new MouseBufferChange { resID = this.resID, deltaQuantity = this.isPickup ? this.quantity : -this.quantity };
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
	{
		// A pickup predicts the slot becomes empty; a drop predicts it holds quantity of resID,
		// mirroring the buffer change above.
		if (isPickup)
		{
            return new List<NetworkInventorySlot>
            {
                new NetworkInventorySlot(ResourceInfo.NONE, 0, 2, inventorySlot, 0)
            };
        }
        return new List<NetworkInventorySlot>
        {
            new NetworkInventorySlot(this.resID, this.quantity, 2, this.inventorySlot, 0)
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
	{
		NetworkedPlayer player = NetworkMapSharedClient.Instance.GetPlayerForConnection(sender);

        // Now call into the common code.
        Inventory playerInv = Player.instance.inventory.myInv;
        // The inventory acted on is the local Player.instance one, while the connection used comes
        // from the sender's networked player.
        ModifyMouseBufferAction.ModifyMouseBuffer(isPickup, player, ref playerInv, clearBuffer, resID, quantity, inventorySlot);

        return true;
	}
	[MethodImpl(MethodImplOptions.NoInlining)]
    public static void ModifyMouseBuffer(bool adding, NetworkedPlayer player, ref Inventory playerInv, bool clearBuffer, int resID, int quantity, int inventorySlot)
    {
		// Add or remove it from the mouse buffer.
		if (adding)
		{
			// player must not be null, since both branches read its connection.
			playerInv.AddToMouseBuffer(player.netIdentity.connectionToClient, resID, quantity, clearBuffer, inventorySlot);
		}
		else
		{
			playerInv.RemoveFromMouseBuffer(player.netIdentity.connectionToClient, resID, quantity, clearBuffer, inventorySlot);
		}
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} {1} {2} at {3}", new object[]
		{
			this.actionType,
			this.quantity,
			this.resID,
			this.inventorySlot
		});
	}
}
