using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class TutorialTip : MonoBehaviour
{
	// Play for tutorials
	[Header("Triggers")]
	[SerializeField] public bool useTriggerZone;
	[ShowIf("useTriggerZone"), SerializeField] public PlayerTriggerZone triggerZone;

	[Space(10), SerializeField] public bool useQuestActive;
	[ShowIf("useQuestActive"), SerializeField] public QuestData quest;

	[Space(10), SerializeField] public bool useBlockingQuest;
	[ShowIf("useBlockingQuest"), SerializeField] public QuestData blockingQuest;

	[Space(10), SerializeField] public bool destroyOnQuestCompletion;
	[ShowIf("destroyOnQuestCompletion"), SerializeField] public QuestData destroyQuest;

	// UI animation
	[Header("Animation")]
	[SerializeField] public List<CanvasGroup> groups; // Canvasgroup filled value
	[SerializeField] public Vector3 fadeAnimOffset; // Elements should be offset by this number in percent
	[SerializeField] public float fadeAnimDuration;
	[SerializeField] public float fadeAnimStaggerTime; // Element should be staggered by this much			

	public bool isVisible;
	public float startTime;

	// Transform version tween
	public List<Vector3> originalPositions;
	public List<Vector3> offsetPositions;
	
	// Canvasgroup version tween
	public List<float> currentProgresses;
	public List<float> startProgresses;

	// Checking different trigger states to see if this should be visible or hidden
	public bool shouldSetVisible { get { return ((useTriggerZone == false || triggerZone.playerInZone == true) && (useQuestActive == false || PlayerQuestSystem.instance.IsQuestActive(quest) == true) && (useBlockingQuest == false || PlayerQuestSystem.instance.IsQuestActive(blockingQuest) == false) 	&& (destroyOnQuestCompletion == false || !PlayerQuestSystem.instance.IsQuestCompleted(destroyQuest))); } }

	/// <summary>
	/// Child CanvasGroups are appended to any assigned in the inspector. Positions are recorded
	/// only for those children, while the progress lists match the full groups count.
	/// </summary>
	public void Start()
	{
		originalPositions = new List<Vector3>();
		offsetPositions = new List<Vector3>();
		currentProgresses = new List<float>();
		startProgresses = new List<float>();

		foreach (CanvasGroup cg in GetComponentsInChildren<CanvasGroup>())
		{
			groups.Add(cg);

			RectTransform rect = cg.GetComponent<RectTransform>();
			originalPositions.Add(rect.anchoredPosition);
			// Offset is a fraction of the rect's size. For example, x 0.1 on a 200-wide rect
			// shifts it 20 units.
			offsetPositions.Add(rect.anchoredPosition + new Vector2(rect.rect.width * fadeAnimOffset.x, rect.rect.height * fadeAnimOffset.y));
		}

		for (int i = 0; i < groups.Count; ++i)
		{
			startProgresses.Add(0f);
			currentProgresses.Add(0f);
		}

		startTime = Time.unscaledTime;
	}

	public void LateUpdate()
	{
		// State machine for visibility
		bool visible = shouldSetVisible; // Resolves visibility status
		// The tween restarts only when visibility changes, so it isn't reset every frame.
		if(visible != isVisible) { SetAnimState(visible); } // If new status is different, set visibility by animating it

		// Handles Animation and style of elemnts
		UpdateUI();
	}

	/// <summary>
	/// Snapshots current progress as the new start, so reversing mid-fade continues from the
	/// present alpha instead of jumping.
	/// </summary>
	public void SetAnimState(bool visible)
	{
		isVisible = visible;
		startTime = Time.unscaledTime;

		startProgresses.Clear();
		foreach(float progress in currentProgresses)
		{
			startProgresses.Add(progress);
		}
	}

	// Animates in elements depending their index, staggered by delay over several time
	public void UpdateUI()
	{
		for(int i = 0; i < groups.Count; ++i)
		{
			foreach(CanvasGroup cg in groups)
			{
				// Unscaled time keeps tips animating while paused. With stagger 0.1 and duration
				// 0.5, index 2 starts 0.2 s after startTime and finishes at 0.7 s.
				float timeScalar = Mathf.Clamp01((Time.unscaledTime - (startTime + i * fadeAnimStaggerTime)) / fadeAnimDuration);
				if (isVisible == true)
				{
					currentProgresses[i] = Mathf.Lerp(startProgresses[i], 1f, timeScalar);
				}
				else
				{
					currentProgresses[i] = Mathf.Lerp(startProgresses[i], 0f, timeScalar);
				}
			}

			SetGroupValue(currentProgresses[i], i);
		}
	}

	public void SetGroupValue(float progress, int index)
	{
		// Canvas group version
		groups[index].alpha = progress;
	}

	/// <summary>
	/// Leaves the progress lists untouched, so the next UpdateUI overwrites these alphas.
	/// </summary>
	public void SetGroupValues(float progress)
	{
		for(int i = 0; i < groups.Count; ++i)
		{
			SetGroupValue(progress, i);
		}
	}
}
