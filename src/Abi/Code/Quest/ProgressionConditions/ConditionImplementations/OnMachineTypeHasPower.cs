using System.Collections.Generic;
using UnityEngine;

public class OnMachineTypeHasPower : ProgressionCondition {

    [SerializeField]
    public MachineTypeEnum machineType;

    public override string name => "On Machine Type Has Power";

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
        LinkedListNode<MachineInstance> curNode = TerminalManager.IL.LocalWorldModel.MachineList.First;

        while (curNode != null)
        {
            if (!(curNode.Value is PowerGeneratorInstance)) {
                curNode = curNode.Next;
                continue;
            }

            PowerGeneratorInstance pginstance = (PowerGeneratorInstance)curNode.Value;

            if (pginstance.machineType == machineType && pginstance.powerIsOn)
                return 1;

            curNode = curNode.Next;
        }

        return 0;
    }
}
