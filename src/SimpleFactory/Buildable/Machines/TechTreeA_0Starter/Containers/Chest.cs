/*
 * Defines the chest: a machine with a single inventory and no per-tick work. The definition builds
 * and initialises that inventory when an instance is created. The instance stores only grid, power
 * and common info plus a link to its definition.
 */
using UnityEngine;
using System;

public class ChestDefinition : MachineDefinition<ChestInstance, ChestDefinition>
{
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Chest;
    }

    public override void InitInstance(ref ChestInstance newInstance)
    {
        newInstance._myDef = this;
        // The array length comes from numInventories, so it is always 1 for a chest.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
            newInstance.commonInfo.inventories[index].InitData();
    }
}

[System.Serializable]
public struct ChestInstance : IMachineInstance<ChestInstance, ChestDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public ChestDefinition _myDef;
    public FunctionContainerForMachineInstance<ChestInstance> _funcStruct;

    public ChestDefinition myDef
    {
        get { return _myDef; }
        set { _myDef = value; }
    }

    public FunctionContainerForMachineInstance<ChestInstance> funcStruct
    {
        get { return default; }
    }

    public ref CommonMachineInfo GetCommonInfoRef(ref ChestInstance inst) => ref inst.commonInfo;
    public ref GridInfo GetGridInfoRef(ref ChestInstance inst) => ref inst.gridInfo;
    public ref PowerInfo GetPowerInfoRef(ref ChestInstance inst) => ref inst.powerInfo;
    public GridInfo GetMyGridInfo() => gridInfo;
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;
    public int numInventories => 1;
    public ref Inventory MainInventoryRef() => ref commonInfo.inventories[0];
    /// <summary>
    /// With numInventories fixed at 1, the output index is 0, so main and output inventory are the
    /// same slot.
    /// </summary>
    public ref Inventory OutputInventoryRef() => ref commonInfo.inventories[numInventories - 1];
    public float curEfficiency => 1;

    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.refGameObj = obj;
        commonInfo.myTransform = obj.transform;
    }

    /// <summary>
    /// Empty: a chest changes nothing on simulation ticks.
    /// </summary>
    public void SimUpdate(float dt)
    {

    }

    #region Cloning

    /// <summary>
    /// Copies the shared machine data and definition link; the chest has no other state.
    /// </summary>
    public void CopyFrom(in ChestInstance src)
    {
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;

        myDef = src.myDef;
    }

    void IMachineInstance<ChestInstance>.CopyFrom(in ChestInstance src) => CopyFrom(src);

    #endregion    
}
