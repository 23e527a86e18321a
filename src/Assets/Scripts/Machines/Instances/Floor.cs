/*
 * Floor machine type. It reports the Floor type and supplies a FloorMachineList to hold floor
 * instances. On build it adds the floor's minimum grid cell to the voxel manager's floor map, and
 * FloorInstance.OnDestroy removes that cell again.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Profiling;


public class FloorDefinition : MachineDefinition<FloorInstance, FloorDefinition>
{
    /// <summary>
    /// Neighbour offsets read by FloorInstance.RefreshSnapPoints, where entry i drives bit i of
    /// snapPtState.
    /// </summary>
    public List<SnapPointData> snapData = new List<SnapPointData>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Floor;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceList<FloorInstance, FloorDefinition> GenerateMachineList()
    {
        return new FloorMachineList();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<FloorInstance> myRef, in SaveState.BuildableSaveData saveData)
    {
        VoxelManager.instance.floorMap.Add(myRef.GetGridInfo().gridMin);
    }
}
