/*
 * Quest condition that passes as soon as targetUnlock is either discovered or already unlocked in
 * the research tables, so an unlock that skipped discovery still counts.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnDiscoverResearch : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnDiscoverResearch";
        }
    }

    [SerializeField]
    public Unlock targetUnlock;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return UnlockedResearchPP.instance.discovered[targetUnlock] == true
            || UnlockedResearchPP.instance.unlocked[targetUnlock] == true;
    }

    public override bool showProgressBar => true;

    /// <summary>
    /// Mirrors Evaluate as a 0-or-1 bar value: 1.0 when either flag is set, otherwise 0.0.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return UnlockedResearchPP.instance.discovered[targetUnlock] == true
            || UnlockedResearchPP.instance.unlocked[targetUnlock] == true ? 1.0f : 0.0f;
    }
}
