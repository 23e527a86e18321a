/*
 * Holds the player's sound sources, grouped by inspector headers, and builds a two-level lookup
 * from player action and sound type to a source. SetupActionSoundTypeInfo turns the serialized
 * actionSoundTypeInfo list into actionSoundTypeLookup and logs an error for each duplicate or
 * empty entry it skips. Start and Init both run it, so the lookup is rebuilt whichever is called.
 * GetActionSoundType reads that lookup, so one of them must have run first. Two write-only
 * properties forward progress values to global FMOD Studio parameters, and an obsolete coroutine
 * fades in a Unity AudioSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAudio : MonoBehaviour
{
    [Header("Machines")]
    [Obsolete] public FMODAudioSource chestOpen;
    [Obsolete] public FMODAudioSource chestClose;

    // Movement
    [Header("Movement")]
    [Obsolete] public FMODAudioSource footstep;
    [Obsolete] public FMODAudioSource landing;
    [Obsolete] public FMODAudioSource jumpTakeoff;

    // Building UI/UX
    [Header("Building UX")]
    public FMODAudioSource enterBuildMode;
    public FMODAudioSource exitBuildMode;
    public FMODAudioSource buildModeIdle;
    [Space(10)]
    public FMODAudioSource moveBuildingOnGrid;
    public FMODAudioSource rotateBuildingOnGrid;
    [Space(10)]
    public FMODAudioSource buildSmall;
    public FMODAudioSource buildLarge;
    public FMODAudioSource buildClick;
    public FMODAudioSource buildError;
    public FMODAudioSource secondaryBuildClick;
    public FMODAudioSource buildGoBack;
    [Space(10)]
    public FMODAudioSource enterEraseMode;
    public FMODAudioSource exitEraseMode;
    public FMODAudioSource eraseModeIdle;
    public FMODAudioSource eraseClick;
    public FMODAudioSource eraseObject;
    [Space(10)]
    public FMODAudioSource powerLost;

    // Generic UI
    [Header("UI/UX")]
    public FMODAudioSource error;

    // Pause Menu
    [Space(10)]
    public FMODAudioSource pauseMenuOpen;
    public FMODAudioSource pauseMenuClose;
    public FMODAudioSource pauseMenuConfirm;
    public FMODAudioSource pauseMenuLoadSave;
    public FMODAudioSource pauseMenuGoBack;
    [Space(10)]

    // Menus
    public FMODAudioSource cursorTickSlow;
    public FMODAudioSource cursorTickFast;
    public FMODAudioSource changeTabTick;
    public FMODAudioSource changeFilterTick;
    public FMODAudioSource menuFocusChange;
    [Space(10)]

    // Crafting
    public FMODAudioSource craft;
    public FMODAudioSource hitClearCraftingQueue;
    public FMODAudioSource confirmClearCraftingQueue;
    public FMODAudioSource cancelClearCraftingQueue;
    public FMODAudioSource completeIntermediateCraftingQueueItem;
    public FMODAudioSource completeFinalCraftingQueueItem;
    [Space(10)]

    // StaticMachine Menu
    public FMODAudioSource inspectMachine;
    public FMODAudioSource exitInspectMachine;
    [Space(10)]

    // TransferUI Stuff
    public FMODAudioSource transferItems;
    public FMODAudioSource takeAllResources;
    [Space(10)]

    // Hotbar UI
    public FMODAudioSource navigateHotbarTick;
    public FMODAudioSource setHotbarEntry;
    [Space(10)]

    // Research Menu Stuff
    public FMODAudioSource selectResearch;
    [Obsolete] public FMODAudioSource researchUnlockAcquired;
    [Obsolete] public FMODAudioSource researchUnlockCompleted;
    [Space(10)]
    // MQ stuff
    public FMODAudioSource newQuest;
    [Obsolete] public FMODAudioSource completeQuest;
    public FMODAudioSource gainQuestPip;
    public FMODAudioSource rewardPopup;
    public FMODAudioSource menuSnapshot;

    // Unlocks
    [Space(10)]
    public FMODAudioSource techTreeBuildUp;
    public FMODAudioSource techTreeActivated;
    public FMODAudioSource techTreeDeactivated;
    [Space(10)]
    public FMODAudioSource productionTerminalTierUpgrade;
    public FMODAudioSource allPlayersProductionTerminalUpgrade;
    public FMODAudioSource carouselMenuChangeTick;

    // Tools
    [Header("Tools")]
    [Obsolete] public FMODAudioSource takeOutTool;
    [Obsolete] public FMODAudioSource putAwayTool;
    [Space(10)]
    public FMODAudioSource pickaxeSwing;
    [Obsolete] public FMODAudioSource pickaxeOreClang;
    public FMODAudioSource pickaxeUnbreakableClang;
    [Space(10)]
    [Obsolete] public FMODAudioSource resourceRadarPing;
    public FMODAudioSource radarResourceFound;

    [Space(10f)]
    [Header("Contextual SFX")]
    public List<ActionSoundTypeInfo> actionSoundTypeInfo;
    /// <summary>
    /// Built at runtime by SetupActionSoundTypeInfo from actionSoundTypeInfo; it stays null until
    /// that method has run.
    /// </summary>
    public Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>> actionSoundTypeLookup;

    [Header("Ambience")]
    [Obsolete] public AudioSource caveAmbience;




    /// <summary>
    /// Write-only: there is no getter, and each set goes straight to the named global parameter on
    /// the FMOD Studio system rather than to any single source.
    /// </summary>
    public float buildsmallProgress
    {
        set
        {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("buildSmall_progress", value);
        }
    }

    public float techTreeProgress
    {
        set
        {
            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("techTreeBuildup", value);
        }
    }


	/// <summary>
	/// Called before the first frame update
	/// </summary>
	public void Start()
    {
        SetupActionSoundTypeInfo();
    }

    public void Init()
    {
        SetupActionSoundTypeInfo();
    }

    public void SetupActionSoundTypeInfo()
    {
        // A new dictionary is created on every call, so a second call through Start or Init
        // discards the earlier lookup and builds the same content again from the list.
        actionSoundTypeLookup = new Dictionary<PlayerAction, Dictionary<SoundType, FMODAudioSource>>();
        for (int i = 0; i < actionSoundTypeInfo.Count; i++)
        {
            PlayerAction action = actionSoundTypeInfo[i]._action;
            // The first entry for an action wins, and later entries for the same action are
            // skipped.
            if (actionSoundTypeLookup.ContainsKey(action))
            {
                Debug.LogError("There are multiple entries for the same action in the ActionSoundTypeInfo list (at the PlayerAudio prefab)... that's not supported and will be ignored");
                continue;
            }

            ActionSoundTypeEntry[] entriesArr = actionSoundTypeInfo[i].entries;
            // An action skipped here never gets a key, so GetActionSoundType for it throws
            // KeyNotFoundException.
            if (entriesArr == null || entriesArr.Length == 0)
            {
                Debug.LogError("The ActionSoundTypeInfo for action '" + action + "' has no entries in its inner list");
                continue;
            }

            var newInfo = new Dictionary<SoundType, FMODAudioSource>();
            for (int x = 0; x < entriesArr.Length; x++)
            {
                SoundType sType = entriesArr[x].soundType;
                // Within one action the first source for a sound type is kept, and any later
                // duplicate is dropped.
                if (newInfo.ContainsKey(sType))
                {
                    Debug.LogError("There are multiple entries for the same action & sound combo in the ActionSoundTypeInfo list (at the PlayerAudio prefab)... that's not supported and will be ignored");
                    continue;
                }
                newInfo.Add(sType, entriesArr[x].soundSource);
            }

            actionSoundTypeLookup.Add(action, newInfo);
        }
    }

    /// <summary>
    /// Coroutine that raises volume from 0 to originalVolume over duration seconds, one step per
    /// frame; with duration 2, volume is about half after 1 second. With pitchShift, pitch moves
    /// from 1 - pitchBendAmount (0.7 by default) to originalPitch.
    /// </summary>
    [Obsolete]
    public IEnumerator FadeInAudioSource(AudioSource source, float duration, float originalVolume, bool pitchShift=false, float pitchBendAmount=0.3f, float originalPitch=1f)
    {
        float elapsed = 0;
        // When duration is zero or negative the loop never runs and the source is left untouched.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // On the last frame elapsed can pass duration, but Mathf.Lerp clamps t to 1, so the
            // volume ends exactly at originalVolume.
            source.volume = Mathf.Lerp(0, originalVolume, elapsed / duration);
            if (pitchShift) source.pitch = Mathf.Lerp(1-pitchBendAmount, originalPitch, elapsed / duration);
            yield return null;
        }
    }


    public FMODAudioSource GetActionSoundType(PlayerAction action, SoundType soundType)
    {
        // Both indexers throw KeyNotFoundException when the action or sound type was never
        // registered, and the call fails with NullReferenceException if setup has not run.
        return actionSoundTypeLookup[action][soundType];
    }
}
