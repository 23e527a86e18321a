/*
 * Quest condition that counts machines of the configured type in the shared s_activeMachines table
 * and passes once that count reaches amount. Evaluate walks the list for type and adds one to
 * progress for each machine not yet flagged. It flags that machine and stores it back so later
 * calls do not count it again, unless that same increment already reaches amount. Progress reports
 * the raw count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnMachineResourceDesposit : ProgressionCondition
{
    [SerializeField]
    public MachineTypeEnum type;

    [SerializeField]
    public ResourceInfo info;
    
    [SerializeField]
    public int amount;

    public override string name
    {
        get
        {
            return "OnDepositResourcesIntoPlayerBuiltMachine";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted)
        {
            return true;
        }
        bool pass = false;
        
        //high priority, search through all machines that meet the requirments
        //check if the requirements on these machines have been met (found previously by this script)
        //complete if maximum is reached

        if (s_activeMachines.ContainsKey(type))
        {
            for (int i = 0; i < s_activeMachines[type].Count; i++)
            {
                GenericMachineInstanceRef refData = s_activeMachines[type][i];
                // Machines flagged on an earlier call add nothing; they only re-test the running
                // total against amount.
                if (refData.previouslyCompletedCondition)
                {
                    pass = progress >= amount;
                    if (pass)
                    {
                        break;
                    }
                    continue;
                }
                else
                {
                    // Example: amount 3 and progress 2 from earlier calls; a new unflagged machine
                    // raises progress to 3 and breaks out before that machine is flagged.
                    progress++;
                    pass = progress >= amount;
                    if (pass)
                    {
                        break;
                    }
                    refData.previouslyCompletedCondition = true;
                    // Storing the entry back at index i keeps the flag visible to later Evaluate
                    // calls, which read from the list.
                    s_activeMachines[type][i] = refData;
                }
            }
        }

        return pass;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return progress;
    }
}
