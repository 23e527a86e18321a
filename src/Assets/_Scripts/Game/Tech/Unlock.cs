/*
 * Research node asset: its dependencies, scan count, tier, category and required cores are
 * authored here. Live progress sits in TechTreeState.unlockStates and is reached by reference
 * through GetUnlockState at this asset's uniqueId. The static helpers search GameDefines.unlocks.
 * CollectWhatUnlockRequires builds the reverse dependency list that TechTreeState.Init stores as
 * requirementFor.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using System;
using System.Runtime.CompilerServices;

public class Unlock : UniqueIdScriptableObject
{
	[Serializable]
	public struct RequiredCores
	{
		public ResearchCoreDefinition.CoreType type;
		public int number;
	}

	/// <summary>
	/// CoreTech follows NUM_CATEGORIES, so it falls outside the range TechTreeState uses for
	/// category-indexed lists.
	/// </summary>
	public enum TechCategory
	{
		Terraforming,
		Synthesis,
		Logistics,
		Transportation,
		Energy,
		Science,
		Construction,
		NUM_CATEGORIES,
		CoreTech,
	};

	public UnityEngine.Sprite categorySprite
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
		get
		{ return GameDefines.instance.techCategorySprites[(int)category]; }
	}

	[NonSerialized]
	public string displayName;
	public string displayNameHash;

	[NonSerialized]
	public string description;
	public string descriptionHash;
	public List<RequiredCores> coresNeeded = new List<RequiredCores>();

	public List<Unlock> dependencies;
	public Unlock dependency1;
	public Unlock dependency2;

	public Sprite sprite;
	public int numScansNeeded;
	public float treePosition;
	public TechCategory category;

	public float scanDuration;

	public TechTreeState.ResearchTier requiredTier;

    public bool isCoreTech;
    public int priority;
    public BuilderInfo associatedMachine;
    public ResearchCoreDefinition.CoreType associatedResourceType;

	[NonSerialized]
	public bool _isNew;

    /// <summary>
    /// Returns a ref into the shared array, so writes through it change the live state;
    /// TechTreeState.Init must have run.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref TechTreeState.UnlockState GetUnlockState()
	{
		var instance = TechTreeState.instance;
		return ref instance.unlockStates[uniqueId];
	}

	public bool isDebugTech;

	public static int QueuedUnlockID = -1;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Unlock GetUnlock(int unlockID)
	{
		var allUnlocks = GameDefines.instance.unlocks;
		for (int iter = 0; iter < allUnlocks.Count; ++iter)
		{
			if (allUnlocks[iter] != null && allUnlocks[iter].uniqueId == unlockID)
				return allUnlocks[iter];
		}
		return null;
	}

	/// <summary>
	/// Buckets the unlocks of one category by tier index. Gaps stay as empty lists, and unlocks
	/// without a single-bit tier are dropped: tiers 0 and 2 give three lists, the middle one empty.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<List<Unlock>> GetCategoryTechTree(TechCategory category)
	{
		var result = new List<List<Unlock>>();
		var allUnlocks = GameDefines.instance.unlocks;
		for (int iter = 0; iter < allUnlocks.Count; ++iter)
		{
			var other = allUnlocks[iter];
			if (other == null || other.category != category)
				continue;

			int tier = other.requiredTier.ToIndex();
			if (tier < 0)
				continue;

			while (result.Count <= tier)
				result.Add(new List<Unlock>());

			result[tier].Add(other);
		}

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetCatTierCount(TechCategory category)
	{
		return GetCategoryTechTree(category).Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanResearch()
	{
		var instance = TechTreeState.instance;
		ref var unlockState = ref instance.unlockStates[uniqueId];
		return !unlockState.isActive;
	}

	/// <summary>
	/// Passes once all required scans are done. An unlock needing no scans passes only if it was
	/// ever active or discovered.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsFullyScanned()
	{
		var instance = TechTreeState.instance;
		ref var unlockState = ref instance.unlockStates[uniqueId];
		int num = 0;
		if (unlockState.everActive ||
            unlockState.isDiscovered)
		{
			++num;
		}

		if (unlockState.scansRequired > 0)
		{
			++num;
		}

		return num > 0 && unlockState.scansCompleted >= unlockState.scansRequired;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearIsNew()
	{
		_isNew = false;
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetNew(bool newState)
	{
		_isNew = newState;
	}

	/// <summary>
	/// Shows only for undiscovered unlocks that need scans, report non-zero activation energy, and
	/// already have more than one scan done.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ShouldShowNotification()
	{
		var instance = TechTreeState.instance;
		ref var unlockState = ref instance.unlockStates[uniqueId];
		if (unlockState.isDiscovered)
			return false;

		if (GetActivationEnergy() == 0)
			return false;

		if (unlockState.scansRequired == 0)
			return false;

		// show new one only if we already found one previously
		if (unlockState.scansCompleted <= 1)
			return false;

		return true;
	}

	/// <summary>
	/// Sums GetActivationEnergy over the dependents that are active, recursing down the
	/// requirementFor chain; an unlock with no dependents gives 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetActivationEnergy()
	{
		var instance = TechTreeState.instance;
		ref var unlockState = ref instance.unlockStates[uniqueId];
		var numDepedents = unlockState.requirementFor?.Length ?? 0;
		if (numDepedents == 0)
			return 0;

		var energyUsed = 0;
		for (int iter = 0; iter < numDepedents; ++iter)
		{
			ref var dependentUnlockState = ref instance.unlockStates[unlockState.requirementFor[iter]];
			if (dependentUnlockState.isActive)
			{
				var dependentUnlock = dependentUnlockState.unlockRef;
				energyUsed += dependentUnlock.GetActivationEnergy();
			}
		}

		return energyUsed;
	}

	/// <summary>
	/// A linear scan over all unlocks for those that name this one as a dependency; Init calls it
	/// once per unlock.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int[] CollectWhatUnlockRequires()
	{
		var result = new List<int>();
		var allUnlocks = GameDefines.instance.unlocks;
		for (int iter = 0; iter < allUnlocks.Count; ++iter)
		{
			var other = allUnlocks[iter];
			if (other == null)
				continue;

			if (other.dependency1 == this || other.dependency2 == this || (other.dependencies != null && other.dependencies.Contains(this)))
				result.Add(other.uniqueId);
		}

		return result.ToArray();
	}
}
