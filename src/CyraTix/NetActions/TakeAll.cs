/*
 * Network action that empties the inventories of the machines listed in its TakeAllInfo into the
 * player's resource inventory. Both inventory-change getters rebuild the change set through
 * GetInventoryChanges. That method records each machine's nonempty stacks as the previous
 * inventory and one empty stack per slot as the new one, and lists the same stacks as extracted
 * resources. Host processing applies the transfer itself by calling the info's PrepareReceive,
 * which runs TakeAll.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class TakeAllAction : NetworkAction
{
    public TakeAllInfo info;

    /// <summary>
    /// Keyed by machine ID and rebuilt from scratch on every GetInventoryChanges call, so the last
    /// getter called defines it.
    /// </summary>
    public Dictionary<uint, MachineInventoryChange> change;

    /// <summary>
    /// Filled with ResourceStack values converted through NetworkInventorySlot's implicit operator.
    /// Each entry therefore carries the resource's uniqueId in slotIndex, -1 in resID and the stack
    /// count as quantity.
    /// </summary>
    public List<NetworkInventorySlot> extractedResources;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        this.GetInventoryChanges();
        return this.extractedResources;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Dictionary<uint, MachineInventoryChange> GetMachineInventoryChanges()
    {
        this.GetInventoryChanges();
        return this.change;
    }

    /// <summary>
    /// IDs of 0 are skipped, and an ID whose machine cannot be found is logged and skipped.
    /// Dictionary.Add throws if the same machine ID appears twice in machineIDs.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetInventoryChanges()
    {
        this.change = new Dictionary<uint, MachineInventoryChange>();
        this.extractedResources = new List<NetworkInventorySlot>();
        for (int i = 0; i < this.info.machineIDs.Length; i++)
        {
            uint num = this.info.machineIDs[i];
            if (num != 0U)
            {
                if (MachineManager.instance.GetRefFromId(num, out IMachineInstanceRef machine))
                {
                    this.change.Add(num, new MachineInventoryChange());
                    MachineInventoryChange machineInventoryChange = this.change[num];
                    machineInventoryChange.previousInventory = default(InventoryData);
                    machineInventoryChange.previousInventory.items = new List<ResourceStack>();
                    machineInventoryChange.newInventory = new InventoryData();
                    machineInventoryChange.newInventory.items = new List<ResourceStack>();
                    foreach (Inventory component in machine.GetInventoriesList())
                    {
                        // The null check sits in the loop condition, so an inventory without a
                        // stack array is passed over rather than dereferenced.
                        for (int j = 0; component.myStacks != null && j < component.myStacks.Length; j++)
                        {
                            ResourceStack resourceStack = component.myStacks[j];
                            if (resourceStack.info != null)
                            {
                                machineInventoryChange.previousInventory.items.Add(resourceStack);
                                this.extractedResources.Add(new ResourceStack(resourceStack.info, resourceStack.count));
                                // One empty placeholder is added for each nonempty stack recorded,
                                // so previousInventory and newInventory keep the same length.
                                machineInventoryChange.newInventory.items.Add(new ResourceStack(null, 0));
                            }
                        }
                    }
                }
                else
                {
                    NetworkLogger.Log("Take All Action GetInventoryChanges failed. Inventory reference didn't exist", 2);
                    Debug.LogError(string.Format("TakeAllAction::GetInventoryChanges no machine for machineID: {0}", num));
                }
            }
        }
        // After the machines, every nonempty stack already in the player's resource inventory is
        // appended to extractedResources as well.
        if (Player.instance.inventory.resInv != null)
        {
            InventoryData inventoryData = Player.instance.inventory.resInv.GetInventoryData();
            for (int l = 0; l < inventoryData.items.Count; l++)
            {
                ResourceStack resourceStack3 = inventoryData.items[l];
                if (resourceStack3.info != null)
                {
                    this.extractedResources.Add(new ResourceStack(resourceStack3.info, resourceStack3.count));
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        this.info.PrepareReceive();
        return true;
    }
}
