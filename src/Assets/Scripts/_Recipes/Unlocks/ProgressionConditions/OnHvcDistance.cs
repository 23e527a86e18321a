/*
 * Quest condition on high-voltage cable length at the condition's location. Evaluate scans the
 * machine manager's cable list and sums the endpoint-to-endpoint distance of each valid cable with
 * either end at location. It passes once the floored sum reaches distanceAmount. A cable already
 * flagged and touching location passes at once. A target of zero or less passes without scanning,
 * and a missing manager or list fails.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Runtime.CompilerServices;

[System.Serializable]
public class OnHvcDistance : ProgressionCondition
{
    public override string name
    {
        get
        {
            return "OnHvcDistance";
        }
    }

    [Tooltip("The distance of cable")]
    [SerializeField]
    public float distanceAmount = 0f;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        if (previouslyCompleted) return true;
        if (distanceAmount <= 0f) return true;

        bool pass = false;
        // The total is rebuilt from zero on every call and is not stored in progress.
        float totalDistance = 0;
        MachineInstanceList<HighVoltageCableInstance, HighVoltageCableDefinition> s_activeHighVoltageCables = MachineManager.instance?.GetMachineList<HighVoltageCableInstance, HighVoltageCableDefinition>(MachineTypeEnum.HighVoltageCable);

        if (s_activeHighVoltageCables != null)
        {
            // curCount bounds the scan, and slots that fail IsValidIndex are skipped.
            for (int i = 0; i < s_activeHighVoltageCables.curCount; i++)
            {
                if (!s_activeHighVoltageCables.IsValidIndex(i)) continue;
                HighVoltageCableInstance activeInstance = s_activeHighVoltageCables.myInstances[i];
                bool connectedHere = activeInstance.startConn.portCoord == location || activeInstance.endConn.portCoord == location;
                if (activeInstance.previouslyCompletedCondition && connectedHere)
                {
                    pass = true;
                    break;
                }
                //checks that the required machine has a connected cable
                if (activeInstance.startConn.portCoord != location && !connectedHere)
                {
                    continue;
                }
                if (!connectedHere)
                {
                    continue;
                }
                else
                {
                    // This is the straight-line distance between the two connection points, not
                    // any routed path length.
                    float activeInstanceDistance = Vector3.Distance(activeInstance.startConn.GetWorldPos(), activeInstance.endConn.GetWorldPos());
                    totalDistance += activeInstanceDistance;
                    // Flooring before the compare means 9.9 units fails a target of 10, while 10.2
                    // passes.
                    float check = Mathf.Floor(totalDistance);
                    pass = check >= distanceAmount;
                    if (pass == true)
                    {
                        break;
                    }
                    activeInstance.previouslyCompletedCondition = pass;
                    s_activeHighVoltageCables.myInstances[i] = activeInstance;
                }
            }

            return pass;
        }

        return false;
    }

    public override bool showProgressBar => true;

    public override int progressMax => (int)distanceAmount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // The bar floors the inherited progress value, e.g. 7.8 shows as 7; progressMax truncates
        // distanceAmount the same way.
        return Mathf.Floor(progress);
    }
}
