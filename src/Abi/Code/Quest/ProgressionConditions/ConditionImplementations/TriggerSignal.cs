/*
 * Evaluate logs signalEntry through the terminal manager on its first call and returns true
 * whether or not the map's signal data exists. A missing signalData only produces an error log
 * before the logging goes ahead.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriggerSignal : ProgressionCondition
{
    [SerializeField]
    public NarrativeEntryData signalEntry;

    public override string name => "Trigger Signal";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
            return true;

        if (MapDataCore.instance.signalData == null)
            Debug.LogError("DATA DOES NOT EXIST (???) Signal is unlocked already. Self-healing.");
        TerminalManager.instance.LogSignalData(signalEntry);

        return true;

    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
