/*
 * Quest condition with an optional target machine type and a resource. It passes once progress
 * reaches 1 or once the condition is already completed. Its name returns OnInserterTraverseToType,
 * not the class name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterGiveToType : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterTraverseToType";
        }
    }

    [Tooltip("OPTIONAL: A specific target TYPE to give to.")]
    [SerializeField]
    public MachineTypeEnum givesTo;

    [Tooltip("The specific resource given.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A completed condition passes regardless of the current progress value.
        if (previouslyCompleted) return true;

        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
