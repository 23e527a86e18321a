/*
 * Quest condition for one research unlock: it passes when the unlocked table marks targetUnlock,
 * and its bar shows research progress capped at 100.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnCompleteResearch : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnCompleteResearch";
        }
    }

    [SerializeField]
    public Unlock targetUnlock;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return UnlockedResearchPP.instance.unlocked[targetUnlock] == true;
    }

    public override bool showProgressBar => true;

    public override int progressMax => 100;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Once completed, the bar reports 110, which is above progressMax, instead of the live
        // research value.
        if (previouslyCompleted == true)
            return progressMax + 10;

        // Caps only the top end, e.g. a research value of 130 shows as 100.
        return Mathf.Min(UnlockManager.GetResearchProgressOnUnlock(targetUnlock), progressMax);
    }
}
