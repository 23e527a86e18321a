/*
 * Defines one quest as an editor-created asset: display data, rewards, key items, dialogue,
 * cutscenes, databank entries and music, plus serialized lists of start and end progression
 * conditions. The public condition lists return filtered copies that leave out
 * MultipleOutcomeCondition entries, and Init, evaluation, menu checks and progress-bar checks all
 * use these copies. The main conditions instead take the first entry of the raw lists, and
 * progress reporting goes through the main end condition.
 */
using FMODUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Quest Data", menuName = "Quest System/Quest Data")]
public class QuestData : UniqueIdScriptableObject
{
    [Header("Data")]
    public string title;
    [NonSerialized] public QuestProgress Progressable = new QuestProgress();
    public string category;
    public Sprite sprite;
    /// <summary>
    /// Marked NonSerialized, so text typed in the inspector is not saved with the asset;
    /// GetDisplayText returns whatever is assigned at runtime.
    /// </summary>
    [TextArea, NonSerialized]
    public string displayText;
    public string displayTextHash;
    public List<Reward> reward { get { return _reward; } }
    [SerializeField] public List<Reward> _reward;
    /// <summary>
    /// True for any id other than the empty string, including a null id.
    /// </summary>
    public bool isAchievement { get { return achievementId != ""; } }
    public string achievementId;
    public int partialAchievementInterval;
    public KeyItemData grantKeyItemOnStart;
    public KeyItemData consumeKeyItemOnEnd;
    public QuestTag questTag;

    [Header("Conditions")]
    [SerializeReference, SerializeField] public List<ProgressionCondition> _startConditions;
    /// <summary>
    /// Builds a new list on every read: a copy of _startConditions with the
    /// MultipleOutcomeCondition entries dropped, so changes to the result never touch the asset.
    /// </summary>
    public List<ProgressionCondition> startConditions
    {
        get
        {
            List<ProgressionCondition> result = new List<ProgressionCondition>(_startConditions);
            List<ProgressionCondition> toRemove = new List<ProgressionCondition>();

            foreach (ProgressionCondition condition in _startConditions)
            {
                if (condition is MultipleOutcomeCondition)
                {
                    toRemove.Add(condition);
                }
            }

            foreach (ProgressionCondition condition in toRemove)
            {
                result.Remove(condition);
            }

            return result;
        }
    }
    /// <summary>
    /// Reads the raw list, so it can return a MultipleOutcomeCondition that startConditions leaves
    /// out; returns null when the list is empty.
    /// </summary>
    public ProgressionCondition mainStartCondition
    {
        get
        {
            foreach (ProgressionCondition condition in _startConditions)
            {
                return condition;
            }
            return null;
        }
    }

    public bool CaresAboutMenu(QuestStatusAction.QuestMenus menu)
    {
        if (startConditions != null)
        {
            foreach (ProgressionCondition condition in startConditions)
            {
                if (condition.CaresAboutMenu(menu))
                {
                    return true;
                }
            }
        }

        return false;
    }

    [SerializeReference, SerializeField]
    public List<ProgressionCondition> _endConditions;
    public List<ProgressionCondition> endConditions {
		get
		{
			List<ProgressionCondition> result = new List<ProgressionCondition>(_endConditions);
			List<ProgressionCondition> toRemove = new List<ProgressionCondition>();

			foreach (ProgressionCondition condition in _endConditions)
			{
				if (condition is MultipleOutcomeCondition)
				{
					toRemove.Add(condition);
				}
			}

			foreach (ProgressionCondition condition in toRemove)
			{
				result.Remove(condition);
			}

			return result;
		} 
	}
    public ProgressionCondition mainEndCondition
    {
        get
        {
            foreach (ProgressionCondition condition in _endConditions)
			{
                return condition;
			}
            return null;
        }
    }

    [Space(10)]
    [Header("Dialogue")]
    public NarrativeEntryData startDialogue;
    public NarrativeEntryData endDialogue;

    [Header("Cutscene")]
    public Cutscene startCutscene;
    public Cutscene endCutscene;
    public ScriptObjSystem rootQuest;

    [Header("Databank")]
    public DatabankEntryData startDatabankEntry;
    public DatabankEntryData endDatabankEntry;

    [Header("Music")]
    public EventReference startMusic;
    public EventReference endMusic;

    /// <summary>
    /// Sets each filtered condition's back-reference to this quest before calling its Init;
    /// MultipleOutcomeCondition entries are not touched here.
    /// </summary>
    public void Init()
	{
        foreach (ProgressionCondition condition in startConditions)
        {
            condition.quest = this;
            condition.Init();
        }

        foreach (ProgressionCondition condition in endConditions)
        {
            condition.quest = this;
            condition.Init();
        }
    }

    /// <summary>
    /// ANDs the filtered start conditions and passes each one the full filtered list. After the
    /// first false, &amp;&amp; skips Evaluate on the rest, and an empty list yields true.
    /// </summary>
    public bool EvaluateStartCondition()
    {
        bool result = true;

		foreach (ProgressionCondition condition in startConditions)
		{
            result = result && condition.Evaluate(startConditions);
		}

        return result;        
    }

    public bool EvaluateEndCondition()
    {
        bool result = true;

        foreach (ProgressionCondition condition in endConditions)
        {
            result = result && condition.Evaluate(endConditions);
        }

        return result;
    }

    /// <summary>
    /// Checks end conditions while the quest is active and start conditions otherwise; returns true
    /// if any of them shows a bar.
    /// </summary>
    public bool ShowProgressBar()
	{
        List<ProgressionCondition> activeConditions = PlayerQuestSystem.instance.IsQuestActive(this) ? endConditions : startConditions;

		foreach (ProgressionCondition condition in activeConditions)
		{
            if (condition.showProgressBar)
            {
                return true;
            }
		}

        return false;
	}

    /// <summary>
    /// Calls the first raw end condition, even if it is a MultipleOutcomeCondition, with the
    /// filtered list; with no end conditions mainEndCondition is null and this throws.
    /// </summary>
    public float EvaluateProgress()
	{
        return mainEndCondition.Progress(endConditions);
	}

    public float ReturnCompletionProgress()
	{
        // A completed quest reports 1; otherwise progress 3 with progressMax 10 gives 0.3.
        return PlayerQuestSystem.instance.IsQuestCompleted(this) ? 1f : EvaluateProgress() / mainEndCondition.progressMax;
	}

    public void EvaluateProgressFraction(out int amount, out int target)
	{
        mainEndCondition.ProgressFraction(endConditions, out amount, out target);
	}

    public string validTimeRemaining()
    {
        return string.Empty;
    }

    public override string ToString() { return name; }

    public string GetDisplayText()
    {
        return displayText;
    }

    public Action onStart;
    public Action onReset;
    public Action onComplete;

    public static Dictionary<string, QuestState> QuestStateDictionary = new Dictionary<string, QuestState>();

    /// <summary>
    /// Picks one cut by weight. With chances 1 and 3 the roll is 0 to 3: a roll of 0 selects the
    /// first cut, and rolls of 1 to 3 fall to the second after 1 is subtracted. The chosen commands
    /// run in a newly created Cutscene; if the chances sum to zero, nothing runs.
    /// </summary>
    public static IEnumerator RunSelectedCut(SelectorCut[] cuts, QuestData quest)
    {
        int totalChance = 0;
        foreach (SelectorCut cut in cuts)
        {
            totalChance += cut.chance;
        }

        int roll = UnityEngine.Random.Range(0, totalChance);
        foreach (SelectorCut cut in cuts)
        {
            if (roll < cut.chance)
            {
                Cutscene selected = ScriptableObject.CreateInstance<Cutscene>();
                selected.script = cut.commands;
                yield return selected.Run(quest);
                yield break;
            }
            roll -= cut.chance;
        }
    }
}
