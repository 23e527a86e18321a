/*
 * Evaluate passes tag to ProcessQuestMarker on every call and returns false, so it reports true
 * only once previouslyCompleted is set; Progress stays 0.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnUIButtonPressed : ProgressionCondition
{
    [QuestMarker]
    [SerializeField]
    public string tag;

    public override string name => "On UI Button Pressed";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        // Runs on each evaluation until the condition is completed.
        ProcessQuestMarker(tag);

        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
