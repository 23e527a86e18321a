/*
 * Progression condition labelled Stay that makes the same TutorialManager enter check and
 * entered-time progress query as OnEnterTriggerZone, so only its displayed name differs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnStayTriggerZone : ProgressionCondition
{
	[TriggerZoneTag, SerializeField] public string tag;

	public override string name { get { return "Stay\n" + tag; } }
	public override bool Evaluate(List<ProgressionCondition> otherConditions)
	{
		return TutorialManager.instance.CheckEnterTriggerZone(tag);
	}

	public override bool showProgressBar { get { return true; } }
	public override float Progress(List<ProgressionCondition> otherConditions)
	{
		return TutorialManager.instance.TimeEnteredTriggerZone(tag);
	}
}
