/*
 * Quest condition that counts placements of one specific machine. Init subscribes to the server's
 * machine-placed event and adds 1 for each SUCCESS_HOST result whose machineId matches
 * machine.uniqueId. Evaluate passes once that count reaches amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnNumberOfPlayerBuiltTargetMachinesExist : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnNumberOfPlayerBuiltTargetMachinesExist";
        }
    }
    [SerializeField] public BuilderInfo machine;
    [SerializeField] public int amount;

    public override void Init()
    {
        NetworkGameServer.s_OnSynchronizedMachinePlaced.AddListener((result, serverSynchronizedMachinePlaceData) =>
        {
            if (result != SynchronizedMachinePlaceResult.SUCCESS_HOST) return;

            // Placements of other machines, and non-host results, leave progress untouched.
            if (serverSynchronizedMachinePlaceData.machineId != machine.uniqueId) return;

            progress += 1;
        });
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Once completed, the result no longer depends on progress.
        if (previouslyCompleted) return true;

        bool pass = progress >= amount;

        return pass;
    }

    public override bool showProgressBar => true;

    public override int progressMax => amount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
