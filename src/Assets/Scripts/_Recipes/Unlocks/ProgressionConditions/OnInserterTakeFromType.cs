/*
 * Quest condition with an optional source machine type and a resource. It passes once its
 * inherited progress counter reaches 1 and shows the raw count on its bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInserterTakeFromType : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInserterTakeFromType";
        }
    }

    [Tooltip("OPTIONAL: A specific target TYPE to take from.")]
    [SerializeField]
    public MachineTypeEnum takeFrom;

    [Tooltip("The specific resource given.")]
    [SerializeField]
    public ResourceInfo targetResource;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Only progress decides the result, so 0 fails and 1 or more passes.
        return progress >= 1;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
