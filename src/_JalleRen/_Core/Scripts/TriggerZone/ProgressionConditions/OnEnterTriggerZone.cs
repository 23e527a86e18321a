/*
 * Progression condition tied to a trigger-zone tag. It passes when TutorialManager reports that
 * zone entered, always shows a progress bar and takes its progress from the entered-zone time.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OnEnterTriggerZone : ProgressionCondition
{

	[TriggerZoneTag, SerializeField] public string tag;

	public override string name { get { return "Enter\n" + tag; } }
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
