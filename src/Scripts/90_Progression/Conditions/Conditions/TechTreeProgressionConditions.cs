/*
 * A condition that passes once the tech tree's current tier is at or past the chosen tier.
 * Progress is the same test in 0-or-1 form.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Progression conditions relating to the tech tree.
// ---------------------------------------------------------------------------------------------------------------------
[System.Serializable]
public class OnReachingTier : ProgressionCondition
{
    public override string name => "On Reaching Tier";

    [SerializeField] public TechTreeState.ResearchTier tier;

    // ---------------------------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Compares the enums' underlying values, so any tier whose value is at or below curTier
        // counts as reached.
        return tier <= TechTreeState.instance.curTier;
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return tier <= TechTreeState.instance.curTier ? 1.0f : 0.0f;
    }
}
