/*
 * Quest condition configured by machine type instead of a specific builder for giving and taking,
 * plus a resource. It passes once its inherited progress counter reaches 1 and shows the raw count
 * on its bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterGiveToOrTakeFromType : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterGiveOrTakeFromType";
        }
    }

    [Tooltip("OPTIONAL: A target TYPE to give to.")]
    [SerializeField]
    public MachineTypeEnum givesTo;

    [Tooltip("OPTIONAL: A target TYPE to take from.")]
    [SerializeField]
    public MachineTypeEnum takesFrom;

    [Tooltip("The specific resource taken or given.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // The result depends only on progress, so it reads false again if progress falls below 1.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
