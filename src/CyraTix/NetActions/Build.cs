/*
 * Describes a stairs build as a network action and works out the player inventory deductions that
 * build causes. GetInfo exposes the StairsBuildInfo, and host processing is handed to the
 * BuildMachineAction base together with that info.
 */
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

public class StairsBuildAction : BuildMachineAction
{
    public StairsBuildInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override List<NetworkInventorySlot> GetPlayerInventoryChanges()
    {
        // The list gets one slot per stair with a nonzero cost, each with slotIndex -1 and resID
        // 13. Example: a stair with upgrade 0 whose first build cost has count 4 yields quantity
        // -4, while a stair with no upgrade and an empty buildCost yields no slot.
        List<NetworkInventorySlot> list = new List<NetworkInventorySlot>();
        for (int i = 0; i < this.info.stairs.Length; i++)
        {
            int num = 0;
            // A nonzero upgrade index selects that upgrade's cost from the MachineEntity data;
            // otherwise only the first buildCost entry is counted.
            if (this.info.stairs[i].upgrade != 0)
            {
                num = -this.info.stairs[i].machine.GetComponent<MachineEntity>().data.upgrades[this.info.stairs[i].upgrade].cost;
            }
            else
            {
                List<ResourceStack> buildCost = this.info.stairs[i].machine.GetComponent<BuildObject>().data.buildCost;
                if (buildCost.Count > 0)
                {
                    num = -buildCost[0].count;
                }
            }
            if (num != 0)
            {
                NetworkInventorySlot item = new NetworkInventorySlot
                {
                    slotIndex = -1,
                    resID = 13,
                    quantity = num
                };
                list.Add(item);
            }
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return base.ProcessOnHost(this.info, sender);
    }
}
