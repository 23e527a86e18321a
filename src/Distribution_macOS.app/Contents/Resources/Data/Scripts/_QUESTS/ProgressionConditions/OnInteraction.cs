/*
 * Quest condition tied to a quest marker string. It passes once progress is above 0 and shows the
 * raw count on its bar.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnInteraction : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnInteraction";
        }
    }

    [QuestMarker]
    [SerializeField]
    public string _questMarker;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Compares strictly above zero, so a progress of 0 fails.
        return progress > 0;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
