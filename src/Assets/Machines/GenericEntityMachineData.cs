/*
 * A generic machine instance struct that bundles grid, power and common info and implements
 * IMachineInstance for its own type. The ref accessors take an instance by ref and return refs
 * into that argument's fields, so callers can edit a stored instance in place. GetMyGridInfo and
 * SetMyGridInfo work on the receiver instead. CopyFrom copies all three parts, SimUpdate does
 * nothing, and funcStruct builds a new default container on every read.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct GenericEntityMachineData : IMachineInstance<GenericEntityMachineData> {
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public enum InventoryType {
        Marker
    }

    public FunctionContainerForMachineInstance<GenericEntityMachineData> funcStruct {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => new FunctionContainerForMachineInstance<GenericEntityMachineData>();
    }

    /// <summary>
    /// Returns a ref into inst, not into the receiver; the two differ when the method is called on
    /// a copy.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref GenericEntityMachineData inst) {
        return ref inst.commonInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref GenericEntityMachineData inst) {
        return ref inst.gridInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref GenericEntityMachineData inst) {
        return ref inst.powerInfo;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() {
        return gridInfo;
    }

    /// <summary>
    /// Changes the receiver; if the receiver is a by-value copy, the stored instance keeps its old
    /// grid info.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) {
        gridInfo = newGridInfo;
    }

    /// <summary>
    /// A null inventories array counts as zero inventories.
    /// </summary>
    public int numInventories {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.inventories == null ? 0 : commonInfo.inventories.Length;
    }

    public float curEfficiency {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.curEfficiency;
    }

    /// <summary>
    /// Forwards to commonInfo on the receiver, so on a by-value copy the change stays on that copy.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj) {
        commonInfo.SetGameObjReference(obj);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in GenericEntityMachineData src) {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }
}
