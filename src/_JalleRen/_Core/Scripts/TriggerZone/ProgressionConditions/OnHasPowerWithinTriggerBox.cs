/*
 * Progression condition that passes when TutorialManager reports power within the tagged trigger
 * zone. It always shows a progress bar and takes its progress from TutorialManager's time value
 * for that zone.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnHasPowerWithinTriggerBox : ProgressionCondition
{
	[TriggerZoneTag, SerializeField] public string triggerZoneTag;

	public override string name { get { return "Has Power within\n" + triggerZoneTag; } }
	public override bool Evaluate(List<ProgressionCondition> otherConditions)
	{
		return TutorialManager.instance.CheckHasPowerWithinTriggerZone(triggerZoneTag);
	}

	public override bool showProgressBar { get { return true; } }
	public override float Progress(List<ProgressionCondition> otherConditions)
	{
		return TutorialManager.instance.TimeHasPowerWithinTriggerZone(triggerZoneTag);
	}
}
