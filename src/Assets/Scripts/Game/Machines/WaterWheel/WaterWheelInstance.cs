using UnityEngine;

[System.Serializable]
public struct WaterWheelInstance : 
    IMachineInstance<WaterWheelInstance, WaterWheelDefinition> {

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public WaterWheelDefinition _myDef;
    public AxleConnector axleConnector;

    public WaterWheelDefinition myDef { 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get {
            #if UNITY_EDITOR
            return _myDef.islandIndex != World.currentIslandIndex
              ? MachineRegistry._GetInstanceDefGlobal<WaterWheelDefinition>(_myDef.machineIndex)
              : _myDef;
            #else
            return _myDef;
            #endif
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _myDef = value;
    }

    public FunctionContainerForMachineInstance<WaterWheelInstance> funcStruct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => myDef.funcContainer;
    }

    #region InstanceInterface
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref WaterWheelInstance inst)
    {
        return ref inst.commonInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref GridInfo GetGridInfoRef(ref WaterWheelInstance inst)
    {
        return ref inst.gridInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref PowerInfo GetPowerInfoRef(ref WaterWheelInstance inst)
    {
        return ref inst.powerInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        this.gridInfo = newGridInfo;
    }
    public int numInventories {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => commonInfo.inventories == null ? 0 : commonInfo.inventories.Length;
    }
      public float curEfficiency {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => 1f;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.SetGameObjReference(obj);
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in WaterWheelInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public Vector3 GetRealWorldCenter(GridInfo gridInfo)
    {
        return WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin) + (Vector3)gridInfo.size * 0.5f;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        powerInfo.maxSupply = myDef.torqueProduction * curEfficiency * 5f;
    }

    void IMachineInstance<WaterWheelInstance>.CopyFrom(in WaterWheelInstance src)
    {
        CopyFrom(src);
    }
}
