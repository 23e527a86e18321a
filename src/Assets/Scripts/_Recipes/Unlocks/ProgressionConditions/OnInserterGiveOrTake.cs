/*
 * Quest condition configured with optional give and take builders and a resource. It passes once
 * its inherited progress counter reaches 1. It has no early return on previouslyCompleted, so its
 * result follows progress alone.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterGiveOrTake : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterGiveOrTake";
        }
    }

    [Tooltip("OPTIONAL: A specific target to give to.")]
    [SerializeField]
    public BuilderInfo givesTo;

    [Tooltip("OPTIONAL: A specific target to take from.")]
    [SerializeField]
    public BuilderInfo takesFrom;

    [Tooltip("The specific resource taken or given.")]
    [SerializeField]
    public ResourceInfo targetResource;


    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A progress of 0 fails, and any count of 1 or more passes.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
