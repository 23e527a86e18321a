using LitJson;
using Mirror;
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class PlayerInventory : InventoryWrapper
{
    /// <summary>
    /// Forcibly replaces local copy with local server's
    /// </summary>
    public void HardRefreshFromNetwork()
    {
        Clear(false);
        resInv.Clear(false);

        if (_manager.sync.isRunningServer)
        {
            foreach (var kvp in _manager.game.netGame.inventories[_manager.sync.unetIdentity.netId].Values)
            {
                resInv.AddResources(kvp.resourceSlotIndex, kvp.resourceStack);
            }
            // Don't trigger HUD update, or directly modify HUD
        }
    }

    public NetworkInventorySlot[] ToNetworkDiffs()
    {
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

        UpdateHUD(new InventoryCallback[] { new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperatePut), slot.resourceSlotIndex, slot.resourceStack) });
    }

    public void SetFromNetwork(SyncIDictionary<int, NetworkInventorySlot>.Operation op, int key, NetworkInventorySlot slot)
    {
        resInv.SetSlot(slot);

        // Exits early listening server, to avoid double triggering the inventory. (It's already both server + client)
        if (_manager.sync.isListenServer)
            return;

        UpdateHUD(new InventoryCallback[] { new InventoryCallback(Enum.GetName(typeof(SyncIDictionary<int, NetworkInventorySlot>.Operation), op), key, slot.resourceStack) });
    }

    public override void OnAddedResource(int resId)
    {
        base.OnAddedResource(resId);
        InventoryCallback callback = new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperatePut), resId, resInv.resourceInventoryStacks[resId]);
        RefreshUI(callback);
    }

    public override void OnRemovedResource(int resId)
    {
        base.OnRemovedResource(resId);
        InventoryCallback callback = new InventoryCallback(Enum.GetName(typeof(StructOp), StructOp.OperateRemove), resId, resInv.resourceInventoryStacks[resId]);
        RefreshUI(callback);
    }

    public override void RefreshUI()
    {
        InventoryCallback callback = new InventoryCallback(null, 0, 0);
        RefreshUI(callback);
    }

    public int metalResources
    {
        get
        {
            BuilderInfo info = Player.instance.builder.CurrentBuilderInfo;
            return info == null ? 0 : GetResourceCount(info);
        }
    }

    public void Add1Resource(ConveyorBuildInfo.BeltResource res)
    {
        AddResources(res.resId, 1);
    }
}
