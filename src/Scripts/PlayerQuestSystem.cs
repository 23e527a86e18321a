using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Most fields are public and are replaced with new collection instances by the reset, load and
/// per-frame reset methods. Outside code should not hold a reference to one of these collections
/// across those calls, or it will keep reading the old instance.
/// </summary>
public class PlayerQuestSystem : MonoBehaviour
{
    [SerializeField]
    public TutorialDefines _tutorialDefines;

    /// <summary>
    /// Ids of quests not yet started; StartQuest and UpdateCurrentQuests remove from it.
    /// GetQuestStatusFromData never reads this set, so a quest id found in none of the three id
    /// sets still reports as Unstarted.
    /// </summary>
    public HashSet<int> unstartedQuestData = new HashSet<int>(64);

    /// <summary>
    /// Ids of running quests, whose end conditions EvaluateQuests checks every frame. Both
    /// completion paths remove an id here before adding it to completedQuestIds, which keeps the
    /// two sets apart.
    /// </summary>
    public HashSet<int> activeQuestIds = new HashSet<int>(64);

    /// <summary>
    /// Ids of finished quests; membership here wins over activeQuestIds when GetQuestStatusFromData
    /// decides a status.
    /// </summary>
    public HashSet<int> completedQuestIds = new HashSet<int>(64);

    /// <summary>
    /// Cache from quest id to QuestData, filled only by StartQuest; IdToQuestData falls back to a
    /// linear scan of all quests when an id is missing here.
    /// </summary>
    public Dictionary<int, QuestData> _questsToIds = new Dictionary<int, QuestData>(64);

    /// <summary>
    /// Quests in display order; SaveQuestState stores them as a list of ids and LoadQuestState
    /// rebuilds them through IdToQuestData.
    /// </summary>
    public List<QuestData> _shownQuests = new List<QuestData>(64);

    /// <summary>
    /// Copied to and from the save data unchanged by SaveQuestState and LoadQuestState.
    /// </summary>
    public Dictionary<string, int> lastAchievementProgressNotified = new Dictionary<string, int>();

    public List<ProgressionCondition> wakeOnQuestsChanged = new List<ProgressionCondition>();

    public List<ProgressionCondition> wakeOnMachineBuilt = new List<ProgressionCondition>();

    public const int questCheckIntervalInFrames = 1;

    public int questCheckCounter;

    /// <summary>
    /// Scratch list reused by EvaluateQuests: cleared on each pass, filled with quests whose start
    /// conditions hold, then started. Because starting happens only after the list is filled, no
    /// start check in a pass can see a quest started earlier in that same pass.
    /// </summary>
    public List<QuestData> readyToStart = new List<QuestData>(32);

    public List<QuestData> completed = new List<QuestData>(32);

    /// <summary>
    /// Every trigger-zone tag entered so far; only ResetAllProgress and LoadQuestState replace it.
    /// </summary>
    public HashSet<string> enteredTriggerZoneTags = new HashSet<string>(128);

    public string currentZone;

    /// <summary>
    /// Zones grouped by tag, filled by RegisterTriggerZone. One tag can map to many zones, and the
    /// zone queries succeed as soon as any one of them matches.
    /// </summary>
    public Dictionary<string, List<TriggerZone>> triggerZonesWithTags = new Dictionary<string, List<TriggerZone>>();

    /// <summary>
    /// Tags of all quest markers triggered so far; empty or null tags are never stored.
    /// </summary>
    public HashSet<string> questMarkers = new HashSet<string>();

    /// <summary>
    /// Same markers, but only those reported since the last ResetPerFrameValues.
    /// </summary>
    public HashSet<string> questMarkersThisFrame = new HashSet<string>();

    public bool hasLookedAround;

    public bool hasWalked;

    public bool hasSprinted;

    public bool hasJumped;

    public bool hasTriggeredAlternateDialogue;

    public bool hasNavigatedToolbarHorizontal;

    public bool hasNavigatedToolbarVertical;

    public bool hasInteractedWithResearchPedestal;

    public HashSet<BuilderInfo> inspectedMachineInfos = new HashSet<BuilderInfo>();

    public HashSet<EquippableResourceInfo> usedTools = new HashSet<EquippableResourceInfo>();

    public HashSet<BuilderInfo> builtMachines = new HashSet<BuilderInfo>();

    public HashSet<int> pickaxeMinedMaterialsThisFrame = new HashSet<int>();

    public HashSet<int> pickaxeFailedToMineMaterialsThisFrame = new HashSet<int>();

    public HashSet<int> failedToDrillMaterialThisFrame = new HashSet<int>();

    public bool needsMoreCores;

    public bool hasMinedOreWithPickaxe;

    /// <summary>
    /// Indexed by (int)QuestStatusAction.QuestMenus. It stays null until ResetAllProgress or
    /// ResetOpenMenus allocates four slots, so HasOpenedMenu and OnOpenMenu need one of those calls
    /// first and a menu value from 0 to 3.
    /// </summary>
    public bool[] hasOpenedMenu;

    /// <summary>
    /// Quest id to start time; GetQuestStartTime returns 0 for ids not present.
    /// </summary>
    public Dictionary<int, int> questStartTimestamps = new Dictionary<int, int>();

    /// <summary>
    /// Quest id to GameProgressTracker.secondsElapsed at completion, written by
    /// CompleteQuest(QuestData).
    /// </summary>
    public Dictionary<int, int> questFinishTimestamps = new Dictionary<int, int>();

    public HashSet<ResourceInfo> equippedItems = new HashSet<ResourceInfo>();

    public HashSet<DrillStats> drillSuccesses = new HashSet<DrillStats>();

    public HashSet<AssemblerStats> assemblerCrafted = new HashSet<AssemblerStats>();

    public HashSet<ResourceAmountPair> threshedPlants = new HashSet<ResourceAmountPair>();

    public HashSet<ResourceAmountPair> grownPlants = new HashSet<ResourceAmountPair>();

    public List<InserterInstance> insertersThatGaveResourcesThisFrame = new List<InserterInstance>();

    public List<InserterInstance> insertersThatTookResourcesThisFrame = new List<InserterInstance>();

    public List<int> filterInsertersSetThisFrame = new List<int>();

    public List<int> plantsGrowingThisFrame = new List<int>();

    public Dictionary<string, List<Interaction>> questTriggeredInteractions = new Dictionary<string, List<Interaction>>();

    public bool machineBuiltThisFrame;

    /// <summary>
    /// Keeps only the latest placement position per machine type; HasBuiltMachineWithinTriggerBox
    /// tests just that one position.
    /// </summary>
    public Dictionary<MachineTypeEnum, Vector3Int> lastBuiltMachines = new Dictionary<MachineTypeEnum, Vector3Int>(64);

    /// <summary>
    /// Per machine type, one ResourceAmountPair per resource id. IncrementResourceDepositedCount
    /// bumps its amount in place.
    /// </summary>
    public Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>> resourceDepositedCount = new Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>>(64);

    /// <summary>
    /// Sum of the amounts passed to OnCraftResource, per resource id.
    /// </summary>
    public Dictionary<int, int> craftedCount = new Dictionary<int, int>(64);

    /// <summary>
    /// One per call to IncrementInitiatedResourceCrafting, whatever quantity was crafted.
    /// </summary>
    public Dictionary<int, int> craftingInitiatedCount = new Dictionary<int, int>(64);

    /// <summary>
    /// One per call that passes the raw-ingredient and non-negative id checks of
    /// OnCraftResourceFromRaw.
    /// </summary>
    public Dictionary<int, int> craftedFromRawCount = new Dictionary<int, int>(64);

    /// <summary>
    /// For each quest, the progression conditions that react to its status; read by
    /// UpdateQuestProgressionDependencies.
    /// </summary>
    public Dictionary<QuestData, List<QuestProgressionCondition>> questProgressionDependencies = new Dictionary<QuestData, List<QuestProgressionCondition>>();

    public HashSet<int> dialogueEntriesPlayed = new HashSet<int>(64);

    /// <summary>
    /// Ids of tech unlocks reported since the last ResetPerFrameValues.
    /// </summary>
    public HashSet<int> unlocksActivatedThisFrame = new HashSet<int>(64);

    /// <summary>
    /// Running total added to by OnSkyHookDistanceTravelled; ResetAllProgress does not zero it.
    /// </summary>
    public float _skyhookDistanceTravelled;

    /// <summary>
    /// Running total added to by OnWaterWheelGeneratedPower; ResetAllProgress does not zero it
    /// either.
    /// </summary>
    public float _waterWheelGeneratedPower;

    public List<int> _questsToRemove = new List<int>(32);

    /// <summary>
    /// Start sets this to the component, so it is null until a PlayerQuestSystem has started. If
    /// there are several such components, the one that started last is kept.
    /// </summary>
    public static PlayerQuestSystem instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        private set;
    }

    public TutorialDefines tutorialDefines
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get;
        private set;
    }

    /// <summary>
    /// Returns the live list rather than a copy. LoadQuestState reassigns the backing field, so a
    /// reference taken before a load goes stale.
    /// </summary>
    public List<QuestData> shownQuests
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _shownQuests;
    }

    public float skyhookDistanceTravelled
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _skyhookDistanceTravelled;
    }

    public float waterWheelGeneratedPower
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _waterWheelGeneratedPower;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator LateStart()
    {
        yield return new WaitForSeconds(0.25f);
        foreach (QuestData quest in DataMapping.instance.allQuests)
        {
            if (quest.onStart != null)
            {
                quest.onStart();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RestartActiveQuests()
    {
        // Iterates a snapshot of the ids. A reset that edits activeQuestIds therefore cannot break
        // the enumeration; editing a HashSet while enumerating it throws
        // InvalidOperationException.
        foreach (int id in new List<int>(activeQuestIds))
        {
            DebugResetQuest(IdToQuestData(id));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ValidateQuests(HashSet<int> questList, bool clearWakeLists = true)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupQuestProgressionDependencies()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetAllProgress()
    {
        _shownQuests = new List<QuestData>();
        lastAchievementProgressNotified = new Dictionary<string, int>();
        wakeOnQuestsChanged = new List<ProgressionCondition>();
        questCheckCounter = 0;
        readyToStart = new List<QuestData>();
        completed = new List<QuestData>();
        enteredTriggerZoneTags = new HashSet<string>();
        triggerZonesWithTags = new Dictionary<string, List<TriggerZone>>();
        questMarkers = new HashSet<string>();
        questMarkersThisFrame = new HashSet<string>();
        hasLookedAround = false;
        hasWalked = false;
        hasSprinted = false;
        hasJumped = false;
        hasTriggeredAlternateDialogue = false;
        hasNavigatedToolbarHorizontal = false;
        hasNavigatedToolbarVertical = false;
        hasInteractedWithResearchPedestal = false;
        inspectedMachineInfos = new HashSet<BuilderInfo>();
        usedTools = new HashSet<EquippableResourceInfo>();
        builtMachines = new HashSet<BuilderInfo>();
        pickaxeMinedMaterialsThisFrame = new HashSet<int>();
        pickaxeFailedToMineMaterialsThisFrame = new HashSet<int>();
        failedToDrillMaterialThisFrame = new HashSet<int>();
        needsMoreCores = false;
        hasMinedOreWithPickaxe = false;
        // Four slots, one per QuestMenus value cast to int.
        hasOpenedMenu = new bool[4];
        questStartTimestamps = new Dictionary<int, int>();
        questFinishTimestamps = new Dictionary<int, int>();
        equippedItems = new HashSet<ResourceInfo>();
        drillSuccesses = new HashSet<DrillStats>();
        assemblerCrafted = new HashSet<AssemblerStats>();
        threshedPlants = new HashSet<ResourceAmountPair>();
        grownPlants = new HashSet<ResourceAmountPair>();
        insertersThatGaveResourcesThisFrame = new List<InserterInstance>();
        insertersThatTookResourcesThisFrame = new List<InserterInstance>();
        filterInsertersSetThisFrame = new List<int>();
        plantsGrowingThisFrame = new List<int>();
        machineBuiltThisFrame = false;
        resourceDepositedCount = new Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>>();
        craftedCount = new Dictionary<int, int>();
        craftingInitiatedCount = new Dictionary<int, int>();
        craftedFromRawCount = new Dictionary<int, int>();
        dialogueEntriesPlayed = new HashSet<int>();
        // Quest reset hooks run after the fields are cleared, so a hook that reads this component
        // sees the emptied state.
        foreach (QuestData quest in DataMapping.instance.allQuests)
        {
            if (quest.onReset != null)
            {
                quest.onReset();
            }
        }
        // FindObjectsOfType returns only active, loaded TriggerZone objects. Each one that has an
        // onTriggerHit handler has it invoked.
        foreach (TriggerZone triggerZone in UnityEngine.Object.FindObjectsOfType<TriggerZone>())
        {
            if (triggerZone.onTriggerHit != null)
            {
                triggerZone.onTriggerHit();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        EvaluateQuests();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public QuestData IdToQuestData(int id)
    {
        if (_questsToIds.TryGetValue(id, out var value))
        {
            return value;
        }
        foreach (QuestData quest in DataMapping.instance.allQuests)
        {
            if (quest.uniqueId == id)
            {
                return quest;
            }
        }
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetPerFrameValues()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetPerFrameValues()
    {
        questMarkersThisFrame = new HashSet<string>();
        pickaxeMinedMaterialsThisFrame = new HashSet<int>();
        pickaxeFailedToMineMaterialsThisFrame = new HashSet<int>();
        failedToDrillMaterialThisFrame = new HashSet<int>();
        insertersThatGaveResourcesThisFrame = new List<InserterInstance>();
        insertersThatTookResourcesThisFrame = new List<InserterInstance>();
        filterInsertersSetThisFrame = new List<int>();
        plantsGrowingThisFrame = new List<int>();
        machineBuiltThisFrame = false;
        unlocksActivatedThisFrame = new HashSet<int>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EvaluateQuests()
    {
        // Iterates a copy because ids are removed from activeQuestIds inside the loop.
        foreach (int questId in new List<int>(activeQuestIds))
        {
            QuestData quest = IdToQuestData(questId);
            // An id with no QuestData behind it stays active.
            if (quest != null && quest.EvaluateEndCondition())
            {
                // The id leaves the active set and joins completedQuestIds before
                // CompleteQuest(QuestData) runs. Its onComplete hook and the dependency updates
                // therefore already see the quest as Completed.
                activeQuestIds.Remove(questId);
                CompleteQuest(questId);
                CompleteQuest(quest);
            }
        }
        readyToStart.Clear();
        // Only quests with at least one start condition that are neither active nor completed are
        // tested. Completions from the first phase already count here, so a quest completed above
        // cannot be started again.
        foreach (QuestData quest in DataMapping.instance.allQuests)
        {
            if (quest._startConditions != null && quest._startConditions.Count > 0 && GetQuestStatusFromData(quest) == QuestProgressionCondition.QuestStatus.Unstarted && quest.EvaluateStartCondition())
            {
                readyToStart.Add(quest);
            }
        }
        // A quest started here is checked for completion no earlier than the next call.
        foreach (QuestData quest in readyToStart)
        {
            StartQuest(quest);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ShowQuestVisual(QuestData quest, QuestTag.QuestVisual visual)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayQuestSound(QuestTag.QuestSound sound)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DebugResetQuest(QuestData quest)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StartQuest(QuestData quest)
    {
        unstartedQuestData.Remove(quest.uniqueId);
        activeQuestIds.Add(quest.uniqueId);
        _questsToIds[quest.uniqueId] = quest;
        quest.Progressable.HasStarted = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CompleteQuest(QuestData quest)
    {
        quest.Progressable.IsCompleted = true;
        if (quest.onComplete != null)
        {
            quest.onComplete();
        }
        UpdateQuestProgressionDependencies(quest, QuestProgressionCondition.QuestStatus.Completed);
        // Completing the same quest again overwrites the earlier timestamp.
        questFinishTimestamps[quest.uniqueId] = GameProgressTracker.instance.secondsElapsed;
        if (quest.reward != null)
        {
            // Rewards are granted later by a coroutine on this component; deactivating its
            // GameObject or destroying it stops rewards that are still pending.
            StartCoroutine(ShowRewardsDelay(quest.reward));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateQuestProgressionDependencies(QuestData quest, QuestProgressionCondition.QuestStatus currentStatus)
    {
        if (!questProgressionDependencies.ContainsKey(quest))
        {
            return;
        }
        foreach (QuestProgressionCondition questProgressionDependency in questProgressionDependencies[quest])
        {
            if (questProgressionDependency.ShouldTransitionTo(quest, currentStatus))
            {
                questProgressionDependency.ChangeLockBecauseOfQuest(currentStatus);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ShowRewardsDelay(List<Reward> rewards)
    {
        yield return new WaitForSeconds(LocalizationSettings.instance.baseFTUTextSpeed * 30f);
        foreach (Reward reward in rewards)
        {
            if (reward.type == Reward.Type.Core)
            {
                yield return GameProgressTracker.instance.CollectCore(reward.quantity, Vector3.zero);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CompleteQuest(int questID)
    {
        if (questID < 0)
        {
            UnityEngine.Debug.Log("Negative Quest ID: " + questID);
        }
        completedQuestIds.Add(questID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsQuestUnstarted(QuestData qData)
    {
        return unstartedQuestData.Contains(qData.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsQuestActive(QuestData qData)
    {
        return activeQuestIds.Contains(qData.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsQuestCompleted(QuestData qData)
    {
        return completedQuestIds.Contains(qData.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public QuestData NthActiveQuest(int n)
    {
        int num = 0;
        foreach (int activeQuestId in activeQuestIds)
        {
            if (num == n)
            {
                return IdToQuestData(activeQuestId);
            }
            num++;
        }
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNumActiveQuests()
    {
        return activeQuestIds.Count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAlternateDialogueTriggered()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAlternateDialogueTriggered()
    {
        return hasTriggeredAlternateDialogue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterTriggerZone(string tag, TriggerZone triggerZone)
    {
        if (!triggerZonesWithTags.ContainsKey(tag))
        {
            triggerZonesWithTags[tag] = new List<TriggerZone>();
        }
        triggerZonesWithTags[tag].Add(triggerZone);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterQuestTriggeredInteraction(string tag, Interaction interaction)
    {
        if (!questTriggeredInteractions.ContainsKey(tag))
        {
            questTriggeredInteractions[tag] = new List<Interaction>();
        }
        questTriggeredInteractions[tag].Add(interaction);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TriggerQuestDrivenInteraction(string tag)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TriggerTutorialTip(MachineTypeEnum lastBuiltMachineType, TutorialTip tutorialTipPrefab, Vector3 offsetPosition)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool InTriggerZone(string tag)
    {
        if (!triggerZonesWithTags.TryGetValue(tag, out var value))
        {
            return false;
        }
        foreach (TriggerZone item in value)
        {
            // Skips destroyed zones, which Unity's overloaded null check catches, and zones whose
            // GameObject is inactive in the hierarchy.
            if (item != null && item.gameObject.activeInHierarchy)
            {
                BoxCollider box = item.box;
                // A missing or disabled BoxCollider also rules the zone out. The test uses
                // Collider.bounds, the collider's world-space axis-aligned box.
                if (!(box == null) && box.enabled && GeometryUtilities.ContainsPoint(box.bounds, Camera.main.transform.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnterTriggerZone(string tag)
    {
        enteredTriggerZoneTags.Add(tag);
        currentZone = tag;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasEnteredTriggerZone(string tag)
    {
        return enteredTriggerZoneTags.Contains(tag);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTriggeredQuestMarker(string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            questMarkers.Add(tag);
            questMarkersThisFrame.Add(tag);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasQuestMarkerBeenTriggered(string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            return questMarkers.Contains(tag);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasQuestMarkerBeenTriggeredThisFrame(string tag)
    {
        if (!string.IsNullOrEmpty(tag))
        {
            return questMarkersThisFrame.Contains(tag);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLookAround()
    {
        hasLookedAround = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasLookedAround()
    {
        return hasLookedAround;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnWalk()
    {
        hasWalked = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSprint()
    {
        hasSprinted = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasWalked()
    {
        return hasWalked;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasSprinted()
    {
        return hasSprinted;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnJump()
    {
        hasJumped = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasJumped()
    {
        return hasJumped;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInspectMachine(BuilderInfo info)
    {
        inspectedMachineInfos.Add(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInspectedMachineType(BuilderInfo info)
    {
        return inspectedMachineInfos.Contains(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetQuestStartTime(QuestData qData)
    {
        if (!questStartTimestamps.TryGetValue(qData.uniqueId, out var value))
        {
            return 0;
        }
        return value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetQuestFinishTime(QuestData qData)
    {
        if (!questFinishTimestamps.TryGetValue(qData.uniqueId, out var value))
        {
            return 0;
        }
        return value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnNavigateToolbarHorizontal()
    {
        hasNavigatedToolbarHorizontal = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasNavigatedToolbarHorizontal()
    {
        return hasNavigatedToolbarHorizontal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnNavigateToolbarVertical()
    {
        hasNavigatedToolbarVertical = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasNavigatedToolbarVertical()
    {
        return hasNavigatedToolbarVertical;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInteractWithResearchPedestal()
    {
        hasInteractedWithResearchPedestal = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInteractedWithResearchPedestal()
    {
        return hasInteractedWithResearchPedestal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBuildMachine(BuilderInfo info, MachineTypeEnum machineType, Vector3Int position)
    {
        machineBuiltThisFrame = true;
        builtMachines.Add(info);
        lastBuiltMachines[machineType] = position;
        // Raises the static placement event with a SUCCESS_HOST result that carries the builder
        // info's uniqueId.
        NetworkGameServer.s_OnSynchronizedMachinePlaced.Invoke(SynchronizedMachinePlaceResult.SUCCESS_HOST, new ServerSynchronizedMachinePlaceData { machineId = info.uniqueId });
        if (TutorialManager.instance != null)
        {
            // Both popup calls always run, since each result is stored before the two are
            // combined. The bool passed in says whether the built machine is of the matching type.
            bool num = TutorialManager.instance.TryTriggerTutorialPopup("FirstAssembler", machineType == MachineTypeEnum.Assembler);
            bool flag = TutorialManager.instance.TryTriggerTutorialPopup("FirstDrill", machineType == MachineTypeEnum.Drill);
            if (num || flag)
            {
                return;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasBuiltMachine(BuilderInfo info)
    {
        return builtMachines.Contains(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasBuiltMachineWithinTriggerBox(BuilderInfo info, string tag)
    {
        if (!triggerZonesWithTags.ContainsKey(tag))
        {
            return false;
        }
        if (info == null)
        {
            return false;
        }
        // The machine type comes from the builder info's uniqueId. Example: after drills are built
        // at (10,0,5) and then (40,0,5), only (40,0,5) is tested.
        MachineTypeEnum machineTypeEnumFromResourceId = ProgressIndicatorConfiguration.GetMachineTypeEnumFromResourceId(info.uniqueId);
        if (!lastBuiltMachines.TryGetValue(machineTypeEnumFromResourceId, out var value))
        {
            return false;
        }
        // Vector3Int converts implicitly to Vector3 for the bounds test.
        Vector3 worldPos = value;
        foreach (TriggerZone item in triggerZonesWithTags[tag])
        {
            // Any enabled box among the tag's zones that contains the point is enough.
            if (item.box != null && item.box.enabled && GeometryUtilities.ContainsPoint(item.box.bounds, worldPos))
            {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasErasedMachineWithinTriggerBox(BuilderInfo info, string tag)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPowerWithinTriggerBox(string tag)
    {
        if (!triggerZonesWithTags.ContainsKey(tag))
        {
            return false;
        }
        // nextAvailableMachineId bounds the supplier indices; zero or less means there are no
        // suppliers to test.
        if (PowerSupplyManager.instance.nextAvailableMachineId <= 0)
        {
            return false;
        }
        for (int i = 0; i < PowerSupplyManager.instance.nextAvailableMachineId; i++)
        {
            // Suppliers whose power is flagged as undistributed are not counted.
            if (PowerSupplyManager.instance.powerIsUndistributed[i])
            {
                continue;
            }
            Vector3 vector = new Vector3(2f, 0f, 2f);
            // Corners of the covered area: min and max keep their own y, while the two mixed
            // corners are placed at y = 0.
            Vector3[] array = new Vector3[4]
            {
                PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.min,
                PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.max,
                new Vector3(PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.max.x, 0f, PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.min.z),
                new Vector3(PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.min.x, 0f, PowerSupplyManager.instance.powerSupplierCensus[i].coveredArea.max.z)
            };
            for (int j = 0; j < array.Length; j++)
            {
                // Each corner is shifted by +2 on x and z. Example: area min (0,0,0), max
                // (10,0,10) gives (2,0,2), (12,0,12), (12,0,2) and (2,0,12).
                array[j] += vector;
            }
            foreach (TriggerZone item in triggerZonesWithTags[tag])
            {
                // The count restarts for each zone, so both corners must lie in the same zone.
                // With the example above, a zone spanning x 0–14 and z 0–5 holds (2,0,2) and
                // (12,0,2) and returns true.
                int num = 0;
                for (int k = 0; k < array.Length; k++)
                {
                    // A zone whose box exists but is disabled contributes nothing.
                    if (item.box != null &&!item.box.enabled)
                    {
                        continue;
                    }
                    if (item.box == null)
                    {
                        num++;
                    }
                    else if (GeometryUtilities.ContainsPoint(item.box.bounds, array[k]))
                    {
                        num++;
                        if (num == 2)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUseTool(EquippableResourceInfo info)
    {
        usedTools.Add(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasUsedTool(EquippableResourceInfo info)
    {
        return usedTools.Contains(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMineOreWithPickaxe()
    {
        hasMinedOreWithPickaxe = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasMinedOreWithPickaxe()
    {
        return hasMinedOreWithPickaxe;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMineMaterialWithPickaxe(VoxelMaterial resType)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnNeedsMoreCores()
    {
        needsMoreCores = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFailToMineMaterialWithPickaxe(VoxelMaterial resType)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFailToDrillMaterial(VoxelMaterial resType)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasMinedMaterialWithPickaxe(VoxelMaterial resType)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool NeedsMoreCores()
    {
        return needsMoreCores;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasFailedToMineMaterialWithPickaxe(VoxelMaterial resType)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasFailedToDrillMaterial(VoxelMaterial resType)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEquipItem(ResourceInfo info)
    {
        equippedItems.Add(info);
        if (TutorialManager.instance != null)
        {
            bool num = TutorialManager.instance.TryTriggerTutorialPopup("CraftHand", info.uniqueId == ResourceConfiguration.instance.handInventory.equip[0].uniqueId);
            bool flag = TutorialManager.instance.TryTriggerTutorialPopup("CraftPickaxeDrill", info.uniqueId == ResourceConfiguration.instance.pickaxeInventory.equip[0].uniqueId);
            if (num || flag)
            {
                return;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasEquippedItem(ResourceInfo info)
    {
        return equippedItems.Contains(info);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInserterGiven(BuilderInfo giveTo, ResourceInfo targetResource)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInserterTaken(BuilderInfo takesFrom, ResourceInfo targetResource)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInserterGivenToType(MachineTypeEnum giveTo, ResourceInfo targetResource)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInserterTakenFromType(MachineTypeEnum takeFrom, ResourceInfo targetResource)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasFilterInserterBeenSet(ResourceInfo targetResource)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrillSuccess(ResourceInfo minedResource)
    {
        if (DataMapping.instance.FindDrillByResource(minedResource) != null)
        {
            drillSuccesses.Add(DataMapping.instance.FindDrillByResource(minedResource));
        }
        else if (MachineProperties.IsMachine(minedResource.uniqueId))
        {
            DrillStats drillStats = DataMapping.instance.FindDrillByResource(minedResource);
            if (!(drillStats == null))
            {
                drillSuccesses.Add(drillStats);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasDrillSuccess(ResourceInfo minedResource, int targetAmount)
    {
        if (DataMapping.instance.FindDrillByResource(minedResource) != null)
        {
            if (!drillSuccesses.Contains(DataMapping.instance.FindDrillByResource(minedResource)))
            {
                return false;
            }
        }
        else
        {
            if (!MachineProperties.IsMachine(minedResource.uniqueId))
            {
                return false;
            }
            DrillStats drillStats = DataMapping.instance.FindDrillByResource(minedResource);
            if (!(drillStats != null))
            {
                return false;
            }
            if (!drillSuccesses.Contains(drillStats))
            {
                return false;
            }
        }
        // One drill must meet the target on its own; amounts are not summed. Example: for a target
        // of 50, drills at 20 and 40 fail, while drills at 20 and 60 pass.
        foreach (DrillStats item in DataMapping.instance.FindDrillsOutputting(minedResource))
        {
            if (item != null && item.amountDrilled >= targetAmount)
            {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AmountDrilled(ResourceInfo minedResource)
    {
        int num = 0;
        foreach (DrillStats item in DataMapping.instance.FindDrillsOutputting(minedResource))
        {
            if (!(item == null))
            {
                num = Mathf.Max(num, item.amountDrilled);
            }
        }
        return num;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAssemblerCraft(ResourceInfo assembled, int amount)
    {
        if (assemblerCrafted.Add(DataMapping.instance.FindAssemblerByResource(assembled)))
        {
            if (TutorialManager.instance != null)
            {
                TutorialManager.instance.TryTriggerTutorialPopup("FirstRecipe");
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAssemblerCrafted(ResourceInfo assembled, int targetAmount)
    {
        if (!assemblerCrafted.Contains(DataMapping.instance.FindAssemblerByResource(assembled)))
        {
            return false;
        }
        if (assembled.uniqueId == DataMapping.instance.FindAssemblerByResource(assembled).input)
        {
            return targetAmount <= DataMapping.instance.FindAssemblerByResource(assembled).inputCraftAmount;
        }
        return targetAmount <= DataMapping.instance.FindAssemblerByResource(assembled).outputAmount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AmountCrafted(ResourceInfo assembledResource)
    {
        return DataMapping.instance.FindAssemblerByResource(assembledResource).inputCraftAmount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSmelterCraft(ResourceInfo smelted, int amount)
    {
        if (assemblerCrafted.Add(DataMapping.instance.FindAssemblerByResource(smelted)))
        {
            if (TutorialManager.instance != null)
            {
                TutorialManager.instance.TryTriggerTutorialPopup("FirstRecipe");
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasSmelterCrafted(ResourceInfo smelted, int targetAmount)
    {
        if (!assemblerCrafted.Contains(DataMapping.instance.FindAssemblerByResource(smelted)))
        {
            return false;
        }
        if (smelted.uniqueId == DataMapping.instance.FindAssemblerByResource(smelted).input)
        {
            return targetAmount <= DataMapping.instance.FindAssemblerByResource(smelted).ingotAmount;
        }
        return targetAmount <= DataMapping.instance.FindAssemblerByResource(smelted).outputAmount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AmountSmelted(ResourceInfo smelted)
    {
        return DataMapping.instance.FindAssemblerByResource(smelted).ingotAmount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnThreshPlant(ResourceInfo info, int amount)
    {
        threshedPlants.Add(new ResourceAmountPair(info, amount));
        if (TutorialManager.instance != null)
        {
            TutorialManager.instance.TryTriggerTutorialPopup("FirstThresher");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasThreshedPlant(ResourceInfo targetPlant, int amount)
    {
        foreach (ResourceAmountPair threshedPlant in threshedPlants)
        {
            if (targetPlant.uniqueId == threshedPlant.info.uniqueId)
            {
                if (!(amount <= threshedPlant.amount))
                {
                    break;
                }
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AmountThreshed(ResourceInfo targetPlant)
    {
        foreach (ResourceAmountPair threshedPlant in threshedPlants)
        {
            if (targetPlant.uniqueId == threshedPlant.info.uniqueId)
            {
                return threshedPlant.amount;
            }
        }
        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlanterGrowing(PlantInfo targetPlant)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnGrowPlant(int plandId)
    {
        if (TutorialManager.instance != null)
        {
            TutorialManager.instance.TryTriggerTutorialPopup("FirstPlanter");
        }
        plantsGrowingThisFrame.Add(plandId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasGrownPlant(ResourceInfo targetPlant, int amount)
    {
        if (targetPlant.IsPlant())
        {
            foreach (ResourceAmountPair grownPlant in grownPlants)
            {
                if (targetPlant.uniqueId == grownPlant.info.uniqueId)
                {
                    if (!(amount <= grownPlant.amount))
                    {
                        break;
                    }
                    return true;
                }
            }
            return false;
        }
        if (targetPlant.IsSeed())
        {
            DataMapping.PlantMap value;
            // An unmapped seed gives false without recursing.
            return DataMapping.instance.seedIdsToCoordinates.TryGetValue(targetPlant.uniqueId, out value) && HasGrownPlant(value.product, amount);
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int AmountGrown(ResourceInfo targetPlant)
    {
        foreach (ResourceAmountPair grownPlant in grownPlants)
        {
            if (targetPlant.uniqueId == grownPlant.info.uniqueId)
            {
                return grownPlant.amount;
            }
        }
        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementResourceDepositedCount(MachineTypeEnum type, int resourceId)
    {
        // If the FirstInserter popup fires, the method returns before counting, so that deposit is
        // not added.
        if (TutorialManager.instance != null && TutorialManager.instance.TryTriggerTutorialPopup("FirstInserter"))
        {
            return;
        }
        if (!resourceDepositedCount.TryGetValue(type, out var value))
        {
            value = resourceDepositedCount[type] = new HashSet<ResourceAmountPair>();
        }
        foreach (ResourceAmountPair item in value)
        {
            if (item.info.uniqueId == resourceId)
            {
                // ResourceAmountPair must be a reference type, since C# forbids changing a field
                // through a foreach variable of struct type; this updates the stored pair itself.
                item.amount++;
                return;
            }
        }
        // An id with no resource is dropped, so deposits of that id are never counted.
        ResourceInfo resourceInfo = DataMapping.instance.TryFindResourceForWorks(resourceId);
        if (resourceInfo != null)
        {
            ResourceAmountPair item2 = new ResourceAmountPair(resourceInfo, 1);
            value.Add(item2);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasDepositedNumberOfResourcesIntoMachine(MachineTypeEnum type, ResourceInfo info, int amount)
    {
        if (!resourceDepositedCount.TryGetValue(type, out var value))
        {
            return false;
        }
        foreach (ResourceAmountPair item in value)
        {
            if (info.uniqueId == item.info.uniqueId)
            {
                return item.amount >= amount;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementInitiatedResourceCrafting(int resourceInfoUniqueId)
    {
        if (!craftingInitiatedCount.ContainsKey(resourceInfoUniqueId))
        {
            craftingInitiatedCount[resourceInfoUniqueId] = 1;
        }
        else
        {
            craftingInitiatedCount[resourceInfoUniqueId]++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInitiatedCraftingResource(ResourceInfo info, int amount)
    {
        if (!craftingInitiatedCount.TryGetValue(info.uniqueId, out var value))
        {
            return false;
        }
        return value >= amount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasDialoguePlayed(NarrativeEntryData entry)
    {
        return dialogueEntriesPlayed.Contains(entry.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DialogueEntryPlayed(NarrativeEntryData entry)
    {
        dialogueEntriesPlayed.Add(entry.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUnlockTechThisFrame(int unlockId)
    {
        unlocksActivatedThisFrame.Add(unlockId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasActivatedTechThisFrame(Unlock unlock)
    {
        return unlocksActivatedThisFrame.Contains(unlock.uniqueId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSkyHookDistanceTravelled(float amount)
    {
        _skyhookDistanceTravelled += amount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnWaterWheelGeneratedPower(float amount)
    {
        _waterWheelGeneratedPower += amount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCraftResource(int resId, int amount)
    {
        if (craftedCount.TryGetValue(resId, out var value))
        {
            craftedCount[resId] = value + amount;
        }
        else
        {
            craftedCount[resId] = amount;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CraftedResourceCount(ResourceInfo info)
    {
        if (craftedCount.TryGetValue(info.uniqueId, out var value))
        {
            return value;
        }
        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCraftResourceFromRaw(ResourceInfo info)
    {
        if (info.isRawIngredient)
        {
            OnCraftResourceFromRaw(info.uniqueId);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCraftResourceFromRaw(int resId)
    {
        if (resId >= 0)
        {
            if (craftedFromRawCount.TryGetValue(resId, out var value))
            {
                craftedFromRawCount[resId] = value + 1;
            }
            else
            {
                craftedFromRawCount[resId] = 1;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInitiatedCraftingResourceFromRaw(ResourceInfo info, int amount)
    {
        if (!craftedFromRawCount.TryGetValue(info.uniqueId, out var value))
        {
            return false;
        }
        return value >= amount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasOpenedMenu(QuestStatusAction.QuestMenus menu)
    {
        return hasOpenedMenu[(int)menu];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnOpenMenu(QuestStatusAction.QuestMenus menu)
    {
        hasOpenedMenu[(int)menu] = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetOpenMenus()
    {
        hasOpenedMenu = new bool[4];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadQuestState(SaveState.QuestTrackingSaveInfo questSave)
    {
        // _shownQuests is reassigned first because the loop below adds through the shownQuests
        // property, which returns this field.
        _shownQuests = new List<QuestData>(questSave.shownQuests.Count);
        foreach (int shownQuest in questSave.shownQuests)
        {
            shownQuests.Add(IdToQuestData(shownQuest));
        }
        lastAchievementProgressNotified = new Dictionary<string, int>(questSave.lastAchievementProgressNotified);
        // Fresh copies, so later edits here never alter the save object's collections.
        unstartedQuestData = new HashSet<int>(questSave.unstartedQuestData);
        activeQuestIds = new HashSet<int>(questSave.activeQuestIds);
        completedQuestIds = new HashSet<int>(questSave.completedQuestIds);
        // hasWalked, hasSprinted, hasJumped, hasMinedOreWithPickaxe and hasOpenedMenu are not read
        // from the save and keep their current values.
        hasLookedAround = questSave.triggers.hasLookedAround;
        hasTriggeredAlternateDialogue = questSave.triggers.hasTriggeredAlternateDialogue;
        hasNavigatedToolbarHorizontal = questSave.triggers.hasNavigatedToolbarHorizontal;
        hasNavigatedToolbarVertical = questSave.triggers.hasNavigatedToolbarVertical;
        hasInteractedWithResearchPedestal = questSave.triggers.hasInteractedWithResearchPedestal;
        enteredTriggerZoneTags = new HashSet<string>(questSave.triggers.enteredTriggerZoneTags);
        dialogueEntriesPlayed = new HashSet<int>(questSave.triggers.dialogueEntriesPlayed);
        inspectedMachineInfos = new HashSet<BuilderInfo>();
        foreach (int inspectedMachineInfo in questSave.triggers.inspectedMachineInfos)
        {
            BuilderInfo builderInfo = DataMapping.instance.TryFindMachineForWorks(inspectedMachineInfo);
            if (builderInfo != null)
            {
                inspectedMachineInfos.Add(builderInfo);
            }
        }
        usedTools = new HashSet<EquippableResourceInfo>();
        foreach (int usedTool in questSave.triggers.usedTools)
        {
            EquippableResourceInfo equippableResourceInfo = DataMapping.instance.TryFindEquippableResource(usedTool);
            if (equippableResourceInfo != null)
            {
                usedTools.Add(equippableResourceInfo);
            }
        }
        builtMachines = new HashSet<BuilderInfo>();
        foreach (int builtMachine in questSave.triggers.builtMachines)
        {
            // Built machines are resolved through MachineProperties rather than DataMapping.
            builtMachines.Add(MachineProperties.InfoByResourceId(builtMachine));
        }
        needsMoreCores = questSave.triggers.needsMoreCores;
        questStartTimestamps = new Dictionary<int, int>(questSave.questStartTimestamps);
        questFinishTimestamps = new Dictionary<int, int>(questSave.questFinishTimestamps);
        equippedItems = new HashSet<ResourceInfo>();
        foreach (int equippedItem in questSave.triggers.equippedItems)
        {
            ResourceInfo resourceInfo = DataMapping.instance.TryFindEquippableProduct(equippedItem);
            if (resourceInfo != null)
            {
                equippedItems.Add(resourceInfo);
            }
        }
        drillSuccesses = new HashSet<DrillStats>();
        foreach (int drillSuccess in questSave.triggers.drillSuccesses)
        {
            // Drill successes were saved as the drill's resource id and are looked up again by
            // that id.
            DrillStats drillStats = DataMapping.instance.TryFindDrillForWorks(drillSuccess);
            if (drillStats != null)
            {
                drillSuccesses.Add(drillStats);
            }
        }
        assemblerCrafted = new HashSet<AssemblerStats>();
        foreach (int item in questSave.triggers.assemblerCrafted)
        {
            AssemblerStats assemblerStats = DataMapping.instance.TryFindAssemblerForWorks(item);
            // Only resolved assemblers are added; the Contains test keeps one entry when several
            // saved ids map to the same assembler.
            if (assemblerStats != null && !assemblerCrafted.Contains(assemblerStats))
            {
                assemblerCrafted.Add(assemblerStats);
            }
        }
        craftedFromRawCount = new Dictionary<int, int>(questSave.triggers.craftedFromRaw);
        threshedPlants = new HashSet<ResourceAmountPair>();
        foreach (ResourceAmountPair.Serializable threshedPlant in questSave.triggers.threshedPlants)
        {
            ResourceInfo resourceInfo2 = DataMapping.instance.TryFindResourceForWorks(threshedPlant.info);
            if (resourceInfo2 != null)
            {
                threshedPlants.Add(new ResourceAmountPair(resourceInfo2, threshedPlant.amount));
            }
        }
        // Growing plants are taken from the game's current planet, not from the save.
        plantsGrowingThisFrame = new List<int>(GameProgressTracker.instance.plantsGrowingOnCurrentPlanet);
        grownPlants = new HashSet<ResourceAmountPair>();
        foreach (ResourceAmountPair.Serializable grownPlant in questSave.triggers.grownPlants)
        {
            ResourceInfo resourceInfo3 = DataMapping.instance.TryFindResourceForWorks(grownPlant.info);
            if (resourceInfo3 != null)
            {
                grownPlants.Add(new ResourceAmountPair(resourceInfo3, grownPlant.amount));
            }
        }
        resourceDepositedCount = new Dictionary<MachineTypeEnum, HashSet<ResourceAmountPair>>();
        // Each saved key/value entry rebuilds one machine type's set. Entries whose resource
        // cannot be resolved are skipped, but the type's set is still created.
        foreach (QuestSlotData.KeyValuePairSerializable<MachineTypeEnum, HashSet<ResourceAmountPair.Serializable>> item2 in questSave.triggers.resourceDepositedCount)
        {
            resourceDepositedCount[item2.key] = new HashSet<ResourceAmountPair>();
            foreach (ResourceAmountPair.Serializable item3 in item2.value)
            {
                ResourceInfo resourceInfo4 = DataMapping.instance.TryFindResourceForWorks(item3.info);
                if (resourceInfo4 != null)
                {
                    resourceDepositedCount[item2.key].Add(new ResourceAmountPair(resourceInfo4, item3.amount));
                }
            }
        }
        craftedCount = new Dictionary<int, int>(questSave.triggers.craftedCount);
        craftingInitiatedCount = new Dictionary<int, int>(questSave.triggers.craftingInitiatedCount);
        lastBuiltMachines = new Dictionary<MachineTypeEnum, Vector3Int>(questSave.triggers.lastBuiltMachines);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleMissingLogEntriesFromOldSaveData(List<SerializableVector3Int> logEntries, List<int> queuedDialogue)
    {
        foreach (SerializableVector3Int logEntry in logEntries)
        {
            Vector3Int position = logEntry;
            // Positions with no machine are skipped.
            if (MachineManager.instance.GetMachineAtLocation(position) == null)
            {
                continue;
            }
            int resourceUniqueIdByPosition = MachineManager.instance.GetResourceUniqueIdByPosition(position);
            ResourceInfo resourceInfo = DataMapping.instance.TryFindResource(resourceUniqueIdByPosition);
            // Only resources named drill, in any letter case, are matched.
            if (resourceInfo != null && resourceInfo.name.ToLower() == "drill")
            {
                DrillStats drillStats = DataMapping.instance.FindDrillByResource(resourceInfo);
                if (drillStats != null)
                {
                    drillSuccesses.Add(drillStats);
                }
            }
        }
        // When any dialogue was queued, every entry of every character is marked as played, not
        // only the queued ones.
        if (queuedDialogue.Count <= 0)
        {
            return;
        }
        foreach (CharacterData characterData in DataMapping.instance.characterDataList)
        {
            foreach (NarrativeEntryData entry in characterData.entries)
            {
                dialogueEntriesPlayed.Add(entry.uniqueId);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveQuestState(SaveState.QuestTrackingSaveInfo questSave)
    {
        questSave.shownQuests = new List<int>(shownQuests.Count);
        foreach (QuestData shownQuest in shownQuests)
        {
            questSave.shownQuests.Add(shownQuest.uniqueId);
        }
        questSave.lastAchievementProgressNotified = new Dictionary<string, int>(lastAchievementProgressNotified);
        questSave.unstartedQuestData = new HashSet<int>(unstartedQuestData);
        questSave.activeQuestIds = new HashSet<int>(activeQuestIds);
        questSave.completedQuestIds = new HashSet<int>(completedQuestIds);
        questSave.triggers.hasLookedAround = hasLookedAround;
        questSave.triggers.hasTriggeredAlternateDialogue = hasTriggeredAlternateDialogue;
        questSave.triggers.hasNavigatedToolbarHorizontal = hasNavigatedToolbarHorizontal;
        questSave.triggers.hasNavigatedToolbarVertical = hasNavigatedToolbarVertical;
        questSave.triggers.hasInteractedWithResearchPedestal = hasInteractedWithResearchPedestal;
        questSave.triggers.enteredTriggerZoneTags = new HashSet<string>(enteredTriggerZoneTags);
        questSave.triggers.dialogueEntriesPlayed = new HashSet<int>(dialogueEntriesPlayed);
        questSave.triggers.inspectedMachineInfos = new HashSet<int>();
        foreach (BuilderInfo inspectedMachineInfo in inspectedMachineInfos)
        {
            questSave.triggers.inspectedMachineInfos.Add(inspectedMachineInfo.uniqueId);
        }
        questSave.triggers.usedTools = new HashSet<int>();
        foreach (EquippableResourceInfo usedTool in usedTools)
        {
            questSave.triggers.usedTools.Add(usedTool.uniqueId);
        }
        questSave.triggers.builtMachines = new HashSet<int>();
        foreach (BuilderInfo builtMachine in builtMachines)
        {
            questSave.triggers.builtMachines.Add(builtMachine.uniqueId);
        }
        questSave.triggers.needsMoreCores = needsMoreCores;
        questSave.questStartTimestamps = new Dictionary<int, int>(questStartTimestamps);
        questSave.questFinishTimestamps = new Dictionary<int, int>(questFinishTimestamps);
        questSave.triggers.equippedItems = new HashSet<int>();
        foreach (ResourceInfo equippedItem in equippedItems)
        {
            questSave.triggers.equippedItems.Add(equippedItem.uniqueId);
        }
        questSave.triggers.drillSuccesses = new HashSet<int>();
        foreach (DrillStats drillSuccess in drillSuccesses)
        {
            // Stores the drill's resource id, which LoadQuestState resolves back through
            // TryFindDrillForWorks.
            questSave.triggers.drillSuccesses.Add(drillSuccess.resource.uniqueId);
        }
        questSave.triggers.assemblerCrafted = new HashSet<int>();
        foreach (AssemblerStats item in assemblerCrafted)
        {
            // Stores the assembler's resource id, which LoadQuestState resolves back through
            // TryFindAssemblerForWorks.
            questSave.triggers.assemblerCrafted.Add(item.resourceInfo.uniqueId);
        }
        questSave.triggers.craftedFromRaw = new Dictionary<int, int>(craftedFromRawCount);
        questSave.triggers.threshedPlants = new HashSet<ResourceAmountPair.Serializable>();
        foreach (ResourceAmountPair threshedPlant in threshedPlants)
        {
            questSave.triggers.threshedPlants.Add(threshedPlant.ToSerializable());
        }
        questSave.triggers.grownPlants = new HashSet<ResourceAmountPair.Serializable>();
        foreach (ResourceAmountPair grownPlant in grownPlants)
        {
            questSave.triggers.grownPlants.Add(grownPlant.ToSerializable());
        }
        questSave.triggers.resourceDepositedCount = new List<QuestSlotData.KeyValuePairSerializable<MachineTypeEnum, HashSet<ResourceAmountPair.Serializable>>>();
        foreach (KeyValuePair<MachineTypeEnum, HashSet<ResourceAmountPair>> item2 in resourceDepositedCount)
        {
            // One entry per machine type; its pairs are then appended to the entry just added,
            // reached with the from-end index [^1].
            questSave.triggers.resourceDepositedCount.Add(new QuestSlotData.KeyValuePairSerializable<MachineTypeEnum, HashSet<ResourceAmountPair.Serializable>>(item2.Key));
            foreach (ResourceAmountPair item3 in item2.Value)
            {
                questSave.triggers.resourceDepositedCount[^1].value.Add(item3.ToSerializable());
            }
        }
        questSave.triggers.craftedCount = new Dictionary<int, int>(craftedCount);
        questSave.triggers.craftingInitiatedCount = new Dictionary<int, int>(craftingInitiatedCount);
        questSave.triggers.lastBuiltMachines = new Dictionary<MachineTypeEnum, Vector3Int>(lastBuiltMachines);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCurrentQuests(int[] questIDs, string senderDisplayName, int numStarted)
    {
        for (int i = 0; i < questIDs.Length; i++)
        {
            unstartedQuestData.Remove(questIDs[i]);
            if (i < numStarted)
            {
                activeQuestIds.Add(questIDs[i]);
            }
            else
            {
                activeQuestIds.Remove(questIDs[i]);
                // Only the id overload is called, so this path runs no onComplete hook, grants no
                // reward and writes no finish timestamp.
                CompleteQuest(questIDs[i]);
            }
        }
    }

    /// <summary>
    /// Time.realtimeSinceStartup is unscaled real time since the application started, unaffected by
    /// Time.timeScale or pauses in game time.
    /// </summary>
    public float questTimerTotalRealTimeSeconds
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Time.realtimeSinceStartup;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public QuestProgressionCondition.QuestStatus GetQuestStatusFromData(QuestData qData)
    {
        if (IsQuestCompleted(qData))
        {
            return QuestProgressionCondition.QuestStatus.Completed;
        }
        return IsQuestActive(qData) ? QuestProgressionCondition.QuestStatus.Active : QuestProgressionCondition.QuestStatus.Unstarted;
    }
}
