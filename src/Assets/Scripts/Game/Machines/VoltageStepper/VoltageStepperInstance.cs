using UnityEngine;

[System.Serializable]
public struct VoltageStepperInstance : 
    IMachineInstance<VoltageStepperInstance, VoltageStepperDefinition> {

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public VoltageStepperDefinition _myDef;

    public VoltageStepperDefinition myDef { 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get {
            #if UNITY_EDITOR
            return _myDef.islandIndex != World.currentIslandIndex
              ? MachineRegistry._GetInstanceDefGlobal<VoltageStepperDefinition>(_myDef.machineIndex)
              : _myDef;
            #else
            return _myDef;
            #endif
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _myDef = value;
    }

    public FunctionContainerForMachineInstance<VoltageStepperInstance> funcStruct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => myDef.funcContainer;
    }

    #region InstanceInterface
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref VoltageStepperInstance inst)
    {
        return ref inst.commonInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref GridInfo GetGridInfoRef(ref VoltageStepperInstance inst)
    {
        return ref inst.gridInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref PowerInfo GetPowerInfoRef(ref VoltageStepperInstance inst)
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
        get => commonInfo.inventories.Length;
    }
    public float curEfficiency {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => isOn ? 1f : 0f;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.SetGameObjReference(obj);
    }

    public bool isOn => commonInfo.showAsOn;
    public bool isSteppingVoltage {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => isOn;
    }
    #endregion

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in VoltageStepperInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        commonInfo.showAsOn = powerInfo.hasConnection;
    }

    void IMachineInstance<VoltageStepperInstance>.CopyFrom(in VoltageStepperInstance src)
    {
        CopyFrom(src);
    }
}
