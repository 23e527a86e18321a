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
        float totalDistance = 0;

        if (s_activeHighVoltageCables != null)
        {
            for (int i = 0; i < s_activeHighVoltageCables.Count; i++)
            {
                HighVoltageCableInstance activeInstance = s_activeHighVoltageCables[i];
                if (activeInstance.previouslyCompletedCondition && activeInstance.instanceRef.machine.id == _questID)
                {
                    pass = true;
                    break;
                }
                //checks that the required machine has a connected cable
                if (activeInstance.instanceRef.machine.transform.position != transform.parent.position && activeInstance.instanceRef.machine.id != _questID)
                {
                    continue;
                }
                if (activeInstance.instanceRef.machine.id != _questID)
                {
                    continue;
                }
                else
                {
                    float activeInstanceDistance = activeInstance.hvCable.FlattenedPath().Sum(x => x.distance);
                    totalDistance += activeInstanceDistance;
                    float check = Mathf.Floor(totalDistance);
                    pass = check >= distanceAmount;
                    if (pass == true)
                    {
                        break;
                    }
                    activeInstance.previouslyCompletedCondition = true;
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
        return Mathf.Floor(progress);
    }
}
