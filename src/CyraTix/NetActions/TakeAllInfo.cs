/*
 * Carries the machine IDs for a take-all and performs the transfer locally. TakeAll moves each
 * nonempty stack from the listed machines into the player's resource inventory, or into its hotbar
 * inventory when hideHotbarInventory is set. ProcessOnClient runs the transfer only on non-host
 * peers; the host runs it through PrepareReceive, called from TakeAllAction.ProcessOnHost.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class TakeAllInfo : NetworkActionInfo
{
    public uint[] machineIDs;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (!NetworkConnector.IsHost)
        {
            this.TakeAll();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> TakeAll()
    {
        List<ResourceStack> list = new List<ResourceStack>();
        foreach (uint key in this.machineIDs)
        {
            // A zero ID is ignored silently, while a nonzero ID with no matching machine is logged
            // as an error.
            if (key != 0U && MachineManager.instance.GetRefFromId(key, out IMachineInstanceRef machine))
            {
                ResourceInventory resourceInventory = Player.instance.inventory.resInv;
                bool flag = Player.instance.inventory.resInv.hideHotbarInventory;
                if (flag)
                {
                    resourceInventory = Player.instance.inventory.resInv.GetHotbarInventory();
                }
                Inventory[] inventories = machine.GetInventoriesList();
                for (int i = 0; inventories != null && i < inventories.Length; i++)
                {
                    // The element is bound by ref, so the removal below acts on the array element
                    // itself.
                    ref Inventory component = ref inventories[i];
                    int inventoryCount = component.myStacks != null ? component.myStacks.Length : 0;
                    for (int j = 0; j < inventoryCount; j++)
                    {
                        ResourceStack resourceStack = component.myStacks[j];
                        if (resourceStack.isEmpty)
                        {
                            continue;
                        }
                        if (flag)
                        {
                            // When the hotbar inventory is the target,
                            // RemoveFlagFromAllHelperSteel is called before every add.
                            resourceInventory.RemoveFlagFromAllHelperSteel();
                        }
                        // The amount that AddItemIgnoreBlackList returns is what comes out of slot
                        // j, so any part it does not report stays in the machine.
                        int amount = resourceInventory.AddItemIgnoreBlackList(resourceStack.id, resourceStack.count);
                        component.RemoveResourcesFromSlot(j, amount);
                    }
                }
                // Called once per machine, after all of that machine's inventories have been
                // processed.
                machine.RefreshInventoryState();
            }
            else if (key != 0U)
            {
                Debug.LogError(string.Format("TakeAllAction::TakeAll no machine for machineID: {0}", key));
            }
        }
        using (List<ResourceStack>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ResourceStack resource = enumerator.Current;
                ResourceStack.AddResourceToList(Player.instance.inventory.resInv.resources, resource);
            }
        }
        // Returns the player's resources list as it stands after the transfer.
        return Player.instance.inventory.resInv.resources;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "TakeAll {machineIDs: " + this.machineIDs.Length + "}";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepareReceive()
    {
        this.TakeAll();
    }
}
