/*
 * Quest condition keyed to a VoxelMaterial that passes once its inherited progress counter reaches
 * 1, showing the raw count on its bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnFailToMineWithDrill : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnFailToMineWithDrill";
        }
    }

    [SerializeField]
    public VoxelMaterial materialType;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A single increment of progress is enough to pass.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
