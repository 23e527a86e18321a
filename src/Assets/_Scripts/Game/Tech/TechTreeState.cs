/*
 * Holds the research progress of one game. That covers a per-unlock UnlockState array indexed by
 * uniqueId, the available research tiers as bit flags, research core counts, and which resources
 * and recipes are known. Init builds all of it from GameDefines and must run first, because it
 * sets the static instance that Unlock.GetUnlockState reads. Scans go through ProcessScan, which
 * calls TryResearchTech once enough are done; activation grants upgrades and blueprints, consumes
 * cores and refreshes the known lists and machine trees. HandleEndOfFrame then broadcasts terminal
 * data over Mirror and clears the newly-discovered lists.
 */
using Mirror;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public partial class TechTreeState
{
    /// <summary>
    /// Bit flags, one per tier, so a set of tiers fits in one value; curTier and unlock
    /// requirements are tested with masks. ALL_TIERS is the union of all sixteen bits, 0xFFFF.
    /// </summary>
    [Flags]
    public enum ResearchTier
    {
        NONE = 0,
        Tier0 = 1 << 0,
        Tier1 = 1 << 1,
        Tier2 = 1 << 2,
        Tier3 = 1 << 3,
        Tier4 = 1 << 4,
        Tier5 = 1 << 5,
        Tier6 = 1 << 6,
        Tier7 = 1 << 7,
        Tier8 = 1 << 8,
        Tier9 = 1 << 9,
        Tier10 = 1 << 10,
        Tier11 = 1 << 11,
        Tier12 = 1 << 12,
        Tier13 = 1 << 13,
        Tier14 = 1 << 14,
        Tier15 = 1 << 15,

        ALL_TIERS = NONE |
                    Tier0 |
                    Tier1 |
                    Tier2 |
                    Tier3 |
                    Tier4 |
                    Tier5 |
                    Tier6 |
                    Tier7 |
                    Tier8 |
                    Tier9 |
                    Tier10 |
                    Tier11 |
                    Tier12 |
                    Tier13 |
                    Tier14 |
                    Tier15
    };

    /// <summary>
    /// Per-unlock progress. Keys 0 to 9 are what MessagePack serialises; the IgnoreMember fields
    /// are asset links and lists that Init rebuilds from GameDefines.
    /// </summary>
    [Serializable]
    [MessagePack.MessagePackObject]
    public struct UnlockState
    {
        [MessagePack.Key(0)]
        public int scansCompleted;
        [MessagePack.Key(1)]
        public VariationIndex variationScansCompleted;
        [MessagePack.Key(2)]
        public int scansRequired;
        [MessagePack.Key(3)]
        public bool exists;
        [MessagePack.Key(4)]
        public bool isDiscovered;
        [MessagePack.Key(5)]
        public bool isActive;
        [MessagePack.Key(6)]
        public bool everActive;
        [MessagePack.Key(7)]
        public int[] dependencies;
        [MessagePack.Key(8)]
        public int[] requirementFor;
        [MessagePack.Key(9)]
        public TechTreeState.ResearchTier tier;

        [MessagePack.IgnoreMember]
        public Unlock unlockRef;

        // Make these full members rather than reference for better cache coherency
        [MessagePack.IgnoreMember]
        public List<ResourceInfo> unlockedResources;
        [MessagePack.IgnoreMember]
        public List<SchematicsRecipeData> unlockedRecipes;
        [MessagePack.IgnoreMember]
        public List<UpgradeInfo> unlockedUpgrades;

        /// <summary>
        /// Zeroes every field and then allocates fresh lists, so after Reset the three unlocked
        /// lists are empty but never null. Init relies on this when it fills them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Zero overall struct memory.
            this = default;

            unlockedUpgrades = new List<UpgradeInfo>();
            unlockedResources = new List<ResourceInfo>();
            unlockedRecipes = new List<SchematicsRecipeData>();
        }
    }

    public enum Status
    {
        Normal,
        Replacing
    };

    /// <summary>
    /// GetUnlockNodeStatusWithId produces only Active, Blocked and Inactive.
    /// </summary>
    public enum UnlockNodeStatus
    {
        Inactive,
        Active,
        Blocked,
        Activating,
        Deactivating
    };

	/// <summary>
	/// Set by Init. Unlock.GetUnlockState and the other Unlock helpers read live progress through
	/// it.
	/// </summary>
	public static TechTreeState instance;

	public static float[] coreEffiencyMultipliers = { 0.1f, 0.2f, 0.35f, 0.65f, 1.0f, 2.0f, 3.0f, 4.0f };

	/// <summary>
	/// Union of the tier bits that are available; HasTier tests against it.
	/// </summary>
	public ResearchTier curTier;
	public int freeCores;
	public float freeCoresAssembling;
	public float freeCoresMining;
	public float freeCoresPowerOutput;
	public float freeCoresSmelting;
	public float freeCoresThreshing;
	/// <summary>
	/// Indexed by core type. NumCoresAvailable subtracts the used count from the total, or from
	/// freeCores for non-specific types.
	/// </summary>
	public List<int> totalResearchCores;
	public List<int> usedResearchCores;
	public HashSet<Unlock> unlockedTechs;

    /// <summary>
    /// Indexed by Unlock.uniqueId, one entry per unlock in GameDefines.
    /// </summary>
    public UnlockState[] unlockStates;

	/// <summary>
	/// Indexed by resource or recipe uniqueId. RefreshKnownResources derives knownResources and
	/// knownRecipes from these arrays.
	/// </summary>
	public bool[] knownResourcesArray;
	public bool[] knownRecipesArray;
	public List<SchematicsRecipeData> newlyDiscoveredRecipes;
	public List<ResourceInfo> knownResources;
	public List<SchematicsRecipeData> knownRecipes;
	public HashSet<SchematicsSubHeader>[] knownRecipeHeaders;

	/// <summary>
	/// One list of unlock ids per TechCategory below NUM_CATEGORIES. Respec and the bulk unlock
	/// methods walk it, so unlocks whose category lies past NUM_CATEGORIES are never reached by
	/// them.
	/// </summary>
	public List<List<int>> categoryMapping;

	/// <summary>
	/// Single-bit tiers, one per tech tier sprite, in ascending order; HandleEndOfFrame walks it.
	/// </summary>
	public List<ResearchTier> tierList;

    public List<int> coreTechIndices;

    /// <summary>
    /// Resources marked known since the last HandleEndOfFrame, used for the isNew flag;
    /// RefreshKnownResources also empties it.
    /// </summary>
    public readonly List<ResourceInfo> _newlyDiscoveredResources = new();

	/// <summary>
	/// Builds all state from GameDefines and sets instance first, because the later steps (tier
	/// marking, UnlockAllTech) reach state through Unlock.GetUnlockState. Each unlock's uniqueId
	/// must lie below the unlock count, since it indexes unlockStates directly.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init()
	{
		instance = this;
		var dataObj = GameDefines.instance;

		int numCoreTypes = dataObj.coreTypes.Count;

		totalResearchCores = new List<int>();
		usedResearchCores = new List<int>();
		for (int i = 0; i < numCoreTypes; i++) {
			totalResearchCores.Add(0);
			usedResearchCores.Add(0);
		}

		freeCores = dataObj.startingDataCores;
		freeCoresMining = dataObj.startingMiningCore;
		freeCoresSmelting = dataObj.startingSmeltingCore;
		freeCoresAssembling = dataObj.startingAssemblingCore;
		freeCoresPowerOutput = dataObj.startingPowerCore;
		freeCoresThreshing = dataObj.startingThreshingCore;

		var allUnlocks = dataObj.unlocks;
		int numUnlocks = allUnlocks.Count;

        unlockStates = new UnlockState[numUnlocks];

        categoryMapping = new List<List<int>>();
		for(int i = 0; i < (int)Unlock.TechCategory.NUM_CATEGORIES; ++i)
		{
			categoryMapping.Add(new List<int>());
		}

		for(int techIter = 0; techIter < numUnlocks; ++techIter)
		{
			var unlock = allUnlocks[techIter];
			unlock.displayName = unlock.displayNameHash.Loc();

            // Reset must run before the upgrade, resource and recipe loops below, which append to
            // the lists it creates.
            ref var state = ref unlockStates[unlock.uniqueId];

            state.Reset();
            state.scansCompleted = 0;
            state.variationScansCompleted = VariationIndex.Variation_1;
			state.scansRequired = unlock.numScansNeeded;
			// Zero-scan unlocks are flagged as not existing, and CanResearchTech rejects them.
			state.exists = unlock.numScansNeeded > 0;
			state.dependencies = FindDependenciesForUnlock(unlock);
			state.isDiscovered = false;
			state.isActive = false;
            state.everActive = false;
			state.requirementFor = unlock.CollectWhatUnlockRequires();
			state.tier = unlock.requiredTier;

            state.unlockRef = unlock;

            // CoreTech sits after NUM_CATEGORIES in the enum, so such unlocks stay out of
            // categoryMapping.
            if (unlock.category < Unlock.TechCategory.NUM_CATEGORIES)
                categoryMapping[(int)unlock.category].Add(unlock.uniqueId);
		}

        var allUpgrades = dataObj.upgrades;
        int numUpgrades = allUpgrades.Count;

        // Attaches each upgrade, resource and recipe to the unlock that grants it. Entries with no
        // unlock are skipped, so research never grants them.
        for (int upgradeIter = 0; upgradeIter < numUpgrades; ++upgradeIter)
        {
            var upgrade = allUpgrades[upgradeIter];
            if (upgrade.unlock == null)
                continue;

            var unlockId = upgrade.unlock.uniqueId;

            ref var state = ref unlockStates[unlockId];
            state.unlockedUpgrades.Add(upgrade);
        }

        var allResources = dataObj.resources;
        int numResources = allResources.Count;

        for (int resIter = 0; resIter < numResources; ++resIter)
        {
            var res = allResources[resIter];
            if (res.unlock == null)
                continue;

            var unlockId = res.unlock.uniqueId;

            ref var state = ref unlockStates[unlockId];

            state.unlockedResources.Add(res);
        }

        var allRecipes = dataObj.schematicsRecipeEntries;
        int numRecipes = allRecipes.Count;

        for (int recipeIter = 0; recipeIter < numRecipes; ++recipeIter)
        {
            var recipe = allRecipes[recipeIter];
            if (recipe.unlock == null)
                continue;

            var unlockId = recipe.unlock.uniqueId;

            ref var state = ref unlockStates[unlockId];

            state.unlockedRecipes.Add(recipe);
        }

        unlockedTechs = new HashSet<Unlock>();

        knownResources = new List<ResourceInfo>();
        knownResourcesArray = new bool[dataObj.resources.Count];
        knownRecipes = new List<SchematicsRecipeData>();
        knownRecipesArray = new bool[dataObj.schematicsRecipeEntries.Count];
        newlyDiscoveredRecipes = new List<SchematicsRecipeData>();
        coreTechIndices = new List<int>();

        tierList = new List<ResearchTier>();
        // Reused if it already exists, but cleared, so names from an earlier Init don't survive;
        // TieTierToTerminalName fills it.
        tierToTerminalNameDict ??= new ();
        tierToTerminalNameDict.Clear();

        // One flag per tier sprite: three sprites yield Tier0, Tier1 and Tier2.
        for (int i = 0; i < dataObj.techTierSprites.Count; ++i)
        {
            tierList.Add((ResearchTier)(1 << i));
        }

        // Adds zero cores for each core type, so the only effect is one UI refresh request per
        // type.
        for (int i = 0; i < dataObj.researchCoreSprites.Count; ++i)
        {
            MarkResearchCoresAvailable((ResearchCoreDefinition.CoreType)i, 0);
        }

        // The loop is inclusive: startingTier 2 makes Tier0, Tier1 and Tier2 available, and each
        // call discovers the unlocks of that tier.
        curTier = ResearchTier.NONE;
        int maxStartingTier = dataObj.startingTier;
        for (int iter = 0; iter <= maxStartingTier; ++iter)
        {
            MarkResearchTiersAvailable((ResearchTier)(1 << iter));
        }

        // For zones (testing scene + anything else after zero) we auto-unlock everything since we don't use the tech tree
        // and people like to see everything in the field guide
        var scene = SceneManager.GetActiveScene();
        // Runs after the starting tiers are set, because UnlockAllTech only takes unlocks whose
        // tier is already held.
        if (scene.buildIndex > 0)
        {
            UnlockAllTech();
        }

        // Builds knownResources, knownRecipes and the recipe headers from the bool arrays filled
        // during discovery.
        RefreshKnownResources();
    }

	/// <summary>
	/// Copies progress into another state. Lists, arrays and sets get new containers, so resizing
	/// one state's collections doesn't affect the other. The destination's derived known lists are
	/// then rebuilt.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyTo(ref TechTreeState destState)
	{
		destState.curTier = curTier;
		destState.freeCores = freeCores;
		destState.freeCoresAssembling = freeCoresAssembling;
		destState.freeCoresMining = freeCoresMining;
		destState.freeCoresPowerOutput = freeCoresPowerOutput;
		destState.freeCoresSmelting = freeCoresSmelting;
		destState.freeCoresThreshing = freeCoresThreshing;
		destState.totalResearchCores = new List<int>(totalResearchCores);
		destState.usedResearchCores = new List<int>(usedResearchCores);
		destState.unlockStates = ReadExtensions.ArrayClone(unlockStates);
		destState.knownResourcesArray = ReadExtensions.ArrayClone(knownResourcesArray);
		destState.knownRecipesArray = ReadExtensions.ArrayClone(knownRecipesArray);
		destState.knownResources = new List<ResourceInfo>(knownResources);
		destState.knownRecipes = new List<SchematicsRecipeData>(knownRecipes);
		destState.knownRecipeHeaders = ReadExtensions.ArrayClone(knownRecipeHeaders);
        destState.coreTechIndices = new List<int>(coreTechIndices);
        destState._newlyDiscoveredResources.Clear();
		destState._newlyDiscoveredResources.AddRange(_newlyDiscoveredResources);
		destState.newlyDiscoveredRecipes = new List<SchematicsRecipeData>();
		destState.newlyDiscoveredRecipes.AddRange(newlyDiscoveredRecipes);
        destState.unlockedTechs = new HashSet<Unlock>();
        foreach (var unlock in unlockedTechs)
	    {
            destState.unlockedTechs.Add(unlock);
	    }

        destState.RefreshKnownResources();
    }

	/// <summary>
	/// Hands the live lists and arrays to the save object without copying, so the save object and
	/// this state share them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void WriteSaveState(SaveState.TechTreeSaveInfo saveState)
	{
		saveState.curTier = curTier;
		saveState.freeCores = freeCores;
		saveState.freeCoresAssembling = freeCoresAssembling;
		saveState.freeCoresMining = freeCoresMining;
		saveState.freeCoresPowerOutput = freeCoresPowerOutput;
		saveState.freeCoresSmelting = freeCoresSmelting;
		saveState.freeCoresThreshing = freeCoresThreshing;
		saveState.totalResearchCores = totalResearchCores;
		saveState.usedResearchCores = usedResearchCores;
		saveState.unlockStates = unlockStates;
        // Scan progress is also packed as int pairs: slot 2i holds scansCompleted and slot 2i+1
        // the variation mask, so unlock 3 uses slots 6 and 7.
        saveState.unlockStateInts = new int[unlockStates.Length * 2];
        for (int iter = 0; iter < unlockStates.Length; ++iter)
        {
            saveState.unlockStateInts[iter * 2 + 0] = unlockStates[iter].scansCompleted;
            saveState.unlockStateInts[iter * 2 + 1] = (int)unlockStates[iter].variationScansCompleted;
        }

        saveState.knownResourcesArray = knownResourcesArray;
		saveState.knownRecipesArray = knownRecipesArray;
		saveState.newlyDiscoveredRecipes = newlyDiscoveredRecipes;
		saveState.knownRecipeHeaders = knownRecipeHeaders;
        saveState.coreTechIndices = coreTechIndices;
	}

	/// <summary>
	/// Loads on top of an Init-built state. unlockStates keeps its own layout and takes only the
	/// three flags, for the indices both arrays have. Optional fields left null in the save keep
	/// their current values.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReadSaveState(SaveState.TechTreeSaveInfo saveState)
	{
		curTier = saveState.curTier;
		freeCores = saveState.freeCores;
		freeCoresAssembling = saveState.freeCoresAssembling;
		freeCoresMining = saveState.freeCoresMining;
		freeCoresPowerOutput = saveState.freeCoresPowerOutput;
		freeCoresSmelting = saveState.freeCoresSmelting;
		freeCoresThreshing = saveState.freeCoresThreshing;
		totalResearchCores = saveState.totalResearchCores;
		usedResearchCores = saveState.usedResearchCores;
		for (int iter = 0; saveState.unlockStates != null && iter < Math.Min(unlockStates.Length, saveState.unlockStates.Length); ++iter)
		{
			unlockStates[iter].isDiscovered = saveState.unlockStates[iter].isDiscovered;
			unlockStates[iter].isActive = saveState.unlockStates[iter].isActive;
			unlockStates[iter].everActive = saveState.unlockStates[iter].everActive;
		}
        newlyDiscoveredRecipes = saveState.newlyDiscoveredRecipes ?? newlyDiscoveredRecipes;

        // Scan counts are applied only when the packed array matches this unlock count exactly;
        // otherwise the counts from Init stay.
        if (unlockStates.Length * 2 == saveState.unlockStateInts.Length)
        {
            for (int iter = 0; iter < unlockStates.Length; ++iter)
            {
                unlockStates[iter].scansCompleted = saveState.unlockStateInts[iter * 2 + 0];
                unlockStates[iter].variationScansCompleted = (VariationIndex)saveState.unlockStateInts[iter * 2 + 1];
            }
        }

        knownResourcesArray = saveState.knownResourcesArray;
		knownRecipesArray = saveState.knownRecipesArray;
		knownRecipeHeaders = saveState.knownRecipeHeaders ?? knownRecipeHeaders;
        coreTechIndices = saveState.coreTechIndices;

        // Rebuilds the derived lists from the loaded bool arrays.
        RefreshKnownResources();
    }

	/// <summary>
	/// Ids must be in range of the arrays; there is no bounds check.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsResourceKnown(int resId)
	{
		return knownResourcesArray[resId];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsRecipeKnown(int recipeId)
	{
		return knownRecipesArray[recipeId];
	}

	/// <summary>
	/// Stops at the first unknown entry; an empty list counts as all known.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool AllResourcesKnown(IList<ResourceInfo> resources)
	{
		var num = resources.Count;
		for(int iter = 0; iter < num; ++iter)
		{
			if(!IsResourceKnown(resources[iter]))
				return false;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool AllRecipesKnown(IList<SchematicsRecipeData> recipesList)
	{
		var num = recipesList.Count;
		for(int iter = 0; iter < num; ++iter)
		{
			if(!IsRecipeKnown(recipesList[iter]))
				return false;
		}

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsResourceKnown(ResourceInfo info)
	{
		return IsResourceKnown(info.uniqueId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsRecipeKnown(SchematicsRecipeData info)
	{
		return IsRecipeKnown(info.uniqueId);
	}

    /// <summary>
    /// supportedVariations lists opt-outs; a null or empty list means every variant is available. A
    /// variant that is not redacted is matched with a trailing '!' and a redacted one by its plain
    /// name. So a non-redacted variant named A is excluded by the entry "A!".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsVariantAvailable(BuilderInfo info, int variationIndex)
    {
        if (info.supportedVariations == null || info.supportedVariations.Count == 0)
            return true;

        // supportedVariations is "opt out" while we want "opt in" here,
        // because we want all templates from the editor to just be automatically included in the game
        // until someone "opts-out" by specifying an item in supportedVariations (after editing in the inspector)

        GetSupportedVariant(info, variationIndex, out var variant);
        var supportEntry = !variant.isRedacted ? $"{variant.name}!" : variant.name;

        var containsOptOut = info.supportedVariations.Contains(supportEntry);
        return !containsOptOut;
    }

    /// <summary>
    /// An index at or past numVariations yields a default VariationData.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetSupportedVariant(BuilderInfo info, int variationIndex, out BuilderInfo.VariationData variant)
    {
        variant = variationIndex < info.numVariations ? info.variationData[variationIndex] : default;
    }

    /// <summary>
    /// Tests bitmask containment: with Variation_1 and Variation_3 scanned, asking for Variation_1
    /// returns true and Variation_1|Variation_2 returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsVariantAvailable(in Unlock unlock, VariationIndex variantIndex)
    {
        var stateIndex = unlock.GetUnlockState().variationScansCompleted;
        var scansCompleted = (stateIndex & variantIndex) == variantIndex;
        return scansCompleted;
    }

    /// <summary>
    /// A builder with a fixed supportedIndex returns it unchanged. With the ALL_VARIATIONS sentinel
    /// and a non-empty opt-out list, it returns the lowest index not opted out, or else the
    /// sentinel.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetFirstAvailableVariationIndex(BuilderInfo info)
    {
        var index = info.supportedIndex;
        if (index == BuilderInfo.ALL_VARIATIONS)
        {
            if (info.supportedVariations == null || info.supportedVariations.Count == 0)
                return BuilderInfo.ALL_VARIATIONS;

            for (int i = 0; i < BuilderInfo.ALL_VARIATIONS; ++i)
            {
                if (IsVariantAvailable(info, i))
                {
                    return i;
                }
            }

            return BuilderInfo.ALL_VARIATIONS;
        }

        return index;
    }

    /// <summary>
    /// Rebuilds derived data from the bool arrays in GameDefines order. It empties
    /// _newlyDiscoveredResources, while newlyDiscoveredRecipes is left as it was.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshKnownResources()
	{
		var dataObj = GameDefines.instance;

		int numResources = dataObj.resources.Count;

		_newlyDiscoveredResources.Clear();
		knownResources.Clear();

        for (int iter = 0; iter < numResources; ++iter)
        {
            var resource = dataObj.resources[iter];
            var id = resource.uniqueId;

            if (knownResourcesArray[id])
            {
                knownResources.Add(resource);
            }
        }

		knownRecipes.Clear();

        int numAllRecipes = dataObj.schematicsRecipeEntries.Count;
        for (int iter = 0; iter < numAllRecipes; ++iter)
        {
            var recipe = dataObj.schematicsRecipeEntries[iter];
            if (knownRecipesArray[recipe.uniqueId])
            {
                knownRecipes.Add(recipe);
            }
        }

        // Existing header sets are cleared in place rather than dropped, so a loaded array keeps
        // its length.
        if (knownRecipeHeaders != null) {
			for (int iter = 0; iter < knownRecipeHeaders.Length; ++iter) {
				var cat = knownRecipeHeaders[iter];
				if (cat == null)
					continue;

				cat.Clear();
			}
		}

		var categories = dataObj.schematicsCategories;
		int numSchematicCategories = categories.Count;

        // Only allocated when none exists; a loaded array keeps the length it was saved with.
        knownRecipeHeaders ??= new HashSet<SchematicsSubHeader>[numSchematicCategories];

        for (int iter = 0; iter < knownRecipes.Count; ++iter)
        {
            var recipe = knownRecipes[iter];
            var cat = (int)recipe.category;
            // A recipe whose category lies past the configured schematics categories is logged and
            // left out of the headers, though it stays in knownRecipes.
            if (cat >= numSchematicCategories)
            {
                Debug.LogWarning($"Category {recipe.category} ({cat}) isn't included in the schematics categories, while registering recipe {recipe.name}");
                continue;
            }
            
            for (int headIter = 0; headIter < recipe.subHeaders.Count; ++headIter)
            {
                ref var knownCats = ref knownRecipeHeaders[cat];
                knownCats ??= new HashSet<SchematicsSubHeader>();

                knownCats.Add(recipe.subHeaders[headIter]);
            }
        }

		// Each set is rebuilt with its headers inserted in ascending priority order.
		if (knownRecipeHeaders != null) {
			for (int iter = 0; iter < knownRecipeHeaders.Length; ++iter) {
				var cat = knownRecipeHeaders[iter];
				if (cat == null)
					continue;

				var newCat = new HashSet<SchematicsSubHeader>(cat.OrderBy(x => x.priority));
				knownRecipeHeaders[iter] = newCat;
			}
		}
    }

    /// <summary>
    /// Terminal sorts the sprites as needed, so this is just assuming the sprites are defined in the order of tiers
    /// </summary>
    public List<string> tierToTerminalNameDict;

    /// <summary>
    /// Returns null for a tier with no single-bit index or with no registered name.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string TerminalNameOfTier(ResearchTier tier)
    {
        var index = tier.ToIndex();
        if (tierToTerminalNameDict == null || index < 0 || index >= tierToTerminalNameDict.Count)
            return null;

        return tierToTerminalNameDict[index];
    }

    /// <summary>
    /// Compares enum values numerically over unlockedTechs, so the highest single-bit tier wins; an
    /// empty set gives NONE.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResearchTier GetMaxDiscoveredTier()
    {
        var result = ResearchTier.NONE;
        foreach(var unlock in unlockedTechs) {
            if (unlock.requiredTier > result)
                result = unlock.requiredTier;
        }

        return result;
    }

    /// <summary>
    /// Activates without the scan, tier, dependency and core checks of TryResearchTech and without
    /// marking cores used, then refreshes. Returns false if the unlock is already active.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnlockTech(int unlockId, bool drawPower)
	{
		var didUnlockNew = UnlockTechWithoutRefresh(unlockId, drawPower);
		RefreshDataPostTechChange();

		return didUnlockNew;
    }

	/// <summary>
	/// Batch variant: callers activating many unlocks can skip the refresh here and call
	/// RefreshDataPostTechChange once at the end.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool UnlockTechWithoutRefresh(int unlockId, bool drawPower)
	{
		ref var unlockState = ref unlockStates[unlockId];
		if (unlockState.isActive)
			return false;

		var unlockInfo = GameDefines.instance.unlocks[unlockId];
		return MarkTechAsActive(unlockInfo, drawPower);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool DeactivateTech(int unlockId)
	{
		var didDeactivateTech = DeactivateTechWithoutRefresh(unlockId);
		RefreshDataPostTechChange();

		return didDeactivateTech;
	}

	/// <summary>
	/// Returns the cores listed in coresNeeded by marking negative usage, and signals Deactivate
	/// for the associated machine. Upgrades granted on first activation are not disabled.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool DeactivateTechWithoutRefresh(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];
        if (!unlockState.isActive)
			return false;


		unlockState.isActive = false;

		var unlockInfo = GameDefines.instance.unlocks[unlockId];
		foreach (var cores in unlockInfo.coresNeeded)
			MarkResearchCoresUsed(cores.type, -cores.number);

		GameState.ProcessCustomOutputState(unlockInfo.associatedMachine, UnlockOutputState.State.Deactivate);
		
		return true;
    }

	/// <summary>
	/// Rebuilds the known lists, then hard-refreshes every machine tree. The WithoutRefresh
	/// variants let a batch run this only once.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshDataPostTechChange()
	{
		RefreshKnownResources();

		foreach (var tree in TechTreeManager.singleton.machineTrees)
		{
            tree.HardRefresh();
		}
    }

	/// <summary>
	/// Every bit of tier must be held; NONE always passes because 0 &amp; x is 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasTier(ResearchTier tier)
	{
		return (curTier & tier) == tier;
	}

	/// <summary>
	/// Adds to both the per-type total and the shared freeCores pool.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkResearchCoresAvailable(ResearchCoreDefinition.CoreType type, int number)
	{
		totalResearchCores[(int)type] += number;
		freeCores += number;

        MachineUIManager.instance.RequestRefresh();
	}

	/// <summary>
	/// The bits are ORed in before the quitting check, so a tier is recorded even during shutdown,
	/// when discovery is skipped. An unlock is discovered when its requiredTier holds every bit of
	/// tierLevel.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkResearchTiersAvailable(ResearchTier tierLevel)
	{
		curTier |= tierLevel;

        if (GameState.isQuitting)
            return;

		var allUnlocks = GameDefines.instance.unlocks;
		for (int iter = 0; iter < allUnlocks.Count; ++iter)
		{
            var u = allUnlocks[iter];
			if (u && (u.requiredTier & tierLevel) == tierLevel)
			{
				MarkUnlockResearched(allUnlocks[iter]);
			}
		}
	}

	/// <summary>
	/// isDiscovered makes this run only once per unlock. It marks the unlock's recipes and
	/// resources as newly known and flags the unlock asset as new. On the host it also broadcasts
	/// the unlock id.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkUnlockResearched(Unlock u)
	{
		ref var unlockState = ref u.GetUnlockState();
		if (unlockState.isDiscovered)
		{
			return;
		}

		unlockState.isDiscovered = true;

        MachineUIManager.instance.RequestRefresh();

        var recipes = unlockState.unlockedRecipes;
		if(recipes != null)
		{
			for(int iter = 0; iter < recipes.Count; ++iter)
			{
				MarkRecipeAsKnown(recipes[iter], true);
			}
		}

		var resources = unlockState.unlockedResources;
		if(resources != null)
		{
			for(int iter = 0; iter < resources.Count; ++iter)
			{
				MarkResourceAsKnown(resources[iter], true);
			}
		}

		u._isNew = true;

		if (NetworkConnector.IsHost)
		{
			MessagingManager.instance.RpcTechUpdated(u.uniqueId);
		}
    }

    /// <summary>
    /// Already-known recipes are ignored, so each appears at most once in newlyDiscoveredRecipes
    /// between clears.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkRecipeAsKnown(SchematicsRecipeData recipe, bool isNew)
	{
		if (knownRecipesArray[recipe.uniqueId])
			return;

		knownRecipesArray[recipe.uniqueId] = true;
		if (isNew)
			newlyDiscoveredRecipes.Add(recipe);
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public void MarkResourceAsKnown(ResourceInfo resource, bool isNew)
	{
		if (knownResourcesArray[resource.uniqueId])
			return;

		knownResourcesArray[resource.uniqueId] = true;
		if (isNew)
			_newlyDiscoveredResources.Add(resource);
	}

    /// <summary>
    /// Counts a scan only for unlocks that need scans. Once the count reaches the requirement,
    /// research is attempted on every scan: with 3 required, the third and any later scans call
    /// TryResearchTech.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool ProcessScan(int unlockId)
	{
		var didResearchUnlock = false;

		ref var unlockState = ref unlockStates[unlockId];
		if (unlockState.scansRequired > 0)
		{
			unlockState.scansCompleted++;
		}

		if (ScanContributesToTechUnlock(unlockState.scansCompleted, unlockState.scansRequired)
            && TryResearchTech(unlockId))
		{
			didResearchUnlock = true;
		}

		return didResearchUnlock;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ProcessScanWithAllVariations(int unlockId)
    {
        var varIndex = VariationIndex.Variation_1 | VariationIndex.Variation_2 | VariationIndex.Variation_3 | VariationIndex.Variation_4 | VariationIndex.Variation_5;
        var result = ProcessScan(unlockId, varIndex);
        return result;
    }

    /// <summary>
    /// Same as ProcessScan, but also ORs the scanned variation into the mask that
    /// IsVariantAvailable reads.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ProcessScan(int unlockId, VariationIndex varIndex)
    {
        var didResearchUnlock = false;

        ref var unlockState = ref unlockStates[unlockId];
        if (unlockState.scansRequired > 0)
        {
            unlockState.scansCompleted ++;
            unlockState.variationScansCompleted |= varIndex;
        }

        if (ScanContributesToTechUnlock(unlockState.scansCompleted, unlockState.scansRequired)
            && TryResearchTech(unlockId))
        {
            didResearchUnlock = true;
        }

        return didResearchUnlock;
    }

    /// <summary>
    /// Returns false for zero-scan unlocks whatever the count, since 0 &gt;= 0 would otherwise
    /// pass.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ScanContributesToTechUnlock(int scansCompleted, int scansRequired)
    {
        return scansCompleted >= scansRequired && scansRequired > 0;
    }

    /// <summary>
    /// True only for single-scan unlocks that are neither discovered nor active.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool WouldGiveRewards(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];
		// NOTE: this doesn't increment the count, because we already call scan the first time we attempt to scan
		var wouldContribute =
            !unlockState.isDiscovered
		    && !unlockState.isActive
		    && unlockState.scansRequired == 1;

        return wouldContribute;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsUnlockActive(int unlockId)
    {
        return unlockStates[unlockId].isActive;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsUnlockDiscovered(int unlockId)
    {
        return unlockStates[unlockId].isDiscovered;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsUnlockActiveOrDiscovered(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];
        return unlockState.isDiscovered || unlockState.isActive;
	}

    /// <summary>
    /// Always Normal; Replacing is not produced in this code.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Status GetCurrentTechStatus()
    {
        return Status.Normal;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsUnlockReplacer(int unlockId)
    {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetUnlockThisUnlockIsReplacing(int unlockId)
    {
        return -1;
    }

    /// <summary>
    /// Active takes precedence over Blocked; Activating and Deactivating are never returned here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public UnlockNodeStatus GetUnlockNodeStatusWithId(int unlockId)
    {
        if (IsUnlockActive(unlockId))
            return UnlockNodeStatus.Active;

        if (HasInactiveDependencies(unlockId))
            return UnlockNodeStatus.Blocked;

        return UnlockNodeStatus.Inactive;
    }

    /// <summary>
    /// Blocked becomes "BLOCKED".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetTextForUnlockNodeStatus(UnlockNodeStatus status)
    {
        return status.ToString().ToUpper();
    }

    /// <summary>
    /// True when any active unlock in the category has exactly this tier value. CoreTech and other
    /// categories past NUM_CATEGORIES never qualify.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanRespec(Unlock.TechCategory category, ResearchTier tier)
    {
        if (category >= Unlock.TechCategory.NUM_CATEGORIES)
            return false;

        var unlockIds = categoryMapping[(int)category];
        for (int iter = 0; iter < unlockIds.Count; ++iter)
        {
            ref var unlockState = ref unlockStates[unlockIds[iter]];
            if (unlockState.isActive && unlockState.tier == tier)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Deactivates every unlock in the category at that tier; inactive ones are no-ops. Pass
    /// refresh as false when batching several respecs, then refresh once afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitiateRespec(Unlock.TechCategory category, ResearchTier tier, bool refresh)
    {
        if (category >= Unlock.TechCategory.NUM_CATEGORIES)
            return;

        var unlockIds = categoryMapping[(int)category];
        for (int iter = 0; iter < unlockIds.Count; ++iter)
        {
            if (unlockStates[unlockIds[iter]].tier == tier)
                DeactivateTechWithoutRefresh(unlockIds[iter]);
        }

        if (refresh)
            RefreshDataPostTechChange();
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasInactiveDependencies(Unlock u)
	{
		ref var unlockState = ref u.GetUnlockState();
		return HasInactiveDependencies(unlockState.dependencies);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasInactiveDependencies(int unlockId)
    {
        ref var unlockState = ref unlockStates[unlockId];
        return HasInactiveDependencies(unlockState.dependencies);
    }

    /// <summary>
    /// An unlock with no dependencies is never blocked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	bool HasInactiveDependencies(int[] dependencies)
	{
		for (int iter = 0; iter < dependencies.Length; ++iter)
		{
			ref var unlockState = ref unlockStates[dependencies[iter]];
            if (!unlockState.isActive)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Active unlocks never qualify. A discovered one qualifies only on the host and only when it
	/// needs zero scans or more than one, so single-scan unlocks are excluded here. An undiscovered
	/// one goes to the full CanResearchTech check only when it needs no scans and has a regular
	/// category.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanResearchExceptForCores(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];

		if (unlockState.isActive)
			return false;

        var u = unlockState.unlockRef;

        if (unlockState.isDiscovered)
		{
			// If we discovered the tech, we can unlock it as long as it has no scans or more than one scan
			if (NetworkConnector.IsHost && (unlockState.scansRequired == 0 || unlockState.scansRequired > 1))
			{
				return true;
			}

			return false;
		}

		// If the tech is not a dependency on another tech and doesn't need scans (it's supposed to be a discovery / activation only tech)
		// we'll allow researching it from a terminal
		if (unlockState.scansRequired == 0)
		{
            if (u.category < Unlock.TechCategory.NUM_CATEGORIES
				&& CanResearchTech(unlockId))
			{
				return true;
			}
		}

		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanResearchTech(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];
		var u = unlockState.unlockRef;
		return CanResearchTech(u);
    }

    /// <summary>
    /// Checks in order: tier held, not already active, every dependency active, unlock exists, all
    /// scans done, then enough cores of each required type. Any failed check returns false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanResearchTech(Unlock u)
	{
		if (!HasTier(u.requiredTier))
			return false;

		if (!u.CanResearch())
		{
			return false;
		}
        
		if (HasInactiveDependencies(u))
			return false;

		if(unlockStates[u.uniqueId].exists == false)
			return false;

		if (!HasScannedAllFragments(u))
		{
			return false;
		}

		foreach (var cores in u.coresNeeded)
		{
			if (NumCoresAvailable(cores.type) < cores.number)
				return false;
		}

		return true;
    }

	/// <summary>
	/// Zero-scan unlocks never count as fully scanned.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasScannedAllFragments(Unlock u)
	{
		ref var unlockState = ref u.GetUnlockState();
		return unlockState.scansCompleted >= unlockState.scansRequired && unlockState.scansRequired > 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TryResearchTech(int unlockId)
	{
		ref var unlockState = ref unlockStates[unlockId];
		return TryResearchTech(unlockState.unlockRef);
    }

    /// <summary>
    /// Only a successful deactivation is sent to clients.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryDeactivateTech(int unlockId)
    {
		var deactivatedTech = DeactivateTech(unlockId);

		if (deactivatedTech)
		{
			MessagingManager.instance.RpcDeactivateTech(unlockId);
		}

		return deactivatedTech;
    }

    /// <summary>
    /// The research manager's current unlock is set before activation is attempted. On success,
    /// cores are marked used, data is refreshed and clients are told the unlock id.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryResearchTech(Unlock u)
	{
		var canResearch = CanResearchTech(u);
		bool researched = false;

		if (canResearch)
		{
			ResearchNetworkManager.instance.isResearching = true;
			ResearchNetworkManager.instance.researchingUnlock = u;
			researched = MarkTechAsActive(u, true);
			if (researched)
			{
				foreach (var cores in u.coresNeeded)
					MarkResearchCoresUsed(cores.type, cores.number);
				RefreshDataPostTechChange();
				MessagingManager.instance.RpcUnlockTech(u.uniqueId);
			}
		}

		return researched;
	}

	/// <summary>
	/// Power is drawn when drawPower is set, and Activate is signalled for the associated machine
	/// on every activation. Upgrades and blueprints are granted only on the first activation, via
	/// everActive, so deactivating and re-activating doesn't apply them twice.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool MarkTechAsActive(Unlock u, bool drawPower)
	{
		ref var unlockState = ref u.GetUnlockState();
        if (unlockState.isActive)
		{
			return false;
		}

		unlockState.isActive = true;

        if (unlockState.everActive == false)
        {
            unlockState.everActive = true;
        
            for (int iter = 0; iter < unlockState.unlockedUpgrades.Count; ++iter)
            {
                var upgrade = unlockState.unlockedUpgrades[iter];
                upgrade.Enable();
            }

            var allBlueprints = GameDefines.instance.allBlueprints;
            var additionalBlueprints = GameState.instance.additionalBlueprints;
            for (int i = 0; i < allBlueprints.Count; ++i) {
                var bp = allBlueprints[i];
                if (bp == null || bp.bp == null)
                    continue;

                if (bp.unlock != u)
                    continue;

                // Skipped when the game state has no additional-blueprint list; ids already
                // present are not added again.
                if (additionalBlueprints is null)
                    continue;

                if (!additionalBlueprints.Contains(bp.uniqueId)) {
                    additionalBlueprints.Add(bp.uniqueId);
                }
            }
        }

		if (drawPower)
		{
			GameState.ConsumePlayerPower(u.GetActivationEnergy());
		}

		var unlockInfo = GameDefines.instance.unlocks[u.uniqueId];
		GameState.ProcessCustomOutputState(unlockInfo.associatedMachine, UnlockOutputState.State.Activate);

		return true;
	}

	/// <summary>
	/// Collects every researchable unlock across the categories. It orders them by priority
	/// descending, then by scan duration truncated to int ascending, and keeps the first
	/// maxReturned. For priorities 5, 5 and 2, where the two fives have durations 3.7 and 2.1, the
	/// 2.1 one comes first.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<Unlock> GetTopNextTechs(int maxReturned)
	{
		var researchableUnlocks = new List<Unlock>();
        foreach (var category in categoryMapping)
        {
            for (int iter = 0; iter < category.Count; ++iter)
            {
                var unlock = GameDefines.instance.unlocks[category[iter]];
                if (CanResearchTech(unlock))
                {
                    researchableUnlocks.Add(unlock);
                }
            }
        }


        var sortedItr = researchableUnlocks.OrderByDescending((x) => x.priority)
            .ThenBy((x) => (int)x.scanDuration)
            .Take(maxReturned);

        return new List<Unlock>(sortedItr);
	}

	/// <summary>
	/// Takes the highest tier among unlocked techs, shifts it up one bit and adds Tier0; with none
	/// unlocked the mask is Tier0. Masks at or beyond ALL_TIERS are ignored.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void DiscoverNextResearchTier()
	{
		var tierMask = (ResearchTier)((int)GetMaxDiscoveredTier() << 1);
        tierMask += (int)ResearchTier.Tier0;
        if (tierMask >= ResearchTier.ALL_TIERS)
			return;

		MarkResearchTiersAvailable(tierMask);
		AlertManager.instance.RpcExecuteAlertAction(AlertManager.AlertAction.UnlockedResearchTier, new Int2((int)tierMask, (int)AlertManager.AlertType.TierUnlocked));
    }

	/// <summary>
	/// Completes scanning for every unlock of a held tier that isn't fully scanned, then tries to
	/// research each in category order. A tech whose dependency comes later in that order stays
	/// inactive on this pass. Zero-scan unlocks are collected but never researched, since
	/// ScanContributesToTechUnlock rejects them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ScanAllAvailableTech()
	{
		var researchableUnlocks = new List<Unlock>();

		for (int jIter = 0; jIter < categoryMapping.Count; ++jIter)
		{
			var category = categoryMapping[jIter];

			for (int iter = 0; iter < category.Count; ++iter)
			{
				var unlock = GameDefines.instance.unlocks[category[iter]];

                if (!HasTier(unlock.requiredTier))
                    continue;

                if (HasScannedAllFragments(unlock))
                    continue;

                var u = GameDefines.instance.unlocks[unlock.uniqueId];
				
				researchableUnlocks.Add(u);
			}
		}

		for(int iter = 0; iter < researchableUnlocks.Count; ++iter)
		{
			var u = researchableUnlocks[iter];
			ref var unlockState = ref unlockStates[u.uniqueId];
			unlockState.scansCompleted = unlockState.scansRequired;
            unlockState.variationScansCompleted = VariationIndex.Variation_1 | VariationIndex.Variation_2 | VariationIndex.Variation_3 | VariationIndex.Variation_4 | VariationIndex.Variation_5;

            if (ScanContributesToTechUnlock(unlockState.scansCompleted, unlockState.scansRequired))
				TryResearchTech(u);
		}
    }

    /// <summary>
    /// Like ScanAllAvailableTech, but limited to unlocks that are neither active nor discovered,
    /// and it refreshes the known lists at the end.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnlockAllAvailableTech()
    {
        var researchableUnlocks = new List<Unlock>();

        for (int jIter = 0; jIter < categoryMapping.Count; ++jIter)
        {
            var category = categoryMapping[jIter];

            for (int iter = 0; iter < category.Count; ++iter)
            {
                var unlock = GameDefines.instance.unlocks[category[iter]];
                if (!IsUnlockActiveOrDiscovered(unlock.uniqueId))
                {
                    if (!HasTier(unlock.requiredTier))
                        continue;

                    var u = GameDefines.instance.unlocks[unlock.uniqueId];

                    researchableUnlocks.Add(u);
                }
            }
        }

        for (int iter = 0; iter < researchableUnlocks.Count; ++iter)
        {
            var u = researchableUnlocks[iter];
            ref var unlockState = ref unlockStates[u.uniqueId];
            unlockState.scansCompleted = unlockState.scansRequired;
            unlockState.variationScansCompleted = VariationIndex.Variation_1 | VariationIndex.Variation_2 | VariationIndex.Variation_3 | VariationIndex.Variation_4 | VariationIndex.Variation_5;

            if (ScanContributesToTechUnlock(unlockState.scansCompleted, unlockState.scansRequired))
                TryResearchTech(u);
        }

        RefreshKnownResources();
    }

    /// <summary>
    /// The same fill-and-research pass over every unlock of a held tier, whatever its progress;
    /// Init runs it for scenes past build index 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnlockAllTech()
    {
        var researchableUnlocks = new List<Unlock>();
        
        for (int jIter = 0; jIter < categoryMapping.Count; ++jIter)
        {
            var category = categoryMapping[jIter];

            for (int iter = 0; iter < category.Count; ++iter)
            {
                var unlock = GameDefines.instance.unlocks[category[iter]];
                if (!HasTier(unlock.requiredTier))
                    continue;

                var u = GameDefines.instance.unlocks[unlock.uniqueId];

                researchableUnlocks.Add(u);
            }
        }

        for (int iter = 0; iter < researchableUnlocks.Count; ++iter)
        {
            var u = researchableUnlocks[iter];
            ref var unlockState = ref unlockStates[u.uniqueId];
            unlockState.scansCompleted = unlockState.scansRequired;
            unlockState.variationScansCompleted = VariationIndex.Variation_1 | VariationIndex.Variation_2 | VariationIndex.Variation_3 | VariationIndex.Variation_4 | VariationIndex.Variation_5;

            if (ScanContributesToTechUnlock(unlockState.scansCompleted, unlockState.scansRequired))
                TryResearchTech(u);
        }

        RefreshKnownResources();
    }

    /// <summary>
    /// Sets only the flag; unlike MarkUnlockResearched it grants no recipes or resources and sends
    /// nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkTechAsDiscovered(int unlockId)
	{
		var unlock = GameDefines.instance.unlocks[unlockId];
		ref var unlockState = ref unlock.GetUnlockState();
        if (unlockState.isDiscovered)
		{
			return;
		}

		unlockState.isDiscovered = true;
	}

	/// <summary>
	/// A consumeSpecificCore type draws from its own total; any other type draws from the shared
	/// freeCores pool.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public int NumCoresAvailable(ResearchCoreDefinition.CoreType type)
	{
		var coreDef = GameDefines.instance.coreTypes[(int)type];
		var num = 0;

		if(coreDef.consumeSpecificCore)
			num = totalResearchCores[(int)type] - usedResearchCores[(int)type];
		else
			num = freeCores - usedResearchCores[(int)type];

		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int NumCoresOfTypePlaced(int typeIndex)
	{
		var num = totalResearchCores[typeIndex] - usedResearchCores[typeIndex];
		return num;
	}

	/// <summary>
	/// Positive usage fails when it exceeds NumCoresAvailable, and zero is accepted without change.
	/// A negative number releases cores and is clamped so usage never drops below zero: with 2
	/// used, -5 becomes -2.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool MarkResearchCoresUsed(ResearchCoreDefinition.CoreType type, int number)
	{
		if(number == 0)
			return true;

		if (number > NumCoresAvailable(type))
		{
			return false;
		}

		var coreDef = GameDefines.instance.coreTypes[(int)type];
		if (number < 0)
		{
			if(coreDef.consumeSpecificCore)
				number = Mathf.Max(number, -usedResearchCores[(int)type]);
			else
			{
				// Free any generic cores first
				int usedGenericCores = Mathf.Max(usedResearchCores[(int)type] - totalResearchCores[(int)type], 0);
				number = Mathf.Max(number, -usedResearchCores[(int)type]);
			}
		}

		usedResearchCores[(int)type] += number;

		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetAtStartOfFrame()
	{
	}

	/// <summary>
	/// Server side. It broadcasts each terminal-visible known resource and recipe, each held tier
	/// and each core tech as AddTerminalInfo, all stamped with one validId, then sends
	/// EndResearchPage. isNew comes from the newly-discovered lists, which are cleared at the end
	/// so each item is flagged new once.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleEndOfFrame(bool isRefresh)
	{
        byte validId = TechTreeManager.singleton.GetValidIdForRefresh();
        byte resId = TechTreeManager.singleton.GetResourceId();
        for (int i = 0; i < knownResources.Count; i++) {
            var res = knownResources[i];

            if (res.displayInTerminal_resource == false)
                continue;

            TerminalUnlockInfo item = new TerminalUnlockInfo() {
                type = TerminalUnlockInfo.TerminalUnlockType.Item,
                id = resId,
                itemType = ContainerType.Invalid,
                originalItem = res.uniqueId,
            };
            NetworkServer.SendToAll(new TechTreeTerminalMessage() {
                type = TechTreeTerminalMessage.MessageType.AddTerminalInfo,
                isNew = _newlyDiscoveredResources.Contains(res),
                validId = validId,
                info = item
            });
        }

        byte recipeId = TechTreeManager.singleton.GetRecipeId();
        for (int i = 0; i < knownRecipes.Count; i++) {
            var recipe = knownRecipes[i];

            if (recipe.displayInTerminal_recipe == false)
                continue;

            TerminalUnlockInfo recipeInfo = new TerminalUnlockInfo() {
                type = TerminalUnlockInfo.TerminalUnlockType.Recipe,
                id = recipeId,
                itemType = ContainerType.Invalid,
                originalItem = recipe.uniqueId,
            };
            NetworkServer.SendToAll(new TechTreeTerminalMessage() {
                type = TechTreeTerminalMessage.MessageType.AddTerminalInfo,
                isNew = newlyDiscoveredRecipes.Contains(recipe),
                validId = validId,
                info = recipeInfo
            });
        }

        for (int i = 0; i < tierList.Count; i++) {
            var tierMask = tierList[i];

            if (!HasTier(tierMask))
                continue;

            var idEnum = tierMask.ToIndex();

            // Tier ids pack the TechTier type into the high four bits and the tier index (0 to 15)
            // into the low four: Tier3 gives (TechTier << 4) | 3.
            TerminalUnlockInfo tier = new TerminalUnlockInfo() {
                type = TerminalUnlockInfo.TerminalUnlockType.TechTier,
                id = (byte)(((byte)TerminalUnlockInfo.TerminalUnlockType.TechTier) << 4 | idEnum),
                itemType = ContainerType.Invalid,
                originalItem = i
            };
            var msg = new TechTreeTerminalMessage() {
                type = TechTreeTerminalMessage.MessageType.AddTerminalInfo,
                isNew = false,
                validId = validId,
                info = tier,
            };


            NetworkServer.SendToAll(msg);
        }

        var techManager = TechTreeManager.singleton;

        for(int i = 0; i < coreTechIndices.Count; i++) {
            var techIdx = coreTechIndices[i];
            var corInfoDef = GameDefines.instance.unlocks[techIdx];

            var corType = corInfoDef.associatedResourceType;

            var id = techManager.CoreTechId(corType);
            TerminalUnlockInfo info = new TerminalUnlockInfo() {
                type = TerminalUnlockInfo.TerminalUnlockType.CoreTech,
                id = id,
                itemType = ContainerType.Invalid,
                originalItem = techIdx
            };

            NetworkServer.SendToAll(new TechTreeTerminalMessage() {
                type = TechTreeTerminalMessage.MessageType.AddTerminalInfo,
                isNew = false,
                validId = validId,
                info = info
            });
        }

        NetworkServer.SendToAll(new TechTreeTerminalMessage() {
            type = TechTreeTerminalMessage.MessageType.EndResearchPage,
            isRefresh = isRefresh,
            validId = validId
        });

        _newlyDiscoveredResources.Clear();
		newlyDiscoveredRecipes.Clear();
	}

	/// <summary>
	/// Grows the list with nulls up to the index: on an empty list, Tier4 adds five entries and
	/// sets the last one. NONE and multi-bit tiers have no index and are ignored.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TieTierToTerminalName(ResearchTier tier, string name)
	{
		tierToTerminalNameDict ??= new ();
		var index = tier.ToIndex();
		if (index < 0)
			return;

		while (tierToTerminalNameDict.Count <= index)
			tierToTerminalNameDict.Add(null);

		tierToTerminalNameDict[index] = name;
	}
	
	#region Extra Internal
	/// <summary>
	/// Merges dependency1, dependency2 and the list into a set, so an unlock named in more than one
	/// place appears once; nulls are skipped.
	/// </summary>
	static int[] FindDependenciesForUnlock(Unlock u)
	{
		var dataTable = GameDefines.instance;
		HashSet<int> dependencies = new HashSet<int>();
		if(u.dependency1 != null)
		{
			dependencies.Add(u.dependency1.uniqueId);
		}

		if (u.dependency2 != null)
		{
			dependencies.Add(u.dependency2.uniqueId);
		}

		if (u.dependencies != null)
		{
			for (int iter = 0; iter < u.dependencies.Count; ++iter)
			{
				var dependencyUnlock = u.dependencies[iter];
                if (dependencyUnlock != null)
                {
                    dependencies.Add(dependencyUnlock.uniqueId);
                }
			}
		}

		var arr = new int[dependencies.Count];

		int arrIter = 0;
		foreach(var itr in dependencies)
		{
			arr[arrIter++] = itr;
		}

		return arr;
	}
    #endregion

    /// <summary>
    /// Adds all GPUI prototypes of the machine type's list; index is only checked against negative
    /// values.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddMSToUpstreamSet(int index, MachineTypeEnum type, HashSet<GPUInstancer.GPUInstancerPrefabPrototype> upstreamSet) {
        IMachineList list = MachineManager.instance.typeBasedLists[(int) type];
        if (list == null || index < 0) {
            return;
        }
        upstreamSet.UnionWith(list.GPUIPrototypes);
    }

    public Dictionary<Vector3Int, MemoryTreeInstance.PendingCore> buildableCores = new Dictionary<Vector3Int, MemoryTreeInstance.PendingCore>();
    public Queue<(uint, int)> researchCoreQueue = new Queue<(uint, int)>();

    /// <summary>
    /// Counts pending bench cores whose Tunable status matches tunable, plus every queued entry
    /// whatever its type when includeQueued is set. With 2 tunable and 3 other pending cores and 4
    /// queued, tunable false gives 3 without the queue and 7 with it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNumCoresOnBench(bool includeQueued, bool tunable = false)
    {
        int count = includeQueued ? researchCoreQueue.Count : 0;
        foreach (MemoryTreeInstance.PendingCore core in buildableCores.Values)
        {
            if ((core.type == ResearchCoreDefinition.CoreType.Tunable) == tunable)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Range(int, int) excludes the upper bound, so ids run from 1 to int.MaxValue - 1 and are
    /// never 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public uint NextRandomId()
    {
        return (uint)UnityEngine.Random.Range(1, int.MaxValue);
    }

    /// <summary>
    /// Keyed by grid position: a second call at the same place replaces the pending core.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitiateCoreConstruction(ResearchCoreDefinition.CoreType type, Vector3Int place, NetworkInstanceId machineId, int coreType)
    {
        buildableCores[place] = new MemoryTreeInstance.PendingCore
        {
            place = place,
            machineId = machineId.Value,
            type = type,
            coreType = coreType
        };
    }
}
