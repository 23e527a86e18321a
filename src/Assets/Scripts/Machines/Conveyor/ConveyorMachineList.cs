/*
 * Specializes the generic machine list for conveyors and declares list-wide conveyor state. This
 * includes the item spacing constant read by ConveyorInstance's movement, entry and inserter
 * checks, arrays of belt and hub indexes with their counts, per-slot lists of item visual data,
 * and a small struct pairing a connection index with an item index and a score.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GPUInstancer;
using Unity.Mathematics;
using UnityEngine;
using Mirror;
using UnityEngine.Profiling;
using Debug = UnityEngine.Debug;

public class ConveyorMachineList : MachineInstanceList<ConveyorInstance, ConveyorDefinition>
{
    /// <summary>
    /// Minimum gap along a belt between consecutive items. It caps how close an item may follow the
    /// one ahead, gates new items entering at position 0, and limits inserter drops. On a blocked
    /// belt of length 1 only three items fit, at 1.0, 0.58 and 0.16, because a fourth needs the
    /// rearmost item at 0.42 or more.
    /// </summary>
    public const float MIN_RESOURCE_SEPARATION = 0.42f;
    public bool needRefreshBeltOrder;
    public int numActiveBelts;
    public int[] beltProcessOrder;

    public int firstHubIndex;
    public int numActiveHubs;
    public int[] hubsToProcess;

    /// <summary>
    /// Each element is a list of the per-item visual data type that ConveyorInstance.RecordPosition
    /// produces.
    /// </summary>
    public List<ResVisualData>[] resVisuals;
    public List<int> _tempCollUpdateFlags;
    public readonly HashSet<int> visitedBelts;
    public HubInputCandidate[] hubInputCandidates;

    public static readonly Matrix4x4 ZERO_MATRIX;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void CopyTo(MachineInstanceList<ConveyorInstance, ConveyorDefinition> newList, bool keepVisualsData)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Init(ConveyorDefinition machineDef)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override MachineInstanceRef<ConveyorInstance> Add(ref ConveyorInstance newObj, uint newID)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Destroy(int index, uint instance)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override ITypedStreamedMachineInstance<ConveyorInstance, ConveyorDefinition> GenerateData(int instIndex)
    {
        throw null;
    }


    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void UpdateAll(bool shouldElapseTime, bool isRefresh)
    {
        throw null;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshVisualPositions()
    {
        throw null;
    }
    
    public override void UpdateMachineColliderChanges()
    {
        throw null;
    }


    public override GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode()
    {
        throw null;
    }

    public override void SetGpuiUpdateFunction()
    {
        throw null;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void UpdateAllVisuals(float dt)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref ConveyorInstance FastGetConveyorInstance(in GenericMachineInstanceRef machineRef)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ref ConveyorInstance FastGetConveyorInstance(in MachineInstanceRef<ConveyorInstance> machineRef)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void TickHubInput(ref ConveyorInstance belt, float dt)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float ChooseNextOutput(ref ConveyorInstance belt, out ConveyorConnection curOutputRef,
        out int newConnIndex, float maxRange, int numOutputs)
    {
        throw null;
    }




    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void TickMovementOnBelt(ref ConveyorInstance belt, float dt)
    {
        throw null;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ReorderBelts()
    {
        throw null;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void ReorderBeltsHelper(MachineInstanceRef<ConveyorInstance> beltRef)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetMaxPos(bool hasNext, float beltLength, GenericMachineInstanceRef nextBeltRef)
    {
        throw null;
    }

    public void UpdateBeltVisuals(ref ConveyorInstance curInst, ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> visData,
        GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
    {
        throw null;
    }

    [Serializable]
    public struct HubInputCandidate
    {
        public int connIndex;
        public int resIndex;
        public float score;
    }
}
