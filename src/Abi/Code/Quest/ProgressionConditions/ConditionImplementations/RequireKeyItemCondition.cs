/*
 * Completes once the game state's current key items contain keyItem's uniqueId. Progress maps
 * membership to 1 or 0, and Evaluate turns 1 into completion through
 * OnPostConditionEvaluate(true), returning true early after that.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RequireKeyItemCondition : ProgressionCondition
{

    [SerializeField]
    public KeyItemData keyItem;

    public override string name => "Require Key Item";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        if (Progress(otherConditions) > 0)
        {
            OnPostConditionEvaluate(true);
            return true;
        }

        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // keyItem must be assigned, because its uniqueId is read on every check.
        if (GameState.instance.curKeyItems.Contains(keyItem.uniqueId))
            return 1;

        return 0;
    }
}
