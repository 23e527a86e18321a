/*
 * Tracks the skyhook distance recorded by the player quest system against distanceAmount. Unlike
 * the positive-progress checks, Evaluate completes only once the distance reaches the threshold.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnSkyhookDistanceTraveled : ProgressionCondition
{
    [Tooltip("The distance travelled on skyhook.")]
    [SerializeField]
    public float distanceAmount;

    public override string name => "On Skyhook - distance travelled";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        if (Progress(otherConditions) >= distanceAmount)
        {
            OnPostConditionEvaluate(true);
            return true;
        }

        return false;
    }

    public override bool showProgressBar => true;
    /// <summary>
    /// Truncates the value for the bar; for example, 12.7 gives a maximum of 12, while completion
    /// still compares against 12.7.
    /// </summary>
    public override int progressMax => (int)distanceAmount;
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return PlayerQuestSystem.instance.skyhookDistanceTravelled;
    }
}
