/*
 * Quest condition keyed to a VoxelMaterial that passes once its inherited progress counter reaches
 * 1, so a single increment completes it, and the bar shows the raw count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnFailToMineWithPickaxe : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnFailToMineWithPickaxe";
        }
    }

    [SerializeField]
    public VoxelMaterial materialType;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
