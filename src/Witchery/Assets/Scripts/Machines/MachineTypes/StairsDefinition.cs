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
        
    }

    public override void OnDeconstruct(ref StairsInstance erasedInstance)
    {
        erasedInstance.RefreshSnapPointsForDiagonalNeighboringStairs();
    }
    
    public override void RotateBy(ref StairsInstance inst, int amount)
    {
        amount *= 3;
        base.RotateBy(ref inst, amount);
        foreach (var rot in inst.commonInfo.dynamicCornerPositions.allCoordRot)
        {
            rot.xRot = (int) Mathf.Repeat(rot.xRot + amount, 4);
        }
    }

    public override unsafe void OnBuild(MachineInstanceRef<StairsInstance> instRef,
        in SaveState.BuildableSaveData saveData)
    {
        instRef.Get().RefreshSnapPoints();
    }
    
    
}
