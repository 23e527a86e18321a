/*
 * Tutorial conditions that pass once a static PlayerMovement counter for looking, walking or
 * sprinting rises past a threshold. On success each Evaluate sets its counter to -1, so it returns
 * true once and then stays false until the counter climbs past the threshold again. Only the look
 * condition reports a progress fraction.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Trigger conditions relating to movement tutorials.
// ---------------------------------------------------------------------------------------------------------------------

[System.Serializable]
public class OnLookAround : ProgressionCondition
{
    public override string name => "On Look";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // The bounds are strict: exactly 200 fails, and so do float.MaxValue, positive infinity,
        // NaN and the -1 left by an earlier success.
        if (PlayerMovement.lookTotal > 200.0f && PlayerMovement.lookTotal < float.MaxValue)
        {
            // Assign -1.0f here to remove lower bound and boost performance in these tutorial conditions
            PlayerMovement.lookTotal = -1.0f;
            return true;
        }

        return(false);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // InverseLerp clamps to 0..1: a lookTotal of 100 gives 0.5, 300 gives 1, and the -1
        // written after success gives 0, even though the bar is hidden.
        return Mathf.InverseLerp(0.0f, 200.0f, PlayerMovement.lookTotal);
    }
}

[System.Serializable]
public class OnWalk : ProgressionCondition
{
    public override string name => "On Walk";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Same consume-on-success rule with a threshold of 20; a walkTotal of exactly 20 does not
        // pass.
        if(PlayerMovement.walkTotal > 20.0f && PlayerMovement.walkTotal < float.MaxValue)
        {
            //Assign -1.0f here to remove lower bound and boost performance in these tutorial conditions
            PlayerMovement.walkTotal = -1.0f;
            return(true);
        }

        return(false);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}

[System.Serializable]
public class OnSprint : ProgressionCondition
{
    public override string name => "On Sprint";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Threshold of 10 on sprintTotal, with the same reset to -1 after the first pass.
        if (PlayerMovement.sprintTotal > 10.0f && PlayerMovement.sprintTotal < float.MaxValue)
        {
            // Assign -1.0f here to remove lower bound and boost performance in these tutorial conditions
            PlayerMovement.sprintTotal = -1.0f;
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
