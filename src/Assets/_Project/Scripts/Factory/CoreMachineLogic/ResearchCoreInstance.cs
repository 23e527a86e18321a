/*
 * Stores the state of one research core unit as a value-type machine instance: grid, power and
 * common storage data plus its core type and how many cores it provides. The definition's
 * InitInstance fills the type and count. ResearchCoreMachineList tallies instances by coreType and
 * withdraws maxNumProvided from the tech tree on removal. The simulation tick only clears the
 * powered flag.
 */
using System;
using UnityEngine;

[Serializable]
public struct ResearchCoreInstance : IMachineInstance<ResearchCoreInstance, ResearchCoreDefinition>
{
    // Required Variable
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    // Definition
    public ResearchCoreDefinition _myDef;
    /// <summary>
    /// funcStruct and numInventories read through this property, so _myDef must be set before
    /// either is used. The builder sets it on every unit it creates.
    /// </summary>
    public ResearchCoreDefinition myDef
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => _myDef;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set => _myDef = value;
    }

    // Data
    public ResearchCoreDefinition.CoreType coreType;
    /// <summary>
    /// Copied from the definition's numProvided. It is the amount withdrawn from the tech tree when
    /// the instance is destroyed.
    /// </summary>
    public int maxNumProvided;

    // State
    public bool isFullyPowered;

    // FunctionStruct
    public FunctionContainerForMachineInstance<ResearchCoreInstance> funcStruct
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => myDef.funcContainer;
    }

    #region Function Overrides

    // Storage
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ResearchCoreInstance inst)
    {
        return ref inst.commonInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref ResearchCoreInstance inst)
    {
        return ref inst.gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ResearchCoreInstance inst)
    {
        return ref inst.powerInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    public int numInventories
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => myDef.INTERNAL_NumInternalInventories;
    }

    // Visuals
    public float curEfficiency
    {
        // Efficiency is fixed at 1.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
    }

    #endregion

    /// <summary>
    /// _myDef is not copied, so the destination keeps whatever definition it already had.
    /// commonInfo is assigned without cloning, so its inventory array is shared with src.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CopyFrom(in ResearchCoreInstance src)
    {
        gridInfo = src.gridInfo;                                            // Grid
        powerInfo = src.powerInfo;                                          // Power
        commonInfo = src.commonInfo;                                        // Common

        coreType = src.coreType;                                            // Core type
        maxNumProvided = src.maxNumProvided;

        isFullyPowered = src.isFullyPowered;
    }

    /// <summary>
    /// Returns a reference to inventory 0, so changes land in the stored inventory.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref Inventory GetFuelInventory() => ref commonInfo.inventories[0];

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        // Each tick clears the flag, and nothing in this struct sets it back to true.
        isFullyPowered = false;
    }
}
