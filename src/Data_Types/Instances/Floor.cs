using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Profiling;


[Serializable]
public struct FloorInstance : IMachineInstance<FloorInstance, FloorDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public FloorDefinition _myDef;
    public FloorDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _myDef;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => _myDef = value;
    }

    public FunctionContainerForMachineInstance<FloorInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => new FunctionContainerForMachineInstance<FloorInstance>()
        {
            getCommonInfoFunc = GetCommonInfoRef,
            getGridInfoFunc = GetGridInfoRef,
            getPowerInfoFunc = GetPowerInfoRef
        };
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref FloorInstance inst)
    {
        return ref inst.commonInfo;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref FloorInstance inst)
    {
        return ref inst.gridInfo;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref FloorInstance inst)
    {
        return ref inst.powerInfo;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }
    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => 0;
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => 1f;
    }

    public static bool showPowerStatus;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        if (obj.TryGetComponent(out FloorVisuals floorVisuals))
        {
            showPowerStatus = floorVisuals.showPowerStatus;
        }
    }

    public bool hasPowerSource;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting)
    {
        hasPowerSource = commonInfo.connInfo.HasConnection(FgType.Power);
        Profiler.BeginSample("FloorMarkDirty");
        WorldManager.instance.MarkRefreshPowerTintDirty(gridInfo.originCoord);
        WorldManager.instance.onPowerNetworkChange(gridInfo.originCoord);
        Profiler.EndSample();
    }


    public byte snapPtState;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSnapPoints()
    {
        snapPtState = 0;
        for (int i = 0; i < myDef.snapData.Count; i++)
        {
            var curCoord = gridInfo.originCoord + myDef.snapData[i].worldOffset;
            if (WorldManager.instance.GetMachineIdFromCoords(curCoord, out var floorCeilingRef))
            {
                if (floorCeilingRef.machineType is MachineTypeEnum.Floor or MachineTypeEnum.CeilingTile)
                {
                    snapPtState |= (byte)(1 << i);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in FloorInstance src)
    {
        gridInfo.rotationIndex      = src.gridInfo.rotationIndex;
        commonInfo           = src.commonInfo;
        hasPowerSource       = src.hasPowerSource;
        snapPtState          = src.snapPtState;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<FloorInstance>.CopyFrom(in FloorInstance src)
    {
        CopyFrom(in src);
    }
}

[Serializable]
public class FloorMachineList : MachineInstanceList<FloorInstance, FloorDefinition>
{
    public bool[] networkStates;
    public readonly Vector4 _OnValue  = new Vector4(1, 1, 1, 1);
    public readonly Vector4 _OffValue = new Vector4(1, 1, 1, 0);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RunVisualUpdates(GPUI_Manager.MachineGpuiUpdateType updateMode, GPUI_Manager.MachineGpuiUpdateType clearMode, float dt)
    {
        FloorVisuals floorVisuals = _gpuiManager.floorVisuals;
        UpdateAll();
        if (needsVisualsUpdated)
        {
            visDataCompactedUpdateMode = updateMode;

            visDataList          .CompactedCopy(tempVisDataList,          dataCapacity, updateMode != GPUI_Manager.MachineGpuiUpdateType.None);
            streamedDataList     .CompactedCopy(tempStreamedDataList,     dataCapacity);
            structuralVisDataList.CompactedCopy(tempStructuralVisDataList, dataCapacity);

            tempStructuralVisDataList.Copy(floorVisuals.structuralVisData);

            floorVisuals._transformPropertiesBlock.gpuiBuffer = floorVisuals.transformData;
            floorVisuals._genericPropertiesBlock.gpuiBuffer   = floorVisuals.genericData;
            floorVisuals._PowerPropertiesBlock.gpuiBuffer     = floorVisuals.powerData;

            floorVisuals.RefreshSnapPoints();
        }
        base.RunVisualUpdates(updateMode, clearMode, dt);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        base.UpdateAll(shouldElapseTime, isRefresh);
        for (var addedNetworkStatesI = 0; addedNetworkStatesI < addedMaxMachineId + 1; addedNetworkStatesI++)
        {
            var i = addedNetworkStatesI + tempInstDataList.nestedList.Length - addedMaxMachineId - 1;
            networkStates[i]  = WorldManager.GetHasPowerSource(tempInstDataList.unsafePtr[i].commonInfo.coreOrTopLeft);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyTo(MachineInstanceList<FloorInstance, FloorDefinition> newList, bool keepVisualsData)
    {
        FloorMachineList floorMachineList = (FloorMachineList)newList;
        floorMachineList.networkStates    = networkStates;

        base.CopyTo(newList, keepVisualsData);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode()
    {
        GPUI_Manager.MachineGpuiUpdateType machineGpuiUpdateType = base.DetermineUpdateMode();
        return machineGpuiUpdateType;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetGpuiUpdateFunction()
    {
        onGPUIUpdate = UpdateFloorGpuiEntry;
        base.SetGpuiUpdateFunction();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateFloorGpuiEntry(ref FloorInstance curInst, ref StreamedMachineData<FloorInstance, FloorDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        FloorVisuals floorVisuals = _gpuiManager.floorVisuals;
        Vector4 gpuiEntry = _OffValue;
        if (curInst.hasPowerSource)
        {
            gpuiEntry = _OnValue;
        }
        floorVisuals.genericData[visData.gpuiArrIdx] = gpuiEntry;
        floorVisuals._genericPropertiesBlock.gpuiBuffer = floorVisuals.genericData;
    }
}
