using System.Collections.Generic;
using UnityEngine;

using NaughtyAttributes;

// ---------------------------------------------------------------------------------------------------------------------
// Content     : one condition is one goal. Combine conditions with compound conditions to make more advanced conditions.
// ---------------------------------------------------------------------------------------------------------------------

[System.Serializable]
public abstract partial class ProgressionCondition
{
    public bool dormant;
    public bool previouslyCompleted;
    public float progress;
    /// <summary>
    /// Every component defaults to int.MaxValue.
    /// </summary>
    public Vector3Int location = Vector3Int.one * int.MaxValue;

    [HideInInspector] public string _name;
    [HideInInspector] public bool _showProgressBar;

    // ---------------------------------------------------------------------------------------------------
    public bool EvaluateWithProfiling(List<ProgressionCondition> otherConditions)
    {
        // The sample is named after the concrete condition type, so each subclass shows up
        // separately in the profiler.
        UnityEngine.Profiling.Profiler.BeginSample(this.GetType().Name);
        bool returnValue = Evaluate(otherConditions);
	UnityEngine.Profiling.Profiler.EndSample();
        
        return returnValue;
    }

    public abstract bool Evaluate(List<ProgressionCondition> otherConditions);

    // Progress is a measure of how far a condition is from completing. For a quest it can be a binary 0 or 1 indicating whether it is completed or not.
    // For other conditions, it can from 0% to 100%, representing a progress bar.
    public abstract float Progress(List<ProgressionCondition> otherConditions);

    public abstract string name { get; }
    public virtual int progressMax => 1;
    public abstract bool showProgressBar { get; }

    public int ProgressAmount(List<ProgressionCondition> otherConditions)
    {
        // Truncates toward zero: a Progress of 0.99 with progressMax 1 gives 0, so only a full 1.0
        // counts as one.
        return (int)(Progress(otherConditions) * progressMax);
    }

    // ---------------------------------------------------------------------------------------------------
    public virtual void Init() { }

    // ---------------------------------------------------------------------------------------------------
    public void WakeUp() 
    {
        // Only clears dormant; previouslyCompleted and progress keep their values.
        dormant = false; 
    }

    // ---------------------------------------------------------------------------------------------------
    public void OnPostConditionEvaluate(bool result)
    {
        // Sticky: only ever set to true here, so a later false result does not clear it.
        if (result)
            previouslyCompleted = true;
    }

    // ---------------------------------------------------------------------------------------------------
    public void ProgressFraction(List<ProgressionCondition> otherConditions, out int amount, out int target)
    {
        target = progressMax;
        amount = ProgressAmount(otherConditions);
    }
}
