/*
 * Quest condition tied to one resource that passes once its inherited progress counter reaches 1,
 * showing the raw count on its progress bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnEquipItem : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnEquipItem";
        }
    }

    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Only progress decides the result; there is no previouslyCompleted check.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
