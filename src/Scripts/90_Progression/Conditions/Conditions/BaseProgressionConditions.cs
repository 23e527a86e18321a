/*
 * Generic building blocks for progression logic: constant true and false conditions, plus And, Or
 * and Not combinators. The combinators hold no condition objects. They store indices into the
 * otherConditions list passed to Evaluate and recurse into those entries' Evaluate, so each index
 * must be a valid position in that list. All five report a Progress of 0 and hide the progress
 * bar.
 */
using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : Most basic conditions that don't rely on project specific classes. This means that it can be reused 
//               between projects.
// ---------------------------------------------------------------------------------------------------------------------

[System.Serializable]
public class AlwaysTrue : ProgressionCondition
{
    public override string name => "Always true";

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        return true;
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Reports 0 even though Evaluate always passes, so ProgressAmount for this condition is 0.
        return 0.0f;
    }
}

[System.Serializable]
public class AlwaysFalse : ProgressionCondition
{
    public override string name => "Always false";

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

[System.Serializable]
public class AndCondition : ProgressionCondition
{
    public override string name => "And";

    /// <summary>
    /// An index into the otherConditions list handed to Evaluate, not a reference to a condition.
    /// </summary>
    [SerializeField] public int conditionA;
    [SerializeField] public int conditionB;

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Calls Evaluate rather than EvaluateWithProfiling, and && skips conditionB when
        // conditionA fails. This matters for operands with side effects, such as the movement
        // conditions that reset their counters when they pass: with conditionA 0 and conditionB 3,
        // entry 3 only runs if entry 0 passes. An index outside the list throws
        // ArgumentOutOfRangeException.
        return otherConditions[conditionA].Evaluate(otherConditions) && otherConditions[conditionB].Evaluate(otherConditions);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}

[System.Serializable]
public class OrCondition : ProgressionCondition
{
    public override string name => "Or";

    [SerializeField] public int conditionA;
    [SerializeField] public int conditionB;

    // ---------------------------------------------------------------------------------------------------
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // || skips conditionB once conditionA passes, so an operand with side effects in B only
        // runs when A fails.
        return otherConditions[conditionA].Evaluate(otherConditions) || otherConditions[conditionB].Evaluate(otherConditions);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}

[System.Serializable]
public class NotCondition : ProgressionCondition
{
    public override string name => "Not";

    [SerializeField] public int condition;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Only the result is inverted; the referenced condition's side effects still run. For
        // example, a movement condition still resets its counter even though Not turns its true
        // into false.
        return !otherConditions[condition].Evaluate(otherConditions);
    }

    public override bool showProgressBar => false;

    // ---------------------------------------------------------------------------------------------------
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0.0f;
    }
}
