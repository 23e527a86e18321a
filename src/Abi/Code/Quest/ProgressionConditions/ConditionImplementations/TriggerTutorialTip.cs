/*
 * Spawns a tutorial tip prefab above a placed machine of the configured type. Evaluate walks the
 * local machine list and resolves each machine's full name to permanent data through gameRuleset.
 * On the first match it instantiates the tip at the machine's position plus _offsetPosition and
 * returns true; with no match it returns false, so the search repeats on later evaluations.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriggerTutorialTip : ProgressionCondition
{
    [SerializeField]
    public MachineTypeEnum _lastBuiltMachineType = MachineTypeEnum.Library;

    [SerializeField]
    public TutorialTip _tutorialTipPrefab;

    [SerializeField]
    public Vector3 _offsetPosition = new Vector3(0f,4f,0f);

    [SerializeField]
    public GameRuleset gameRuleset;

    public override string name => "Trigger Tutorial Tip";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {

        // Spawn the tutorial tip above the first machine of _lastBuiltMachineType. If done, the condition is completed.
        if (previouslyCompleted)
            return true;

        LinkedListNode<MachineInstance> curNode = TerminalManager.instance.LocalWorldModel.MachineList.First;

        MachinePermaData perma = null;
        while (curNode != null)
        {
            perma = gameRuleset.machines.GetDataByFullName(curNode.Value.fullname);
            // Machines whose full name resolves to no data are skipped.
            if (!perma)
            {
                curNode = curNode.Next;
                continue;
            }

            // This breaks after first success - only one of this machine can exists.
            if (_lastBuiltMachineType == perma.type)
            {
                Vector3 PlacementPosition = curNode.Value.data.position;

                TutorialTip newID = Object.Instantiate(_tutorialTipPrefab, PlacementPosition + _offsetPosition, Quaternion.identity);
                return true;
            }

            curNode = curNode.Next;
        }

        return false;
    }

    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
