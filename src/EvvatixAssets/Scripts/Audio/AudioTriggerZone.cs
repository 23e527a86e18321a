/*
 * Runs a list of configured FMOD audio actions when the player enters or leaves the zone, gated by
 * an optional activation condition and an optional ignore condition. LateStart resolves the quest
 * system reference and creates an FMOD instance for each Event-type trigger that has a non-null
 * reference. OnPlayerEnter checks CanTrigger before running the TriggerEnter actions, while
 * OnPlayerExit runs the TriggerExit actions without any condition check. The conditions read the
 * current zone, quest markers and quest states kept by PlayerQuestSystem and QuestData. Event-type
 * triggers start a one-shot or fade one out through AudioManager.
 */
using System;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

public class AudioTriggerZone : TriggerZone
{
    [Header("Player Trigger Zone Settings")]
    [Tooltip("Will save this zone tag On Zone Enter")] [TriggerZoneTag] [SerializeField]
    public string zoneTag;

    [SerializeField] public bool triggerForAllPlayers;

    /* generic audio triggers */
    [Header("Audio Conditions and Triggers")]
    [Tooltip("PlayerZoneTag is set on zone Enter. Quest marker is set through interactions.")]
    public ZoneIgnoreCondition activeCondition;

	/// <summary>
	/// NaughtyAttributes shows each condition field only when the matching ActiveUse or IgnoreUse
	/// property is true for the chosen condition.
	/// </summary>
	[ShowIf("ActiveUseQuestMarker")] [SerializeField] [QuestMarker]
	public  string                    activeConditionQuestMarker;

    [ShowIf("ActiveUseZoneTags")] [SerializeField] [TriggerZoneTag]
	public  string                    activeConditionZoneTag;

    [ShowIf("ActiveUseQuestActiveOrComplete")] [SerializeField]
	public  QuestData                 activeConditionQuest;

    [Space(10)] [Tooltip("PlayerZoneTag is set on zone Enter. Quest marker is set through interactions.")]
    public ZoneIgnoreCondition ignoreCondition;

    public bool IgnoreUseQuestMarker => ignoreCondition == ZoneIgnoreCondition.QuestMarkerSet;
    public bool IgnoreUseZoneTags    => ignoreCondition == ZoneIgnoreCondition.PlayerZoneTag;
    public bool IgnoreUseQuestActiveOrComplete => ignoreCondition == ZoneIgnoreCondition.QuestActiveOrComplete;

	[ShowIf("IgnoreUseQuestMarker")] [SerializeField] [QuestMarker] [FormerlySerializedAs("questMarker")]
	public string ignoreConditionQuestMarker;

	[ShowIf("IgnoreUseZoneTags")] [SerializeField] [TriggerZoneTag] [FormerlySerializedAs("zoneTag")]
	public  string ignoreConditionZoneTag;

	[ShowIf("IgnoreUseQuestActiveOrComplete")] [SerializeField]
	public QuestData ignoreConditionQuest;

    public bool ActiveUseQuestMarker => activeCondition == ZoneIgnoreCondition.QuestMarkerSet;
    public bool ActiveUseZoneTags    => activeCondition == ZoneIgnoreCondition.PlayerZoneTag;
    public bool ActiveUseQuestActiveOrComplete => activeCondition == ZoneIgnoreCondition.QuestActiveOrComplete;

    [Space(10)]
	public AudioTrigger[] audioTriggers;

	public PlayerQuestSystem pqs;

	public override bool processLocally => true;

    /// <summary>
    /// Falls back to the GameManager's quest system when none was assigned in the inspector.
    /// Triggers with a null event reference are skipped. Only Event-type triggers get an instance;
    /// Parameter triggers fall through to the empty default.
    /// </summary>
    public override void LateStart()
    {
		if (!pqs)
			pqs = GameManager.instance.PlayerQuestSystem;

        // don't worry about controlling these, let the collections do the work
        foreach (var trigger in audioTriggers)
        {
            if (trigger.eventReference.IsNull)
                continue;

            switch (trigger.fmodType)
            {
                case FmodEventParameter.Event:
                    RuntimeManager.CreateInstance(trigger.eventReference);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Outside play mode this always allows triggering. Otherwise every active condition must hold
    /// and no ignore condition may hold. None and AlwaysActive match none of the checks, so they
    /// add no requirement. The checks read the static PlayerQuestSystem.instance, not the pqs
    /// field.
    /// </summary>
    public bool CanTrigger() {
        if (!Application.isPlaying)
            return true;

        // Check for trigger
        if (ActiveUseQuestMarker)
        {
            if (PlayerQuestSystem.instance.questMarkers.Contains(activeConditionQuestMarker) == false)
                return false;
        }
        
        if (ActiveUseZoneTags)
        {
            if (PlayerQuestSystem.instance.currentZone != activeConditionZoneTag)
                return false;
        }
        
        // Check for trigger
        if (ActiveUseQuestActiveOrComplete)
        {
	        // A quest missing from the state dictionary counts as Inactive, so the zone stays off
	        // until the quest has some other recorded state.
	        var state = QuestState.Inactive;
	        if (QuestData.QuestStateDictionary.ContainsKey(activeConditionQuest.guid))
		        state = QuestData.QuestStateDictionary[activeConditionQuest.guid];
            if (state == QuestState.Inactive)
                return false;
        }
        
        // Check for Ignore
        if (IgnoreUseQuestMarker)
        {
            if (PlayerQuestSystem.instance.questMarkers.Contains(ignoreConditionQuestMarker))
                return false;
        }
        
        if (IgnoreUseZoneTags)
        {
            if (PlayerQuestSystem.instance.currentZone == ignoreConditionZoneTag)
                return false;
        }
        
        // Check for Ignore
        if (IgnoreUseQuestActiveOrComplete)
        {
	        // Blocks only when the quest is recorded as Active or Complete; a quest absent from
	        // the dictionary, or in any other state, does not block.
	        if (QuestData.QuestStateDictionary.TryGetValue(ignoreConditionQuest.guid, out var value))
	        {
		        if (value == QuestState.Active || value == QuestState.Complete) {
			        return false;
		        }
        	}
        }

        return true;
    }

    /// <summary>
    /// Enter actions are gated by CanTrigger; each trigger set to TriggerEnter runs in array order.
    /// </summary>
    public override void OnPlayerEnter()
    {
        if (!CanTrigger())
            return;
        
        foreach (var evented in audioTriggers)
        {
            if (evented.trigger == GameEventTrigger.TriggerEnter)
                evented.Execute();
        }
    }

    /// <summary>
    /// Exit actions skip CanTrigger, so they fire even when the zone's conditions would have
    /// blocked entry.
    /// </summary>
    public override void OnPlayerExit()
    {
        foreach (var evented in audioTriggers)
        {
            if (evented.trigger == GameEventTrigger.TriggerExit)
                evented.Execute();
        }
    }

    /// <summary>
    /// Used by both activeCondition and ignoreCondition; the same value means require in one and
    /// block in the other.
    /// </summary>
    public enum ZoneIgnoreCondition
    {
        None,
        PlayerZoneTag,
        QuestMarkerSet,
        AlwaysActive,
        QuestActiveOrComplete
    }

    /// <summary>
    /// One inspector-configured audio action: when it fires, which FMOD target it uses and, for
    /// events, whether to start or stop it. ShowIf and HideIf hide the fields that do not apply to
    /// the chosen type.
    /// </summary>
    [Serializable]
    public class AudioTrigger
    {
        public GameEventTrigger trigger;

        [HideIf("IsParameter")] [AllowNesting] public AudioStartStop soundAction;

        [Tooltip("Whether this is an Event/Snapshot or Global Paramter")]
        public FmodEventParameter fmodType;

        public EventReference eventReference;

        [ShowIf("IsParameter")] [AllowNesting] [FMODUnity.ParamRef]
        public string parameter;

        [ShowIf("IsParameter")] [AllowNesting] public float value;

        [ShowIf("HasTrigger")] [AllowNesting] public TriggerZone.Direction direction;

        public bool IsParameter => fmodType == FmodEventParameter.Parameter;
        public bool HasTrigger  => trigger != GameEventTrigger.None;

        /// <summary>
        /// Does nothing outside play mode or for Parameter-type triggers. For events, Start plays a
        /// one-shot of the reference and Stop fades out that reference's one-shot.
        /// </summary>
        public void Execute()
        {
            if (Application.isPlaying)
            {
                switch (fmodType)
                {
                    case FmodEventParameter.Event:
                        switch (soundAction)
                        {
                            case AudioStartStop.Start:
                                AudioManager.instance.PlayOneShot(eventReference);
                                break;
                            case AudioStartStop.Stop:
                                AudioManager.instance.FadeOutOneShot(eventReference);
                                break;
                        }

                        break;
                }
            }
        }
    }

    public enum FmodEventParameter
    {
        Event,
        Parameter
    }

    public enum AudioStartStop
    {
        Start,
        Stop
    }

    public enum GameEventTrigger
    {
        None,
        TriggerEnter,
        TriggerExit
    }
}
