/*
 * Holds the game's shared configuration as one ScriptableObject asset, reached through the lazily
 * loaded static instance. It carries CSV-imported lists, balance values and prefab references set
 * in the editor. At runtime InitRuntimeData turns those lists into lookup tables: arrays indexed
 * by resource or recipe id, and dictionaries keyed by crafting method, ingredient key, speaker and
 * frequency. The smelter and blast smelter queries read those tables and return shared result
 * lists, which the next query of the same kind clears and refills. Most getters assume
 * InitRuntimeData has run, but the seed lookup and the save-key array build themselves on first
 * use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using Object = UnityEngine.Object;
using System.Linq;
using System.Runtime.CompilerServices;
using GPUInstancer;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine.TextCore;

[CreateAssetMenu(fileName = "GameDefines", menuName = "Defines/Game Defines", order = 1)]
public class GameDefines : ScriptableObject
{
    public const string ASSET_PATH = "Assets/Prefabs/GameDefines.asset";

    public static GameDefines _instance;
    /// <summary>
    /// Loads the asset named GameDefines from a Resources folder on first access; ASSET_PATH plays
    /// no part in this. Unity's overloaded null check treats a destroyed asset as null, so such an
    /// asset is loaded again. The getter returns null when no asset of that name is found.
    /// </summary>
    public static GameDefines instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<GameDefines>("GameDefines");
            }

            return _instance;
        }
    }

    [Header("Sub Defines")] 
    public BuildSystemDefines buildSystem;
    public BuildVersionSetting versionSetting;

    [Header("CSV-driven data")]
    [Tooltip("All the possible resource types that can be encountered in the game. This is automatically populated with all ResourceInfo objects in the Resources folder whenever CSV's are imported.")]
    public List<ResourceInfo> resources;
    /// <summary>
    /// SetupCraftingTypeLookup registers every entry in BuilderInfo.builders, and groups the
    /// entries not marked incoming by crafting method.
    /// </summary>
    public List<BuilderInfo> buildableResources;

    [Tooltip("All the tech tree unlocks in the game. This is automatically populated with all Unlock objects in the Resources folder whenever CSV's are imported.")]
    public List<Unlock> unlocks;
    [Tooltip("All the global upgrades in the game. This is automatically populated with all UpgradeInfo objects in the Resources folder whenever CSV's are imported.")]
    public List<UpgradeInfo> upgrades;
    public List<BlueprintData> allBlueprints = new List<BlueprintData>();

    [Tooltip("All the narrative database entries in the game. This is automatically populated with all NarrativeEntryData objects in the CSVs folder whenever CSV's are imported.")]
    public List<NarrativeEntryData> narrativeEntries;
    [Tooltip("All the databank entries in the game. This is automatically populated with all DatabankEntryData objects in the CSVs folder whenever CSV's are imported.")]
    public List<DatabankEntryData> databankEntries;
    [Tooltip("All the databank categories in the game. This is automatically populated with all DatabankCategoryData objects in the CSVs folder whenever CSV's are imported.")]
    public List<DatabankCategoryData> databankCategories;
    [Tooltip("All the knowledge panel entries in the game. This is automatically populated with all KnowledgePanelEntryData objects in the CSVs folder whenever CSV's are imported.")]
    public List<KnowledgePanelEntryData> knowledgePanelEntries;
    [Tooltip("All the key item data entries in the game. This is automatically populated with all KeyItemData objects in the CSVs folder whenever CSV's are imported.")]
    public List<KeyItemData> keyItemEntries;
    [Tooltip("All the schematics header type entries in the game. This is automatically populated with all SchematicsHeader objects in the CSVs folder whenever CSV's are imported.")]
    public List<SchematicsHeader> schematicsHeaderEntries;
    [Tooltip("All the schematics sub-header type entries in the game. This is automatically populated with all SchematicsSubHeader objects in the CSVs folder whenever CSV's are imported.")]
    public List<SchematicsSubHeader> schematicsSubHeaderEntries;
    /// <summary>
    /// The thresher lookup stores positions in schematicsRecipeEntries, and GetMaxRecipeId reads
    /// its last entry, so the list must not be reordered after InitRecipeData.
    /// </summary>
    [Tooltip("All the schematics recipe data entries in the game. This is automatically populated with all SchematicsRecipeData objects in the CSVs folder whenever CSV's are imported.")]
    public List<SchematicsRecipeData> schematicsRecipeEntries;
    [Tooltip("All the resource gate requirement data entries in the game. This is automatically populated with all GatedDoorConfiguration objects in the CSVs folder whenever CSV's are imported.")]
    public List<GatedDoorConfiguration> gatedDoorConfigurations;

    /// <summary>
    /// GetProdTerminalConfigById falls back to the first entry of prodTerminalConfigs, so that list
    /// needs at least one config.
    /// </summary>
    [Header("Shared data")]
    [Tooltip("List of production terminal configurations. NOT imported by CSV's")]
    public List<ProdTerminalConfig> prodTerminalConfigs;

    public VoxelMaterial transitionVoxelMaterial;
    public KeyItemData paladinKeyItem;
    public ResourceInfo zipGrinderResource;
    public Unlock cheatUnlock;

    [Header("Common sprites")]
    public List<Sprite> techCategorySprites;
    public List<Sprite> techTierSprites;
    public List<Sprite> researchCoreSprites;

    [Header("Tech tree start")]
    public List<ResearchCoreDefinition> coreTypes;
    public List<SchematicsHeader> schematicsCategories;
    public int startingTier;
    public int startingDataCores;
    public float startingMiningCore;
    public float startingSmeltingCore;
    public float startingAssemblingCore;
    public float startingPowerCore;
    public float startingThreshingCore;

    [Header("Resource Sprite Array")]
    public SpriteArray resourceSpriteArray;

    public GPUInstancerPrefabPrototype conveyorResourceMapMarkerPrototype;

    [Header("Pooled prefabs")]
    public TransitBatchVisuals transitBatchPrefab;

    public StreamableHighVoltageCable powerCablePrefab;

    public List<PlantMeshes> plantMeshes;
    public List<PooledParticleData> pooledParticleData;
    public List<PooledBuildEffectData> pooledBuildEffectData;

    public List<HologramPreviewData> hologramPreviewData;
    public Material scanEffectMaterial;

    [NonSerialized]
    public int unlockIndex;

    [Header("Snap Data")]
    public List<string> snapLayers;
    public BoxCollider snapBoxPrefab;
    
    [Header("Global Balance values")]
    public float playerCraftingSpeed;
    public float playerSmeltingSpeed;
    public int memoryTreeCoreInventoryLimit;
    public int inserterFuelLimit;
    public int inserterInputLimit;
    public int productionOutputLimit;

    [Tooltip("How long time (in terms of cycles) will a stack inserter wait for the next matching resource before it will turn back early")]
    public float stackInserterWaitTimeInCycles = 0.65f;
    
    [Tooltip("How long (in seconds) will it take the player to scan tech they've already unlocked")]
    public float fastScanDuration = 1f;
    
    [Tooltip("How far can the player place HVC without any length upgrades.\nAny length upgrades will override this value.")]
    public int baseHVCLength = 3;
    [Tooltip("How far can the player place Monorail Cables without any length upgrades.\nAny length upgrades will override this value.")]
    public int baseMonorailCableLength = 64;

    //The activation cost of an individual power substation.
    public List<int> coreActivationEnergyCosts;

    //How many individual substations are in a core "cluster".
    public List<int> coreClusterSizes;

    [Header("Custom Save Information")]
    public List<CustomSaveInfo> customSaves;

    /// <summary>
    /// When two entries name the same speaker, the later one replaces the earlier one in the
    /// speaker lookup.
    /// </summary>
    [Header("Speaker Info")]
    public List<SpeakerInfo> speakerInfo;
    
    [Header("Interactable Prompt Override")]
    public List<string> buttonPromptOverrideText;

    [Header("Default Textures")]
    public Texture defaultWhiteTexture;
    public Texture defaultBlackTexture;
    public Texture defaultNormalTexture;

    /// <summary>
    /// Per-id cache read by IsResIdFuel. The static constructor gives it two slots, so only ids 0
    /// and 1 are cached. Only a stored true skips the resource scan.
    /// </summary>
    public static bool[] _isFuelCheck;
    /// <summary>
    /// Smelter and blast smelter recipes grouped by the key from GenerateIngredientListKey, built
    /// by SetupSmelterRecipeDictionary. Several recipes can share one key's list.
    /// </summary>
    public Dictionary<int, List<SchematicsRecipeData>> _smelterRecipeLookup;
    public Dictionary<int, List<SchematicsRecipeData>> _blastSmelterRecipeLookup;
    /// <summary>
    /// For each crafting method, the ingredient id list of each of its recipes, in list order.
    /// </summary>
    public Dictionary<CraftingMethod, List<List<int>>> _recipeRequirementLookup;

    /// <summary>
    /// Result buffers reused across calls. Each query clears and refills its buffer, so a caller
    /// must copy the returned list before making another query of the same kind. The smelter
    /// queries also refill GetPossibleRecipes' buffer internally.
    /// </summary>
    public List<SchematicsRecipeData> _cachedFoundSmelterRecipes;
    public List<SchematicsRecipeData> _cachedFoundBlastSmelterRecipes;
    public List<SchematicsRecipeData> _cachedRecipesForTierAndMethod;
    public List<int> _cachedSingleIngredientLookup;

    /// <summary>
    /// Recipes indexed by uniqueId, with null in slots that no recipe id uses.
    /// </summary>
    public SchematicsRecipeData[] _cachedRecipeLookupArray;

    /// <summary>
    /// Holds the position in schematicsRecipeEntries (not the recipe id) of the thresher recipe
    /// whose first ingredient has this resource id, or -1 when there is none.
    /// </summary>
    public int[] _cachedThresherRecipesLookupByResId;   
    /// <summary>
    /// Per output resource id, the recipes producing it, with null where there are none.
    /// Autocrafter recipes are added to all three arrays.
    /// </summary>
    public List<SchematicsRecipeData>[] _cachedSmelterRecipesLookupByOutputId;
    public List<SchematicsRecipeData>[] _cachedAssemblerRecipesLookupByOutputId;
    public List<SchematicsRecipeData>[] _cachedBlastSmelterRecipesLookupByOutputId;

    /// <summary>
    /// _topResId is one more than the highest resource id and is the length of every per-resource
    /// array. Both values are static, so all instances share them.
    /// </summary>
    public static int _topResId;
    public static int _topRecipeId;

    public Dictionary<CraftingMethod, List<BuilderInfo>> _craftMachinesByType;
    public Dictionary<NarrativeEntryData.Speaker, SpeakerInfo> _speakerInfoLookup;
    public Dictionary<int, SeedInfo> _seedsForPlantsLookup;
    public Dictionary<int, PlayerOmniseeker.SeekInfo> _frequencyLookup;

    /// <summary>
    /// Two-way map between a recipe id and the resource shown for it; -1 means no association.
    /// </summary>
    public int[] _displayResourceAssociatedWithRecipe;
    public int[] _recipeAssociatedWithDisplayResource;

    [System.NonSerialized]
    public List<BuilderInfo> powerConduitInfos;

    [Header("Solar Entities")]
    public int crystalAngleEffect;

    [Header("String Replace Patterns")] 
    public StringPatternsList patternsList;

    [Tooltip("Random Strings to replace for redacted text fields")]
    [SerializeField] public string[] randomText;
    
    [Header("Frequency Info")]
    public int machineFragmentFrequency;
    public Sprite machineFragmentSprite;
    public int upgradeModuleFragmentFrequency;
    public Sprite upgradeModuleSprite;
    public List<PlayerOmniseeker.SeekInfo> frequencyInfo;

    [Header("Upgradable Fuel")]
    public ResourceInfo bioFuel;

    [Header ("Port GPUIs")]
    public GameObject inserterPortPrefab;
    public GameObject axlePortPrefab;
    public GameObject highVoltageCablePortPrefab;

    [Header ("M.O.L.E")]
    [Tooltip("What percent of the affected voxels by the MOLE will spawn particles.\nNote that when the mole does 12x12 it's 12x12x12=1,728!")]
    [Range(0.0f, 1.0f)]public float MoleVXFBrokenVoxelPercent;

    //Precached hash set of input IDs for thresher recipes, used for inserter logic
    [System.NonSerialized]
    public HashSet<int> thresherRecipeInputs;

    [Header("Resource Text Icon Sprite Asset Settings")]
    public GlyphMetrics defaultGlyphMetrics;
    public GlyphRect defaultGlyphRect;
    public float defaultGlyphScale;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidCustomSaveIndex(int index)
    {
        // The named constants are accepted outright. Any other index passes only if it lies in the
        // inclusive range from GENERIC_STRING to COMPLETE_RESEARCH_SCAN, so an unnamed index below
        // GENERIC_STRING returns false.
        switch(index)
        {
            case CustomSave.GENERIC_STRING:
            case CustomSave.GENERIC_VALUE:
            case CustomSave.QUEST_KEY_ITEM:
            case CustomSave.QUEST_TIER:
            case CustomSave.QUEST_TIMER:
            case CustomSave.GENERIC_CAMERA_POS:
            case CustomSave.GENERIC_CAMERA_ROT:
                return true;

            default:
                return index >= CustomSave.GENERIC_STRING && index <= CustomSave.COMPLETE_RESEARCH_SCAN;
        }
    }

    /// <summary>
    /// Gets a piece of secret random text string that can
    /// be used to replace bad data in terminals and logs.
    /// </summary>
    /// <param name="index">The "logical" index to read from, skipping intermediate values.</param>
    /// <returns>A random text string, or null.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetRandomData(int index)
    {
        // This assert is a conditional call tied to the DEBUG symbol, and it does not check
        // negative indices. Where the assert is not compiled in, a bad index fails at the array
        // read instead.
        System.Diagnostics.Debug.Assert(index < randomText.Length, $"Random Text index {index} is out of range (array size is {randomText.Length})!");
        return randomText[index];
    }
    
    /// <summary>
    /// Rebuilds every runtime lookup from the serialized lists. The asset keeps its field values
    /// while it stays loaded, so the dictionaries and result buffers are nulled first. Lazily built
    /// tables, such as the seed lookup, are then rebuilt from the current data on their next use.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitRuntimeData()
    {
        //Make sure we don't Koboldify from previous instances!
        _craftMachinesByType = null;
        _speakerInfoLookup = null;
        _smelterRecipeLookup = null;
        _blastSmelterRecipeLookup = null;
        _recipeRequirementLookup = null;
        _seedsForPlantsLookup = null;
        _frequencyLookup = null;
        _cachedFoundSmelterRecipes = null;
        _cachedFoundBlastSmelterRecipes = null;
        _cachedRecipesForTierAndMethod = null;

        InitRecipeData();
        SetupCraftingTypeLookup();
        SetupRecipeRequirementLookup();
        SetupSpeakerInfoLookup();
        SetupFrequencyInfoLookup();
        SetupSmelterRecipeDictionary();
        // ToDictionary throws ArgumentException on a duplicate key, so each databank entry must
        // map to a distinct id.
        SaveState.databankEntryDict = databankEntries.ToDictionary(SaveState.GetIdForDatabankEntry);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitRecipeData()
    {
        // Finds the highest id rather than using the count, because ids can be sparse. Example:
        // resource ids 3, 7 and 12 give a _topResId of 13, so each per-resource array has slots 0
        // to 12. max starts at 0, so every array has at least one slot. Ids must be non-negative
        // to index the arrays.
        int max = 0;
        for(int i = 0; i < resources.Count; i++)
        {
            int resId = resources[i].uniqueId;
            if(resId > max)
                max = resId;
        }
        _topResId = max + 1;

        max = 0;
        for(int i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            int recipeId = schematicsRecipeEntries[i].uniqueId;
            if(recipeId > max)
                max = recipeId;
        }

        // Tracks the recipe ids already placed. A second recipe with the same id is logged and
        // skipped, which leaves the first recipe in every table.
        var ids = new HashSet<int>();
        _topRecipeId = max + 1;

        _cachedThresherRecipesLookupByResId = new int[_topResId];
        // Reuses the existing set across re-initialisation instead of allocating a new one.
        if(thresherRecipeInputs == null)
            thresherRecipeInputs = new HashSet<int>(_topResId + 50);
        else
            thresherRecipeInputs.Clear();
        
        _cachedSmelterRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];
        _cachedAssemblerRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];
        _cachedBlastSmelterRecipesLookupByOutputId = new List<SchematicsRecipeData>[_topResId];

        _cachedRecipeLookupArray = new SchematicsRecipeData[_topRecipeId];
        _displayResourceAssociatedWithRecipe = new int[_topRecipeId];
        _recipeAssociatedWithDisplayResource = new int[_topResId];

        // -1 marks "no thresher recipe". 0 can't serve this purpose, because it is a valid list
        // position.
        for(int i = 0; i < _topResId; i++)
            _cachedThresherRecipesLookupByResId[i] = -1;

        for(int i = 0; i < resources.Count; i++)
        {
            ResourceInfo res = resources[i];
            _recipeAssociatedWithDisplayResource[res.uniqueId] = -1;
        }

        for(int i = 0; i < _topRecipeId; i++)
            _displayResourceAssociatedWithRecipe[i] = -1;

        for(int i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            SchematicsRecipeData recipe = schematicsRecipeEntries[i];
            var recipeId = recipe.uniqueId;
            if(ids.Contains(recipeId))
            {
                Debug.LogError($"Duplicate recipe id generated for {recipe.name}! Check the hashing function!");
                continue;
            }

            ids.Add(recipeId);
            _cachedRecipeLookupArray[recipeId] = recipe;
            // Uses the first output as the display resource. When several recipes share that
            // output, the last one processed holds the resource-to-recipe slot, while each recipe
            // keeps its own recipe-to-resource slot.
            MarkRecipeForDisplayResource(recipeId, recipe.outputTypes[0].uniqueId);

            switch(recipe.craftingMethod)
            {
                case CraftingMethod.Thresher:
                    // Stores the list position i, which IsResourceThreshable and
                    // GetThreshingRecipeForResource use to index back into
                    // schematicsRecipeEntries. If two thresher recipes share a first ingredient,
                    // the later one replaces the earlier one.
                    _cachedThresherRecipesLookupByResId[recipe.ingTypes[0].uniqueId] = i;
                    thresherRecipeInputs.Add(recipe.ingTypes[0].uniqueId);
                    break;
                    
                case CraftingMethod.Smelter:
                    AddToRecipeList(recipe, recipe.outputTypes[0].uniqueId, _cachedSmelterRecipesLookupByOutputId);
                    break;
                    
                case CraftingMethod.BlastSmelter:
                    AddToRecipeList(recipe, recipe.outputTypes[0].uniqueId, _cachedBlastSmelterRecipesLookupByOutputId);
                    break;

                // Autocrafter recipes are listed in all three output tables. The default smelting
                // or blast smelting recipe for an output can therefore be an autocrafter recipe,
                // if that recipe was added first.
                case CraftingMethod.Autocrafter:
                    AddToRecipeList(recipe, recipe.outputTypes[0].uniqueId, _cachedAssemblerRecipesLookupByOutputId);
                    AddToRecipeList(recipe, recipe.outputTypes[0].uniqueId, _cachedSmelterRecipesLookupByOutputId);
                    AddToRecipeList(recipe, recipe.outputTypes[0].uniqueId, _cachedBlastSmelterRecipesLookupByOutputId);
                    break;
            }
        }
    }
    
    /// <summary>
    /// Creates the per-id list on first use, so unused slots stay null. index must be a resource id
    /// below _topResId.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToRecipeList(SchematicsRecipeData recipe, int index, List<SchematicsRecipeData>[] sparseRecipeArray)
    {
        List<SchematicsRecipeData> list = sparseRecipeArray[index];
        if(list == null)
        {
            list = new List<SchematicsRecipeData>();
            sparseRecipeArray[index] = list;
        }
        
        list.Add(recipe);
    }

    static GameDefines()
    {
        _isFuelCheck = new bool[2];
    }

    /// <summary>
    /// Checks the bounds before reading the lookup, so a negative or unknown id returns false. The
    /// default machineTier of int.MaxValue passes any tier. Example: a recipe that needs tier 2 is
    /// threshable with machineTier 2 or 3, but not with 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsResourceThreshable(int resId, int machineTier = int.MaxValue)
    {
        if (resId < 0 || resId >= _cachedThresherRecipesLookupByResId.Length)
            return false;

        int recipeIndex = _cachedThresherRecipesLookupByResId[resId];
        if (recipeIndex < 0)
            return false;

        return schematicsRecipeEntries[recipeIndex].craftTierRequired <= machineTier;
    }
    
    /// <summary>
    /// Ids outside the array give -1 instead of throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetRecipeForDisplayResource(int resId)
    {
        return resId >= 0 && resId < _recipeAssociatedWithDisplayResource.Length ? _recipeAssociatedWithDisplayResource[resId] : -1;
    }
    
    /// <summary>
    /// Nothing checks the bounds here: both ids must fit the arrays sized by InitRecipeData.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRecipeForDisplayResource(int recipeId, int resId)
    {
        _recipeAssociatedWithDisplayResource[resId] = recipeId;
        _displayResourceAssociatedWithRecipe[recipeId] = resId;
    }
    
    /// <summary>
    /// Clears the caller's list first, so the list is empty whenever the method returns false. At
    /// most one resource is added, and it is taken from the save-key array rather than from
    /// resources. recipeId must be non-negative.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetDisplayResourcesForRecipe(int recipeId, List<ResourceInfo> associatedResources)
    {
        associatedResources.Clear();

        if(recipeId >= _displayResourceAssociatedWithRecipe.Length)
            return false;

        int resId = _displayResourceAssociatedWithRecipe[recipeId];
        if(resId < 0 || resId >= _recipeAssociatedWithDisplayResource.Length)
            return false;

        associatedResources.Add(resourcesLookupSaveKeys[resId]);
        return true;
    }

    /// <summary>
    /// Returns null both before SetupCraftingTypeLookup has run and when no machine uses the
    /// method, so callers need a null check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<BuilderInfo> GetMachinesForCraftingType(CraftingMethod method)
    {
        if(_craftMachinesByType == null)
            return null;

        if(!_craftMachinesByType.TryGetValue(method, out var ret))
            return null;

        return ret;
    }

    /// <summary>
    /// Wraps one resource id in a reused one-element list. The smelter variant shares that list, so
    /// the next single-resource query of either kind overwrites it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<SchematicsRecipeData> GetValidBlastSmelterRecipesForSingle(int resId, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        if(_cachedSingleIngredientLookup == null)
            _cachedSingleIngredientLookup = new List<int>(1);

        _cachedSingleIngredientLookup.Clear();
        _cachedSingleIngredientLookup.Add(resId);

        return GetValidBlastSmelterRecipes(_cachedSingleIngredientLookup, tier, maxIngredients, knownResourcesOnly);
    }

    /// <summary>
    /// Fills the shared result list in one of three ways. With too many ingredients, or when
    /// IsResourceSetComplete returns false, the slow path below tests every possible recipe.
    /// Otherwise, if known-only filtering is requested and the requirement lookup has a
    /// BlastSmelter entry, it tests only the recipes available to the player. Failing that, it
    /// takes the key's list from the ingredient-key table and checks only the tier.
    /// _recipeRequirementLookup must already be built.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<SchematicsRecipeData> GetValidBlastSmelterRecipes(List<int> ingredients, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        if(_cachedFoundBlastSmelterRecipes == null)
        {
            _cachedFoundBlastSmelterRecipes = new List<SchematicsRecipeData>();
        }
        _cachedFoundBlastSmelterRecipes.Clear();

        if(ingredients.Count <= maxIngredients)
        {
            if(GameState.instance.IsResourceSetComplete(ingredients, out int key))
            {
                if(_recipeRequirementLookup.TryGetValue(CraftingMethod.BlastSmelter, out var tierPool) && knownResourcesOnly)
                {
                    //If we're already initialized and we have the recipe list then let's use that instead
                    var matches = GetPossibleRecipes(CraftingMethod.BlastSmelter, tier, maxIngredients, knownResourcesOnly);
                    int len = matches.Count;
                    for(var i = 0; i < len; i++)
                    {
                        if(matches[i].CanSatisfyIngredientList(ingredients, out _, out _))
                            _cachedFoundBlastSmelterRecipes.Add(matches[i]);
                    }

                    return _cachedFoundBlastSmelterRecipes;
                }
                else
                {
                    //We can use the lookup table to find the matching recipes. The key uses the bits of the integer as booleans for whether an ingredient is in the input set
                    for(int i = 0; i < _blastSmelterRecipeLookup[key].Count; i++)
                    {   
                        if(_blastSmelterRecipeLookup[key][i].craftTierRequired <= tier)
                            _cachedFoundBlastSmelterRecipes.Add(_blastSmelterRecipeLookup[key][i]);
                    }

                    return _cachedFoundBlastSmelterRecipes;
                }
            }
        }

        //Slow path: Get all the usable recipes without looking at potential variations
        var recipes = GetPossibleRecipes(CraftingMethod.BlastSmelter, tier, maxIngredients, knownResourcesOnly);

        // GetPossibleRecipes returns its own shared buffer, and this loop reads it fully before
        // any other call can refill it.
        for(var i = 0; i < recipes.Count; i++)
        {
            var recipe = recipes[i];
            if(recipe.CanSatisfyIngredientList(ingredients, out _, out _))
                _cachedFoundBlastSmelterRecipes.Add(recipe);
        }

        return _cachedFoundBlastSmelterRecipes;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<SchematicsRecipeData> GetValidSmelterRecipesForSingle(int resId, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        if(_cachedSingleIngredientLookup == null)
            _cachedSingleIngredientLookup = new List<int>(1);

        _cachedSingleIngredientLookup.Clear();
        _cachedSingleIngredientLookup.Add(resId);

        return GetValidSmelterRecipes(_cachedSingleIngredientLookup, tier, maxIngredients, knownResourcesOnly);
    }

    /// <summary>
    /// Follows the same three paths as GetValidBlastSmelterRecipes, using the smelter tables and
    /// _cachedFoundSmelterRecipes. A change to either method needs the same change in the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<SchematicsRecipeData> GetValidSmelterRecipes(List<int> ingredients, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        if(_cachedFoundSmelterRecipes == null)
        {
            _cachedFoundSmelterRecipes = new List<SchematicsRecipeData>();
        }
        _cachedFoundSmelterRecipes.Clear();

        if(ingredients.Count <= maxIngredients)
        {
            if(GameState.instance.IsResourceSetComplete(ingredients, out int key))
            {
                if(_recipeRequirementLookup.TryGetValue(CraftingMethod.Smelter, out var tierPool) && knownResourcesOnly)
                {
                    //If we're already initialized and we have the recipe list then let's use that instead
                    var matches = GetPossibleRecipes(CraftingMethod.Smelter, tier, maxIngredients, knownResourcesOnly);
                    int len = matches.Count;
                    for(var i = 0; i < len; i++)
                    {
                        if(matches[i].CanSatisfyIngredientList(ingredients, out _, out _))
                            _cachedFoundSmelterRecipes.Add(matches[i]);
                    }

                    return _cachedFoundSmelterRecipes;
                }
                else
                {
                    //We can use the lookup table to find the matching recipes. The key uses the bits of the integer as booleans for whether an ingredient is in the input set
                    for(int i = 0; i < _smelterRecipeLookup[key].Count; i++)
                    {   
                        if(_smelterRecipeLookup[key][i].craftTierRequired <= tier)
                            _cachedFoundSmelterRecipes.Add(_smelterRecipeLookup[key][i]);
                    }

                    return _cachedFoundSmelterRecipes;
                }
            }
        }

        //Slow path: Get all the usable recipes without looking at potential variations
        var recipes = GetPossibleRecipes(CraftingMethod.Smelter, tier, maxIngredients, knownResourcesOnly);

        for(var i = 0; i < recipes.Count; i++)
        {
            var recipe = recipes[i];
            if(recipe.CanSatisfyIngredientList(ingredients, out _, out _))
                _cachedFoundSmelterRecipes.Add(recipe);
        }

        return _cachedFoundSmelterRecipes;
    }

    /// <summary>
    /// Filters schematicsRecipeEntries, in list order, by crafting method, by player availability
    /// (only when knownResourcesOnly is set), by tier and by ingredient count. Example: with tier 2
    /// and maxIngredients 2, a tier 1 smelter recipe with three ingredients is skipped. The next
    /// call clears the returned list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<SchematicsRecipeData> GetPossibleRecipes(CraftingMethod craftMethod, int tier, int maxIngredients, bool knownResourcesOnly)
    {
        if(_cachedRecipesForTierAndMethod == null)
            _cachedRecipesForTierAndMethod = new List<SchematicsRecipeData>();
        else
            _cachedRecipesForTierAndMethod.Clear();

        for(int i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            var recipe = schematicsRecipeEntries[i];
            
            if(recipe.craftingMethod != craftMethod) continue;
            if(knownResourcesOnly && !recipe.IsAvailable()) continue;
            if(recipe.craftTierRequired > tier) continue;
            if(recipe.ingTypes.Length > maxIngredients) continue;

            //With all these checks done, we should make note of this recipe for the rest of the process
            _cachedRecipesForTierAndMethod.Add(recipe);
        }

        return _cachedRecipesForTierAndMethod;
    }

    /// <summary>
    /// Treats the last entry's id as the maximum. That is the highest id only when resources is
    /// sorted by ascending id, and the call throws when the list is empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetMaxResId()
    {
        return instance.resources[instance.resources.Count - 1].uniqueId;
    }    
    
    /// <summary>
    /// Same rule as GetMaxResId: schematicsRecipeEntries must be sorted by id and non-empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetMaxRecipeId()
    {
        return instance.schematicsRecipeEntries[instance.schematicsRecipeEntries.Count - 1].uniqueId;
    }

    public class ResourceData
    {
        public Sprite icon;
        public string displayName;
    }

    /// <summary>
    /// Builds a new ResourceData on each call. An unknown id gives a null icon and an empty name
    /// rather than a null result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ResourceData GetResourceInfo(int resId)
    {
        ResourceInfo info = SaveState.GetResInfoFromId(resId);
        return new ResourceData
        {
            icon = info != null ? info.rawSprite : null,
            displayName = info != null ? info.displayName : ""
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetRecipeInfoText(InventoryResourceSlotUI slot, ResourceInfo info)
    {
        slot.topText.text = info != null ? info.displayName : "";
    }

    /// <summary>
    /// Linear search on rawName, not on the display name. The first match wins, and 0 is returned
    /// when nothing matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetItemId(string resourceName)
    {
        ResourceInfo info = instance.resources.Find(res => res.rawName == resourceName);
        return info != null ? info.uniqueId : 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<int> GetSelectedItemIds(ResourceStack[] stacks)
    {
        List<int> ids = new List<int>(stacks.Length);
        for (int i = 0; i < stacks.Length; i++)
        {
            ids.Add(stacks[i].id);
        }
        return ids;
    }

    /// <summary>
    /// Returns the raw name rather than displayName, or an empty string for an unknown id.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetVanillaDisplayName(int resId)
    {
        ResourceInfo info = SaveState.GetResInfoFromId(resId);
        return info != null ? info.rawName : "";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceInfo> GetAvailableOres()
    {
        List<ResourceInfo> ores = new List<ResourceInfo>(32);

        foreach(var res in instance.resources)
        {
            if(IsResIdFuel(res.uniqueId))
                continue;

            if(res.associatedResource == null) continue;

            if(res.associatedResource.name.Contains("ore") || res.associatedResource.name.ToLower().Contains("crystal"))
                ores.Add(res);
        }

        return ores;
    }

    /// <summary>
    /// Builds the seed lookup on the first call and reuses it until InitRuntimeData or ClearLookups
    /// nulls it. ObjectSeed resources are keyed by their own id. Other plant resources are keyed by
    /// PlantData.pack of the Seed state and the id, so plantId must be passed in that same form. An
    /// unmatched id returns the default SeedInfo.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SeedInfo GetSeedForPlant(int plantId)
    {
        if(instance._seedsForPlantsLookup == null)
        {
            instance._seedsForPlantsLookup = new Dictionary<int, SeedInfo>(instance.resources.Count);
            
            for(int i = 0; i < instance.resources.Count; i++)
            {
                ResourceInfo info = instance.resources[i];
                if(info.plantType != PlantResourceType.None)
                {
                    int resId = info.uniqueId;
                    bool isSeed = info.plantType == PlantResourceType.ObjectSeed;
                    int id = isSeed ? resId : PlantData.pack(PlantState.Seed, resId);

                    //seed id, plant id
                    instance._seedsForPlantsLookup[id] = new SeedInfo
                    {
                        uniqueId = id,
                        plantType = info.plantType,
                        seedColor = info.seedColor
                    };
                }
            }
        }
        
        if(instance._seedsForPlantsLookup.TryGetValue(plantId, out SeedInfo ret))
            return ret;
        else
            return default;
    }

    /// <summary>
    /// Scans every resource without stopping early and OR-s whether the resource with this id is
    /// classed FUEL or GAS; both count as fuel here. A false result is never short-circuited, so it
    /// is recomputed on each call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsResIdFuel(int resId)
    {
        bool isClassifiedFuel = false;
        bool isGasCheck = false;
        
        if(resId >= 0 && resId < _isFuelCheck.Length)
        {
            if(_isFuelCheck[resId])
                return true;
        }

        for(int i = 0; i < instance.resources.Count; i++)
        {
            var res = instance.resources[i];

            isGasCheck |= res.classification == ResourceClassification.GAS && res.uniqueId == resId;

            isClassifiedFuel |= res.classification == ResourceClassification.FUEL && res.uniqueId == resId;
        }

        if(resId >= 0 && resId < _isFuelCheck.Length)
            _isFuelCheck[resId] = isClassifiedFuel || isGasCheck;
        
        return isClassifiedFuel || isGasCheck;
    }

    /// <summary>
    /// Needs SetupSpeakerInfoLookup to have run first. An unknown speaker returns the default
    /// SpeakerInfo.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SpeakerInfo GetSpeakerInfo(NarrativeEntryData.Speaker speaker)
    {
        if (_speakerInfoLookup.TryGetValue(speaker, out SpeakerInfo info))
            return info;
        else
            return default(SpeakerInfo);
    }

    /// <summary>
    /// Needs SetupFrequencyInfoLookup to have run first. An unknown frequency returns false with
    /// the default SeekInfo.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetFrequencyInfo(int frequency, out PlayerOmniseeker.SeekInfo ret)
    {
        return _frequencyLookup.TryGetValue(frequency, out ret);
    }

    /// <summary>
    /// Linear search by uniqueId that returns null when the id is absent; the header, sub-header
    /// and gated door lookups below work the same way.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public KeyItemData GetKeyItemById(int keyItemId)
    {
        for(int i = 0; i < keyItemEntries.Count; i++)
        {
            var entry = keyItemEntries[i];
            if (entry.uniqueId == keyItemId)
                return entry;
        }

        return null;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsHeader GetSchematicsHeaderById(int headerId)
    {
        for(int i = 0; i < schematicsHeaderEntries.Count; i++)
        {
            var entry = schematicsHeaderEntries[i];
            if (entry.uniqueId == headerId)
                return entry;
        }

        return null;
    }

    /// <summary>
    /// Indexes by position in schematicsHeaderEntries, not by uniqueId. An index out of range
    /// throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsHeader Level0Tab(int index)
    {
        return schematicsHeaderEntries[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsSubHeader GetSchematicsSubHeaderById(int headerId)
    {
        for(int i = 0; i < schematicsSubHeaderEntries.Count; i++)
        {
            var entry = schematicsSubHeaderEntries[i];
            if (entry.uniqueId == headerId)
                return entry;
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GatedDoorConfiguration GetGatedDoorConfigurationById(int configId)
    {
        for(int i = 0, count = gatedDoorConfigurations.Count; i < count; i++)
        {
            if(gatedDoorConfigurations[i].uniqueId == configId)
                return gatedDoorConfigurations[i];
        }
        
        return null;
    }

    /// <summary>
    /// Falls back to the first config when no id matches, so the list must hold at least one entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ProdTerminalConfig GetProdTerminalConfigById(int configId)
    {
        for(int i = 0; i < prodTerminalConfigs.Count; i++)
        {
            if(prodTerminalConfigs[i].uniqueId == configId)
                return prodTerminalConfigs[i];
        }
        
        return prodTerminalConfigs[0];
    }

    /// <summary>
    /// Uses the tier's numeric enum value as the config id. A tier with no matching config gets the
    /// first entry.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ProdTerminalConfig GetProdTerminalConfigByTier(TechTreeState.ResearchTier tier)
    {
        return GetProdTerminalConfigById((int)tier);
    }

    /// <summary>
    /// Reads the array directly: recipeId must be below _topRecipeId, and an id with no recipe
    /// gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetSchematicsRecipeDataById(int recipeId)
    {
        return _cachedRecipeLookupArray[recipeId];
    }

    /// <summary>
    /// Does not check for -1. Call IsResourceThreshable first, because a resource with no thresher
    /// recipe would make this index -1 into the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetThreshingRecipeForResource(int resId)
    {
        return schematicsRecipeEntries[_cachedThresherRecipesLookupByResId[resId]];
    }

    /// <summary>
    /// Returns the first recipe registered for resId, which is the earliest matching entry in
    /// schematicsRecipeEntries. A missing table, an out-of-range id or an empty slot gives null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetDefaultRecipeFromList(List<SchematicsRecipeData>[] list, int resId)
    {
        if (list == null) return null;
        if (resId < 0 || resId >= list.Length) return null;

        var l = list[resId];
        if (l == null || l.Count <= 0)
            return null;

        return l[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetDefaultSmeltingRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedSmelterRecipesLookupByOutputId, resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetDefaultAssemblerRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedAssemblerRecipesLookupByOutputId, resId);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetDefaultBlastSmeltingRecipeForResource(int resId)
    {
        return GetDefaultRecipeFromList(_cachedBlastSmelterRecipesLookupByOutputId, resId);
    }

    /// <summary>
    /// Groups recipes by GenerateIngredientListKey, so the smelter queries can fetch every recipe
    /// for one ingredient set with a single lookup. Recipes of other crafting methods are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupSmelterRecipeDictionary()
    {
        _smelterRecipeLookup = new Dictionary<int, List<SchematicsRecipeData>>();
        _blastSmelterRecipeLookup = new Dictionary<int, List<SchematicsRecipeData>>();

        for (int i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            switch(schematicsRecipeEntries[i].craftingMethod)
            {
                case CraftingMethod.Smelter:
                {
                    int key = schematicsRecipeEntries[i].GenerateIngredientListKey();
                    if (!_smelterRecipeLookup.TryGetValue(key, out var list))
                    {
                        _smelterRecipeLookup[key] = new List<SchematicsRecipeData>();
                    }

                    _smelterRecipeLookup[key].Add(schematicsRecipeEntries[i]);
                    break;
                }
                
                case CraftingMethod.BlastSmelter:
                {
                    int key = schematicsRecipeEntries[i].GenerateIngredientListKey();
                    if (!_blastSmelterRecipeLookup.TryGetValue(key, out var list))
                    {
                        _blastSmelterRecipeLookup[key] = new List<SchematicsRecipeData>();
                    }

                    _blastSmelterRecipeLookup[key].Add(schematicsRecipeEntries[i]);
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Drops only the dictionaries. The id-indexed arrays from InitRecipeData, the result buffers
    /// and the save-key array are kept. Until InitRuntimeData runs again,
    /// GetMachinesForCraftingType returns null and the seed lookup rebuilds itself on demand. The
    /// speaker, frequency and smelter lookups must be rebuilt before use.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearLookups()
    {
        _smelterRecipeLookup = null;
        _blastSmelterRecipeLookup = null;
        _recipeRequirementLookup = null;
        _craftMachinesByType = null;
        _speakerInfoLookup = null;
        _seedsForPlantsLookup = null;
        _frequencyLookup = null;
    }
    
    /// <summary>
    /// Registers every builder in BuilderInfo.builders, incoming ones included, but leaves incoming
    /// builders out of the per-method lists.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupCraftingTypeLookup()
    {
        _craftMachinesByType = new Dictionary<CraftingMethod, List<BuilderInfo>>();
        for(int i = 0; i < buildableResources.Count; i++)
        {
            BuilderInfo binfo = buildableResources[i];
            BuilderInfo.builders[binfo.uniqueId] = binfo;
            if (binfo.isIncoming) continue;

            if(!_craftMachinesByType.TryGetValue(binfo.craftingMethod, out var list))
            {
                list = new List<BuilderInfo>();
                _craftMachinesByType[binfo.craftingMethod] = list;
            }

            list.Add(binfo);
        }
    }

    /// <summary>
    /// Adds one ingredient id list per recipe under its crafting method, in list order, so a method
    /// with N recipes gets N entries. Within this class only the presence of a Smelter or
    /// BlastSmelter entry is checked, by the smelter queries.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupRecipeRequirementLookup()
    {
        _recipeRequirementLookup = new Dictionary<CraftingMethod, List<List<int>>>();

        for (int i = 0; i < schematicsRecipeEntries.Count; i++)
        {
            var recipe = schematicsRecipeEntries[i];

            if (!_recipeRequirementLookup.TryGetValue(recipe.craftingMethod, out var tierPool))
            {
                tierPool = new List<List<int>>();
                _recipeRequirementLookup[recipe.craftingMethod] = tierPool;
            }

            int key = recipe.GenerateIngredientListKey();            
            tierPool.Add(recipe.ingTypes.Select(c => c.uniqueId).ToList());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupSpeakerInfoLookup()
    {
        _speakerInfoLookup = new Dictionary<NarrativeEntryData.Speaker, SpeakerInfo>();
        foreach(var speaker in speakerInfo)
        {
            _speakerInfoLookup[speaker._speaker] = speaker;
        }
    }
    
    /// <summary>
    /// Keyed by frequency. When two entries share a frequency, the later one replaces the earlier
    /// one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupFrequencyInfoLookup()
    {
        _frequencyLookup = new Dictionary<int, PlayerOmniseeker.SeekInfo>();
        foreach(var info in frequencyInfo)
        {
            _frequencyLookup[info.frequency] = info;
        }
    }

    public ResourceInfo[] _resourcesLookupSaveKeys;

    /// <summary>
    /// Built once, on first read, with a length of the highest id plus one and null in slots no
    /// resource uses. Example: ids 0, 2 and 5 give six slots, with slots 1, 3 and 4 null.
    /// InitRuntimeData and ClearLookups leave it as it is.
    /// </summary>
    public ResourceInfo[] resourcesLookupSaveKeys
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_resourcesLookupSaveKeys == null)
            {
                _resourcesLookupSaveKeys = new ResourceInfo[resources.Count == 0 ? 0 : resources.Max(res => res.uniqueId) + 1];
                foreach (var res in resources)
                {
                    _resourcesLookupSaveKeys[res.uniqueId] = res;
                }
            }
            return _resourcesLookupSaveKeys;
        }
    }

    /// <summary>
    /// inst is a by-value copy, so the ref passed to the interface methods points at this local
    /// copy, not at the caller's stored machine.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMachineState<T>(T inst) where T : struct, IMachineInstance<T>
    {
        return inst.GetPowerInfoRef(ref inst).status.ToString();
    }

    /// <summary>
    /// Formats the typeIndex from the common info as text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMachineTypeName<T>(T inst) where T : struct, IMachineInstance<T>
    {
        return inst.GetCommonInfoRef(ref inst).typeIndex.ToString();
    }

    /// <summary>
    /// Walks the slots up to curCount, skipping invalid indices and inactive pads, and pairs each
    /// slot index with its current instance id. A new list is built on every call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<MachineInstanceRef<TeleporterPadInstance>> GetAllActiveTeleporters()
    {
        List<MachineInstanceRef<TeleporterPadInstance>> result = new List<MachineInstanceRef<TeleporterPadInstance>>();
        var list = MachineManager.instance.GetMachineList<TeleporterPadInstance, TeleporterPadDefinition>(MachineTypeEnum.TeleporterPad);
        for (int i = 0; i < list.curCount; i++)
        {
            if (list.IsValidIndex(i) && list.myInstances[i].commonInfo.isActive)
            {
                result.Add(new MachineInstanceRef<TeleporterPadInstance>(i, list.instanceIds[i], MachineTypeEnum.TeleporterPad));
            }
        }
        return result;
    }
}
