/*
 * A jump tutorial condition that passes once PlayerMovement.totalJumps exceeds 2, so the third
 * counted jump is the first that can pass. It then writes -1, so it stays false until the count
 * passes 2 again.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

[System.Serializable]
public class OnJump : ProgressionCondition
{
    public override string name => "On Jump";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A count of exactly 2 fails, and the upper bound excludes int.MaxValue itself.
        if (PlayerMovement.totalJumps > 2.0f && PlayerMovement.totalJumps < int.MaxValue)
        {
            // Assign -1 here to remove lower bound and boost performance in these tutorial conditions
            PlayerMovement.totalJumps = -1;
            return (true);
        }

        return (false);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}
