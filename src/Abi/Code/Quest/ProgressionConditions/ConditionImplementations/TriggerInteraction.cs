/*
 * Evaluate hands _questMarker to ProcessQuestMarker on each call and returns false, so the
 * condition reports true only after previouslyCompleted is set; Progress is always 0.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriggerInteraction : ProgressionCondition
{
    [QuestMarker]
    [SerializeField]
    public string _questMarker;

    public override string name => "Trigger Interaction";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        ProcessQuestMarker(_questMarker);

        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
