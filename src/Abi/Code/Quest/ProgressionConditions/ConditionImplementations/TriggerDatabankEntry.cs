using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On its first evaluation it logs databankEntry and completes at once; Progress stays 0.
/// </summary>
[System.Serializable]
public class TriggerDatabankEntry : ProgressionCondition
{
    [SerializeField]
    public DatabankEntryData databankEntry = null;


    public override string name => "Trigger Databank Entry";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {

        // Return true if the condition has already been completed to prevent the databank entry from being logged multiple times
        if (previouslyCompleted)
            return true;

        // Logs the entry directly instead of unlocking it, so its unlocked state is ignored.
        TerminalManager.instance.LogDatabankData(databankEntry);

        return true;

    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
