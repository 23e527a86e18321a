/*
 * Keeps the player's resources in a ResourceInventory and mirrors them to the network. Every add
 * or remove syncs that resource's network slot, records its new quantity in stagedChanges and
 * refreshes the HUD. ToNetworkDiffs turns the staged ids into slots to send. Incoming slots are
 * applied through SetFromNetwork, which skips the HUD refresh when this process is also the host
 * so the change is not shown twice.
 */
using LitJson;
using Mirror;
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PlayerInventory : InventoryWrapper
{
    public ResourceInventory resInv;
    public Dictionary<int, int> stagedChanges = new Dictionary<int, int>();

    public PlayerInventory()
    {
        // resInv and the wrapper link are both set before InitWithDefaultSettings runs.
        resInv = new ResourceInventory(this);
        myInv.myWrapper = this;
        InitWithDefaultSettings();
    }

    /// <summary>
    /// Forcibly replaces local copy with local server's
    /// </summary>
    public void HardRefreshFromNetwork()
    {
        Clear(false);
        resInv.Clear(false);

        // Only a running server repopulates from the networked player's inventory; everywhere else
        // the inventory is left empty.
        if (NetworkServer.active)
        {
            foreach (var kvp in Player.instance.networkedPlayer.networkedInventory.Values)
            {
                resInv.AddResources(kvp.slotIndex, kvp.resourceStack);
            }
            // Don't trigger HUD update, or directly modify HUD
        }
    }

    public NetworkInventorySlot[] ToNetworkDiffs()
    {
        // Produces one slot per staged resource id, in the dictionary's key order; stagedChanges
        // is not cleared here.
        NetworkInventorySlot[] payload = new NetworkInventorySlot[stagedChanges.Count];
        int i = 0;
        foreach (int resId in stagedChanges.Keys)
        {
            payload[i] = resInv.network[resId];
            i++;
        }
        return payload;
    }

    public void SetFromNetwork(NetworkInventorySlot slot, bool onHost)
    {
        resInv.SetSlot(slot);

        // Exits early listening server, to avoid double triggering the inventory. (It's already both server + client)
        if (onHost)
            return;

        UpdateHUD(new InventoryCallback[] { new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperatePut), slot.slotIndex, slot.resourceStack) });
    }

    public void SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation op, int key, NetworkInventorySlot slot)
    {
        resInv.SetSlot(slot);

        // Exits early listening server, to avoid double triggering the inventory. (It's already both server + client)
        if (NetworkServer.localClientActive)
            return;

        UpdateHUD(new InventoryCallback[] { new InventoryCallback(Enum.GetName(typeof(SyncIDictionary<int, NetworkInventorySlot>.Operation), op), key, slot.resourceStack) });
    }

    public override void OnAddedResource(int resId)
    {
        base.OnAddedResource(resId);
        resInv.Sync(resId);
        // Stores the synced quantity for this id, so repeated changes to one id keep a single
        // entry holding the latest value.
        stagedChanges[resId] = resInv.network[resId].quantity;
        InventoryCallback callback = new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperatePut), resId, resInv.resourceInventoryStacks[resId]);
        RefreshUI(callback);
    }

    public override void OnRemovedResource(int resId)
    {
        base.OnRemovedResource(resId);
        resInv.Sync(resId);
        stagedChanges[resId] = resInv.network[resId].quantity;
        InventoryCallback callback = new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperateRemove), resId, resInv.resourceInventoryStacks[resId]);
        RefreshUI(callback);
    }

    public override void RefreshUI()
    {
        // A placeholder callback so UpdateHUD receives a non-empty array and redraws.
        InventoryCallback callback = new InventoryCallback(null, 0, 0);
        RefreshUI(callback);
    }

    public void RefreshUI(InventoryCallback callback)
    {
        UpdateHUD(new InventoryCallback[] { callback });
    }

    public void UpdateHUD(InventoryCallback[] callbacks)
    {
        // Any non-empty array triggers a full redraw of the inventory bar; the callback contents
        // are not read.
        if (callbacks.Length > 0 && HUD.instance != null)
        {
            HUD.instance.UpdateInventoryBar();
        }
    }

    public void Clear(bool refresh)
    {
        resInv.Clear(refresh);
    }

    public int metalResources
    {
        get
        {
            BuilderInfo info = Player.instance.builder.CurrentBuilderInfo;
            // Returns the count for the builder's current info, or 0 when none is selected.
            return info == null ? 0 : GetResourceCount(info);
        }
    }

    public void Add1Resource(ConveyorBuildInfo.BeltResource res)
    {
        AddResources(res.resId, 1);
    }

    public bool RemoveResource(int resId, int count)
    {
        // Checks first, so a short inventory returns false without removing anything.
        if (!myInv.HasResources(resId, count))
        {
            return false;
        }
        myInv.TryRemoveResources(resId, count);
        return true;
    }

    public readonly Dictionary<int, bool> _initialItemFill = new Dictionary<int, bool>();
}
