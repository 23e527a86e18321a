using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Mirror;
using Voxeland5;
using UnityEngine.UI;
using GPUInstancer;

public class PlayerCheats : MonoBehaviour
{
    [Serializable]
    public class CheatBundle
    {
        [Serializable]
        public class ResourceBundle
        {
            public ResourceInfo resourceInfo;
            public int numResources;
        }
        public List<ResourceBundle> resources;
        public List<Unlock> unlocks;
    }
    [SerializeField] public List<CheatBundle> customCheats;

    // Hack flags
    [NonSerialized] public bool showMultiplayerDebugInfo;
    [NonSerialized] public bool infiniteCrafting;
    [NonSerialized] public bool disableResourceBlocking;

    [NonSerialized] public bool hideMachineLights; // Disables all the machine lights
    [NonSerialized] public bool hideMachineParticles; // Disables all the machine particles

    [NonSerialized] public bool ultraPickaxe;

    public enum MachineVisualsUpdateMode
    {
        Normal,
        NoGPUI, // Hides the GPUInstancer rendering of the machines
        NoVisualsUpdates, // Skips updating the visuals (static and GPUI) of the machines
        ForceStaticUpdates, // Forces the the update of static objects every visuals tick

        /// <summary>
        /// New modes belong above this entry so that it stays last.
        /// </summary>
        MAX_NUM_MODES,
    }
    [NonSerialized] public MachineVisualsUpdateMode machineVisualsUpdateMode = MachineVisualsUpdateMode.Normal;

    /// <summary>
    /// Increment and Decrement cycle through every value that Enum.GetValues returns, so any value
    /// added here joins the cycle; there is no trailing count entry to skip.
    /// </summary>
    public enum OverrideMode
    {
        None,
        ForceOn,
        ForceOff,
        AutoSet,
    }


    // Performance flags
    [NonSerialized] public bool disableStreamedGpuiProps;
    [NonSerialized] public bool disableStreamedRenderers;
    [NonSerialized] public bool disableStreamedLights;
    [NonSerialized] public bool disableStreamedColliders;
    [NonSerialized] public bool disableProductionTerminalDeco;
    [NonSerialized] public bool disableFacilityStaticObjects;
    [NonSerialized] public bool disableWaterfalls;
    [NonSerialized] public bool disableWater;


    [NonSerialized] public bool slowRailrunner;

    [NonSerialized] public float flySlowdown = 1;

    public enum VoxelandVisibilityMode
    {
        Normal,
        UseOcclusionAndFrustrumCulling,
        HideAllChunks,

        MAX_NUM_MODES,
    }
    [NonSerialized] public VoxelandVisibilityMode disableVoxelandVisibility = VoxelandVisibilityMode.Normal;
    [NonSerialized] public bool disableVoxelandVisibilityChange;

    public enum ScrollRectMode
    {
        Normal,
        DisableAll,
        
        MAX_NUM_MODES,
    }
    [NonSerialized] public ScrollRectMode disableScrollRects;

    public enum FreeCameraMode
    {
        Normal,
        Free,
        ScriptedAnimation,
    }
    [NonSerialized] public FreeCameraMode freeCameraMode;

    [NonSerialized] public bool maxPower;
    [NonSerialized] public float simSpeed;

    public PreScriptedCamSequence[] preScriptedSequences;

    [NonSerialized] public bool showDebugCoords;
    [NonSerialized] public bool fasterMole;
    [NonSerialized] public bool useLookInputSmoothing;
    [NonSerialized] public bool disableEncumbrance;

    public bool hasGrabbedScrollRects; //find my UI scroll elements after scene load

    public List<DeactivateStaticObjects> facilityObjectsToDeactivate =new List<DeactivateStaticObjects>();

    public List<DeactivateStaticObjects> prodTermObjectsToDeactivate = new List<DeactivateStaticObjects>();

    public List<DeactivateStaticObjects> waterObjectsToDeactivate = new List<DeactivateStaticObjects>();
    
    public ScrollRect[] scrollRects;

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    public void Update()
    {
        // Disable states are reapplied every frame for all subscribed objects.
        foreach (DeactivateStaticObjects item in facilityObjectsToDeactivate)
        {
            item.ApplyDisableState();
        }

        foreach (DeactivateStaticObjects item in prodTermObjectsToDeactivate)
        {
            item.ApplyDisableState();
        }

        foreach (DeactivateStaticObjects item in waterObjectsToDeactivate)
        {
            item.ApplyDisableState();
        }
    }

    public void SubscribeToCheat(DeactivateStaticObjects.CheatSubscription cheatSubscription, DeactivateStaticObjects obj)
    {
        // Contains keeps each list free of duplicates, and an object goes only into the list
        // matching its subscription.
        if (cheatSubscription == DeactivateStaticObjects.CheatSubscription.Facilities && !facilityObjectsToDeactivate.Contains(obj))
        {
            facilityObjectsToDeactivate.Add(obj);
        }
        else if(cheatSubscription == DeactivateStaticObjects.CheatSubscription.ProductionTerminal && !prodTermObjectsToDeactivate.Contains(obj))
        {
            prodTermObjectsToDeactivate.Add(obj);
        }
        else if(cheatSubscription == DeactivateStaticObjects.CheatSubscription.Water && !waterObjectsToDeactivate.Contains(obj))
        {
            waterObjectsToDeactivate.Add(obj);
        }
    }

    /// <summary>
    /// Toggles our camera between the Normal mode and the Free mode. Free mode lets you fly the camera around with WASD, mouse,
    /// and scroll wheel. 
    /// </summary>
    /// <param name="tryTeleport">If this is true, and this is a host calling this function, and there are clients connected,
    /// this instance tries to teleport all the clients to be right next to host.</param>
    public void ToggleFreeCameraMode(bool tryTeleport)
    {
        // Teleporting needs an active server with more than one connection; otherwise there is no
        // one to move.
        if (!NetworkServer.active)
            tryTeleport = false;
        else if (NetworkServer.connections.Count == 1)
            tryTeleport = false;
        // While paused, nothing toggles and no one is teleported.
        if (Player.instance.isPaused)
            return;
        var newMode = freeCameraMode == FreeCameraMode.Normal ? FreeCameraMode.Free : FreeCameraMode.Normal;
        SetFreeCameraMode(newMode);
        if (tryTeleport)
        {
            NetworkMapSharedClient.Instance.MoveRemotePlayersToHost();
        }
    }


    public void SetFreeCameraMode(FreeCameraMode newMode)
    {
        // Only leaving free mode is blocked in these states; switching to Free or
        // ScriptedAnimation always goes through.
        if ((PlayerState.instance.isInElevator || PlayerState.instance.isSpawning) && newMode == FreeCameraMode.Normal)
        {
            return; // When in an elevator, force the camera to be NOT free
        }
        else if (PlayerState.instance.inRailrunner && newMode == FreeCameraMode.Normal)
        {
            return; // When on a railrunner, force the camera to be NOT free
        }
        else if (PlayerState.instance.isInPod && newMode == FreeCameraMode.Normal)
        {
            return; // When on a pod, force the camera to be NOT free
        }
        freeCameraMode = newMode;
    }


    /// <summary>
    /// Finds the array of all ScrollRects in the scene and caches it in the variable scrollRects.
    /// </summary>
    public void FindAllScrollRects()
    {
        // Includes inactive objects, so panels hidden at scan time are still covered.
        scrollRects = FindObjectsOfType<ScrollRect>(true);
        hasGrabbedScrollRects = true;
    }


    /// <summary>
    /// Toggles whether or not all ScrollRects in the scene should be disabled.
    /// </summary>
    public void SetAllScrollRects(ScrollRectMode scrollRectMode)
    {
        // FindAllScrollRects must run first; until then the array is null and this throws.
        foreach (var scrollRect in scrollRects) { scrollRect.enabled = scrollRectMode != ScrollRectMode.DisableAll; }
    }

    [MessagePack.MessagePackObject]
    public struct PackedCheatData
    {
    }

    [NonSerialized] public List<int> adjustLootDropRatesA = new List<int>();
    [NonSerialized] public List<int> adjustLootDropRatesB = new List<int>();
}

public static class PlayerCheatExtensions
{
    public static void Increment(this ref PlayerCheats.OverrideMode me)
    {
        // Wraps past the last value: AutoSet (3) plus one gives 4 % 4 = 0, which is None.
        me = (PlayerCheats.OverrideMode)(((int)me + 1) % Enum.GetValues(typeof(PlayerCheats.OverrideMode)).Length);
    }
    public static void Decrement(this ref PlayerCheats.OverrideMode me)
    {
        var numVals = Enum.GetValues(typeof(PlayerCheats.OverrideMode)).Length;
        // Adding numVals before subtracting keeps the operand non-negative, since % keeps the sign
        // of its left side. None (0) gives (0 + 4 - 1) % 4 = 3, which is AutoSet.
        me = (PlayerCheats.OverrideMode)(((int)me + numVals - 1) % numVals);
    }
}
