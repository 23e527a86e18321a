/*
 * A condition that can never pass: Evaluate returns false and Progress returns 0 whatever the game
 * state, so a NotCondition pointing at it is always true.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

[System.Serializable]
public class OnAlternateDialogueTriggered : ProgressionCondition
{
    public override string name => "On Alternate Dialogue Triggered";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return false;
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}
