/*
 * A condition that holds only while the number of active quests equals amount exactly, so it can
 * become false again as quests start or finish.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

[System.Serializable]
public class OnNumberOfActiveQuests : ProgressionCondition
{
    public override string name => "On Number of Active Quests";

    /// <summary>
    /// With amount 2, one or three active quests both fail; Progress is 1 only on the exact match.
    /// </summary>
    [SerializeField] public int amount;

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.GetNumActiveQuests() == amount;
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.GetNumActiveQuests() == amount ? 1.0f : 0.0f;
    }
}
