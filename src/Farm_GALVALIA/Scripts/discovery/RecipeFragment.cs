/*
 * Recipe fragments are scan targets that are scanned faster and count as already scanned once any
 * IUnlockable component on the same GameObject reports that it no longer needs unlocking.
 * Otherwise both values come from the ScanTarget base. The serialized fields hold the unlock,
 * alternative rewards, a quest marker, per-scan databank entries and a variation index for each
 * fragment.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

public class RecipeFragment : ScanTarget
{
    /// <summary>
    /// Static, so one map is shared by every fragment instance. Nothing in this class adds to it.
    /// </summary>
    public static Dictionary<string, RecipeFragment> registry = new Dictionary<string, RecipeFragment>();
    public float scanDurationWithNoUnlock = 3f;
    
    [Header ("Recipe Fragments")]
    [EditInPrefabModeOnly]
    public Unlock _unlock;
    [EditInPrefabModeOnly]
    public List<FragmentReward> altRewards;
    
    [Header ("Scene Object Registry")]
    [ReadOnly]
    public string registeredID;

    public int chunkId;

    public bool _wasDetected = false;
    
    [Header ("Quest System")]
    [EditInPrefabModeOnly]
    [QuestMarker]
    public string questMarker;
    
    [Space(10)]
    [EditInPrefabModeOnly]
    public ThresholdDatabankEntry[] thresholdDatabankEntries;
    
    [Header ("Variations")]
    [EditInPrefabModeOnly]
    public VariationIndex variationIndex;
    
    /// <summary>
    /// Checks every IUnlockable component on this GameObject. The first one that no longer needs
    /// unlocking switches to scanDurationWithNoUnlock (3 seconds by default). With no such
    /// component, the base duration applies.
    /// </summary>
    override public float scanDuration
    {
        get
        {
            var uA = GetComponents(typeof(IUnlockable));
            foreach(var obj in uA)
            {
                IUnlockable unlockable = (IUnlockable)obj;
                if (!unlockable.CheckNeedsUnlocking())
                    return scanDurationWithNoUnlock;
            }
            return base.scanDuration;
        }
    }

    /// <summary>
    /// Uses the same test as scanDuration, so an already-unlocked fragment reports itself as
    /// scanned whatever the base class has recorded.
    /// </summary>
    public override bool alreadyScanned
    {
        get
        {
            var uA = GetComponents(typeof(IUnlockable));
            foreach(var obj in uA)
            {
                IUnlockable unlockable = (IUnlockable)obj;
                if (!unlockable.CheckNeedsUnlocking())
                    return true;
            }
            return base.alreadyScanned;
        }
    }

    public Unlock unlock
    {
        get { return _unlock; }
    }

    public bool wasDetected
    {
        get { return _wasDetected; }
    }
    
    /// <summary>
    /// Pairs a scan count with the databank entry tied to it.
    /// </summary>
    [Serializable]
    public class ThresholdDatabankEntry
    {
        public int scanNumber;
        public DatabankEntryData databankEntry;
    }
}
