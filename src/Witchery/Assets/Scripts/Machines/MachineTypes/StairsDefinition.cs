/*
 * Definition for stairs machines. It carries the snap points that other stairs can attach to,
 * recomputes an instance's snap flags when it is built, refreshes the diagonal neighbours when one
 * is removed, and sets or clears single snap flags for builders.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Rewired;
using Random = UnityEngine.Random;

public class StairsDefinition : MachineDefinition<StairsInstance, StairsDefinition>
{
    public List<SnapPointData> snapData;
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Stairs;
    }

    public override void InitInstance(ref StairsInstance newInstance)
    {
        base.InitInstance(ref newInstance);
    }

    public override void OnDeconstruct(ref StairsInstance erasedInstance)
    {
        erasedInstance.RefreshSnapPointsForDiagonalNeighboringStairs();
    }
    
    public override void RotateBy(ref StairsInstance inst, int amount)
    {
        // The amount is tripled before the base rotation. Mathf.Repeat then wraps the index into
        // [0,4), and the cast truncates it to 0..3.
        amount *= 3;
        base.RotateBy(ref inst, amount);
        ref var rot = ref inst.gridInfo;
        {
            rot.rotationIndex = (int) Mathf.Repeat(rot.rotationIndex, 4);
        }
    }

    public override unsafe void OnBuild(MachineInstanceRef<StairsInstance> instRef,
        in SaveState.BuildableSaveData saveData)
    {
        instRef.Get().RefreshSnapPoints();
    }

    /// <summary>
    /// One bit per snap index in a byte: index 2 sets or clears 1 &lt;&lt; 2 = 4. Indices of 8 or
    /// more shift past the byte and change nothing.
    /// </summary>
    public override void SetSnapPointState(in GenericMachineInstanceRef machineRef, int snapIndex, bool isSnapped)
    {
        ref var inst = ref GetInstance(machineRef.index);
        if (isSnapped)
            inst.snapPtState |= (byte)(1 << snapIndex);
        else
            inst.snapPtState &= (byte)~(1 << snapIndex);
    }
    
    
}
