using System.Collections.Generic;
using UnityEngine;

public class GenericWorldState
{
    public LinkedList<MachineInstance> MachineList = new LinkedList<MachineInstance>();
    public bool doesContainBlocks;
    public bool canEraseThisFrame;

    public static Vector3Int FloorToInt(Vector3 pos)
    {
        return Vector3Int.FloorToInt(pos);
    }

    public GenericMachineInstanceRef GetMachineInstanceRefAt(Vector3Int coord)
    {
        foreach (IMachineList list in MachineManager.instance.typeBasedLists)
        {
            if (list == null)
                continue;
            for (int i = 0; i < list.GetCurrentArrayCount(); i++)
            {
                if (!list.IsValidIndex(i))
                    continue;
                ref GridInfo gridInfo = ref list.GetGridInfo(i);
                if (coord.x >= gridInfo.gridMin.x && coord.x <= gridInfo.gridMax.x && coord.y >= gridInfo.gridMin.y && coord.y <= gridInfo.gridMax.y && coord.z >= gridInfo.gridMin.z && coord.z <= gridInfo.gridMax.z)
                {
                    ref CommonMachineInfo commonInfo = ref list.GetCommonInfo(i);
                    return new GenericMachineInstanceRef(i, commonInfo.typeIndex, commonInfo.instanceId);
                }
            }
        }
        return new GenericMachineInstanceRef(GenericMachineInstanceRef.INVALID_ID, MachineTypeEnum.NONE, 0);
    }

    public float GetGridCellSizeForGridDimension()
    {
        return (WorldGrid.inst.WorldGridPosToUnityWorldPos(Vector3Int.one) - WorldGrid.inst.WorldGridPosToUnityWorldPos(Vector3Int.zero)).x;
    }

    public ResourceInfo GetAssociatedItemRef(string itemName)
    {
        return GameDefines.instance.resources.Find(res => res != null && res.rawName == itemName);
    }
}
