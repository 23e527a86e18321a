/*
 * Removes a batch of machines by id and refunds each erased one to the player's inventory: one
 * unit of the machine's own builder item, plus whatever its machine list yields on deconstruction.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class EraseMachineInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EraseMachineInfo() { }

    public uint[] machineIDs;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        EraseMachines();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EraseMachines()
    {
        // Ids that fail lookup, are invalid or are marked not erasable are skipped. For ids [5, 9]
        // where only 9 is erasable, the result is still true.
        bool erasedAny = false;
        for (int i = 0; i < machineIDs.Length; i++)
        {
            if (MachineManager.instance.GetGenericRefFromId(machineIDs[i], out GenericMachineInstanceRef machine) && machine.IsValid() && machine.GetCommonInfo().canErase)
            {
                ref GridInfo gridInfo = ref machine.GetGridInfo();
                // Bounds are inclusive on every axis, so a machine spanning x 0..1, y 0..0 and z
                // 0..2 frees 2*1*3 = 6 occupied cells.
                for (int x = gridInfo.xMin; x <= gridInfo.xMax; x++)
                    for (int y = gridInfo.yMin; y <= gridInfo.yMax; y++)
                        for (int z = gridInfo.zMin; z <= gridInfo.zMax; z++)
                            WorldGrid.inst.occupiedCells.Remove(new UnityEngine.Vector3Int(x, y, z));
                Player.instance.inventory.AddResources(machine.builderInfo.uniqueId, 1);
                foreach (ResourceStack stack in MachineManager.instance.GetMachineList(machine.typeIndex).GetAllResourcesOnDeconstruct(machine.index)) Player.instance.inventory.AddResources(stack.id, stack.count);
                // Destroy comes last, because the grid bounds, builder info and deconstruct
                // resources are all read from the machine while it still exists.
                machine.Destroy();
                erasedAny = true;
            }
        }
        return erasedAny;
    }
}
