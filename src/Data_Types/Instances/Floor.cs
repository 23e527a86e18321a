/*
 * Per-tile floor state and the list that renders it. A FloorInstance holds grid, power and common
 * info, reports no inventories and an efficiency of 1, and sets hasPowerSource from its power
 * connection, marking its cell's power tint dirty. RefreshSnapPoints records which neighbouring
 * offsets hold floors or ceiling tiles as a bitmask. FloorMachineList runs UpdateAll to refresh
 * networkStates on every visual pass. When an update is needed, it writes an on or off vector per
 * instance into FloorVisuals.genericData, clears the dirty tint coordinates and refreshes the
 * colliders.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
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
        // A new container is built on each get. Its accessors return fields of the instance passed
        // in, not of the struct copy bound into the delegate, so they work for any element.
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

    /// <summary>
    /// Static, so every floor shares one value, overwritten by the latest SetGameObjReference call
    /// on an object that has FloorVisuals.
    /// </summary>
    public static bool showPowerStatus;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        if (obj.TryGetComponent(out FloorVisuals floorVisuals))
        {
            showPowerStatus = floorVisuals.showPowerStatus;
        }
    }

    /// <summary>
    /// Read by FloorVisuals.RefreshSnapPoints and UpdateFloorGpuiEntry to choose the collider state
    /// and tint.
    /// </summary>
    public bool hasPowerSource;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting)
    {
        // Mirrors powerInfo.hasConnection whatever isConnecting says, then marks the tint dirty so
        // the next RunVisualUpdates redraws it.
        hasPowerSource = powerInfo.hasConnection;
        Profiler.BeginSample("FloorMarkDirty");
        WorldManager.instance.MarkRefreshPowerTintDirty(gridInfo.gridMin);
        // The null-conditional call skips the event when nothing is subscribed.
        WorldManager.instance.onPowerNetworkChange?.Invoke(gridInfo.gridMin);
        Profiler.EndSample();
    }


    /// <summary>
    /// Bit i is set when snapData[i] points at a floor or ceiling tile.
    /// </summary>
    public byte snapPtState;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSnapPoints()
    {
        // Rebuilt from zero each call. For example, with offsets (1,0,0) and (-1,0,0) and a floor
        // only at +x, the result is 1.
        snapPtState = 0;
        for (int i = 0; i < myDef.snapData.Count; i++)
        {
            var curCoord = gridInfo.gridMin + myDef.snapData[i].worldOffset;
            if (MachineManager.instance.TryGetIndexAtLocation(curCoord, out var floorCeilingRef, out _))
            {
                if (floorCeilingRef.myType is MachineTypeEnum.Floor or MachineTypeEnum.CeilingTile)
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
    public void OnDestroy(GenericMachineInstanceRef selfRef)
    {
        // Counterpart to FloorDefinition.OnBuild, which added this cell to the floor map.
        VoxelManager.instance.floorMap.Remove(gridInfo.gridMin);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in FloorInstance src)
    {
        // Of gridInfo, only the rotation index is copied; gridMin and powerInfo keep the
        // destination's values.
        gridInfo.rotationIndex      = src.gridInfo.rotationIndex;
        commonInfo           = src.commonInfo;
        hasPowerSource       = src.hasPowerSource;
        snapPtState          = src.snapPtState;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<FloorInstance>.CopyFrom(in FloorInstance src)
    {
        // The interface version forwards to the public CopyFrom, so both paths copy the same
        // fields.
        CopyFrom(in src);
    }
}

[Serializable]
public class FloorMachineList : MachineInstanceList<FloorInstance, FloorDefinition>
{
    /// <summary>
    /// One entry per slot: true when the slot holds an instance with a power connection. UpdateAll
    /// grows the array, and CopyTo shares it.
    /// </summary>
    public bool[] networkStates;
    /// <summary>
    /// The on and off values differ only in w, 1 against 0.
    /// </summary>
    public readonly Vector4 _OnValue  = new Vector4(1, 1, 1, 1);
    public readonly Vector4 _OffValue = new Vector4(1, 1, 1, 0);
    /// <summary>
    /// Starts with 16 entries and grows to the instance capacity when visuals are updated.
    /// </summary>
    public StreamedMachineData<FloorInstance, FloorDefinition>[] visDataList = new StreamedMachineData<FloorInstance, FloorDefinition>[16];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RunVisualUpdates(GPUI_Manager.MachineGpuiUpdateType updateMode, GPUI_Manager.MachineGpuiUpdateType clearMode, float dt)
    {
        // With no GPUI manager or floor visuals, only UpdateAll and the base update run.
        FloorVisuals floorVisuals = GPUI_Manager.instance?.floorVisuals;
        UpdateAll(false, false);
        // Work is needed when an update mode is requested or any power tint coordinate is dirty.
        bool needsVisualsUpdated = floorVisuals != null && (updateMode != GPUI_Manager.MachineGpuiUpdateType.None || WorldManager.instance.powerTintDirtyCoords.Count > 0);
        if (needsVisualsUpdated)
        {
            // Both buffers grow to the instance capacity, because entries are indexed by slot.
            if (visDataList.Length < myInstances.Length) Array.Resize(ref visDataList, myInstances.Length);
            if (floorVisuals.genericData.Length < myInstances.Length) Array.Resize(ref floorVisuals.genericData, myInstances.Length);

            for (int i = 0; onGPUIUpdate != null && i < curCount; ++i)
            {
                // An id of 0 marks an empty slot, which is skipped.
                if (instanceIds[i] == 0) continue;
                // myIndex tells UpdateFloorGpuiEntry which genericData slot to write.
                visDataList[i].myIndex = i;
                onGPUIUpdate(ref myInstances[i], ref visDataList[i], GPUI_Manager.instance, dt, updateMode);
            }

            floorVisuals._genericPropertiesBlock.variationPropsVarBuffer = floorVisuals.genericData;

            // Dirty coordinates are cleared only after a pass has actually rewritten the buffer.
            WorldManager.instance.powerTintDirtyCoords.Clear();
            floorVisuals.RefreshSnapPoints();
        }
        base.RunVisualUpdates(updateMode, clearMode, dt);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        base.UpdateAll(shouldElapseTime, isRefresh);
        // Array.Resize creates the array when it is null. It only ever grows.
        if (networkStates == null || networkStates.Length < myInstances.Length) Array.Resize(ref networkStates, myInstances.Length);
        for (var addedNetworkStatesI = 0; addedNetworkStatesI < curCount; addedNetworkStatesI++)
        {
            var i = addedNetworkStatesI;
            networkStates[i]  = instanceIds[i] != 0 && GetPowerInfo(i).hasConnection;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyTo(MachineInstanceList<FloorInstance, FloorDefinition> newList, bool keepVisualsData)
    {
        FloorMachineList floorMachineList = (FloorMachineList)newList;
        // The new list gets the same array reference, not a copy.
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
        // Assigned before the base call, so it is in place when the base runs.
        onGPUIUpdate = UpdateFloorGpuiEntry;
        base.SetGpuiUpdateFunction();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateFloorGpuiEntry(ref FloorInstance curInst, ref StreamedMachineData<FloorInstance, FloorDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        FloorVisuals floorVisuals = gpuiMan.floorVisuals;
        // Unpowered floors get the off value, with w of 0.
        Vector4 gpuiEntry = _OffValue;
        if (curInst.hasPowerSource)
        {
            gpuiEntry = _OnValue;
        }
        floorVisuals.genericData[visData.myIndex] = gpuiEntry;
        floorVisuals._genericPropertiesBlock.variationPropsVarBuffer = floorVisuals.genericData;
    }
}
