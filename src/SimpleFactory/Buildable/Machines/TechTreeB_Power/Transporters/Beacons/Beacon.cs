/*
 * Holds a beacon's machine state: grid, power and common info plus its definition. It has no
 * inventories, does nothing on simulation ticks and runs at full efficiency. Its resource
 * callbacks are read from the definition's function container, so myDef has to be set before
 * funcStruct is used.
 */
using UnityEngine;
using NaughtyAttributes;

[System.Serializable]
public struct BeaconInstance : IMachineInstance<BeaconInstance, BeaconDefinition>
{

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public BeaconDefinition _myDef;
    public BeaconDefinition myDef
    {
        get { return _myDef; }
        set { _myDef = value; }
    }

    public FunctionContainerForMachineInstance<BeaconInstance> funcStruct => myDef.funcContainer;
    public ref CommonMachineInfo GetCommonInfoRef(ref BeaconInstance inst) => ref inst.commonInfo;
    public ref GridInfo GetGridInfoRef(ref BeaconInstance inst) => ref inst.gridInfo;
    public ref PowerInfo GetPowerInfoRef(ref BeaconInstance inst) => ref inst.powerInfo;
    public GridInfo GetMyGridInfo() => gridInfo;
    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;
    public int numInventories => 0;
    public float curEfficiency => 1;

    /// <summary>
    /// Caches the scene object and its transform in the common info for later lookups.
    /// </summary>
    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.refGameObj = obj;
        commonInfo.myTransform = obj.transform;
    }

    public void SimUpdate(float dt)
    {

    }

    #region Cloning

    /// <summary>
    /// Copies only the shared machine data and the definition link, since a beacon keeps no other
    /// state.
    /// </summary>
    public void CopyFrom(in BeaconInstance src)
    {
        commonInfo = src.commonInfo;
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;

        myDef = src.myDef;
    }

    void IMachineInstance<BeaconInstance>.CopyFrom(in BeaconInstance src) => CopyFrom(src);

    #endregion
}
