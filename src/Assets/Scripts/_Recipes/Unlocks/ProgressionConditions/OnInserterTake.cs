/*
 * Quest condition with an optional source builder and a resource. It passes once its inherited
 * progress counter reaches 1 and shows the raw count on its bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterTake : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterTake";
        }
    }

    [Tooltip("OPTIONAL: A specific target to take from.")]
    [SerializeField]
    public BuilderInfo takeFrom;

    [Tooltip("The specific resource taken.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // There is no early return on previouslyCompleted, so a progress of 0 reads as not passed.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
