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
            if (key != 0U)
            {
                MachineInventory component = NetworkMap.machines[key].GetComponent<MachineInventory>();
                MachineEntity component2 = NetworkMap.machines[key].GetComponent<MachineEntity>();

                if (component != null && component2 && (!(component2.type == MachineEntity.MachineType.Container) || ((Container)component2).IsOpenToAll || !Player.instance.inventory.resInv.hideHotbarInventory))
                {
                    ResourceInventory resourceInventory = Player.instance.inventory.resInv;
                    int storageMax = resourceInventory.owner.myInv.maxStackSize;
                    bool flag = Player.instance.inventory.resInv.hideHotbarInventory;
                    if (flag)
                    {
                        resourceInventory = Player.instance.inventory.resInv.GetHotbarInventory();
                        storageMax = resourceInventory.owner.myInv.maxStackSize;
                    }
                    int inventoryCount = component.GetInventoryCount();
                    for (int j = 0; j < inventoryCount; j++)
                    {
                        ResourceStack resourceStack = component.GetResourceStack(j);
                        int num = resourceStack.info != null ? resourceStack.info.maxStackCount : storageMax;
                        if (resourceStack.count >= num)
                        {
                            if (flag)
                            {
                                resourceInventory.RemoveFlagFromAllHelperSteel();
                            }
                            int amount = resourceInventory.AddItemIgnoreBlackList(resourceStack.id, num);
                            component.RemoveResource(amount, j);
                        }
                        else
                        {
                            if (flag)
                            {
                                resourceInventory.RemoveFlagFromAllHelperSteel();
                            }
                            int amount2 = resourceInventory.AddItemIgnoreBlackList(resourceStack.id, resourceStack.count);
                            component.RemoveResource(amount2, j);
                        }
                    }
                }
                else
                {
                    Debug.LogError(string.Format("TakeAllAction::TakeAll GetComponent<MachineInventory>() is null machineID: {0}", key));
                }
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
