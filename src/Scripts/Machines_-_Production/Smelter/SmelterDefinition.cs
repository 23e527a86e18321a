/*
 * Configures smelter instances and persists them. It registers the instance's static resource
 * functions in the function container, and sets a streamed-visual delegate that switches the
 * machine model on or off. Saving stores the recipe id, the held input resource, and an
 * ExtraSmelterSaveData block with fuel and progress. Loading first resolves a recipe through
 * TrySetupMachineCraftRecipe (saved recipe id, else held resource), then applies the extra block,
 * which sets targetRecipe again from the saved input type and restores fuel and progress. Recipes
 * are looked up by the id of an input resource.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

public class SmelterDefinition : MachineDefinition<SmelterInstance, SmelterDefinition>
{
    public float craftingEfficiency;
    public bool usesFuel;
    public float fuelConsumptionRate;

    /// <summary>
    /// Slot count of the input grid, for example 2 by 3 gives 6.
    /// </summary>
    public int inputCount => invSizeInput.x * invSizeInput.y;

    public int outputCount => invSizeOutput.x * invSizeOutput.y;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<SmelterInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<SmelterInstance>
        {
            addResources = SmelterInstance.AddResources,
            validateAddResources = SmelterInstance.ValidateAddResources,
            refreshInventoryState = SmelterInstance.RefreshInventoryState,
            getAllResourcesOnDeconstruct = SmelterInstance.GetAllResourcesOnDeconstruct
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Smelter;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        this.updateStates = new UpdateStateFunction<SmelterInstance, SmelterDefinition>(SmelterDefinition.UpdateStreamedVisuals);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(
        ref SmelterInstance inst,
        ref StreamedMachineData<SmelterInstance, SmelterDefinition> streamedData,
        float dt)
    {
        // Shown as on only while the instance is active and its power info has a connection. Fuel
        // state plays no part here.
        streamedData.ToggleOnOff(inst.IsMachineOn() && inst.powerInfo.hasConnection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref SmelterInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        base.SaveStateData(ref inst, ref saveData);
        SmelterDefinition.ExtraSmelterSaveData extraSmelterSaveData = new SmelterDefinition.ExtraSmelterSaveData();
        // Stores the first ingredient's id, or -1 when no recipe is set. heldResourceId below
        // mirrors this value so loading can fall back to it.
        extraSmelterSaveData.targetResType = inst.targetRecipe != null ? inst.targetRecipe.ingTypes[0].uniqueId : -1;
        // Holds the id of the first output type, not the recipe's own id. The recipe id goes into
        // saveData.recipeInfo.
        extraSmelterSaveData.targetRecipeId = inst.targetRecipe != null ? inst.targetRecipe.outputTypes[0].uniqueId : -1;
        extraSmelterSaveData.fuelType = inst.currentFuelInfo != null ? inst.currentFuelInfo.uniqueId : -1;
        extraSmelterSaveData.progress = inst.progress;
        extraSmelterSaveData.fuelLeft = inst.fuelLeft;
        extraSmelterSaveData.isCrafting = inst.isCrafting;
        saveData.extraData = extraSmelterSaveData;
        saveData.recipeInfo = inst.targetRecipe != null ? inst.targetRecipe.uniqueId : -1;
        saveData.heldResourceId = extraSmelterSaveData.targetResType;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(
        ref SmelterInstance inst,
        in SaveState.BuildableSaveData saveData)
    {
        base.LoadStateData(ref inst, in saveData);
        ref CommonMachineInfo commonInfo = ref inst.commonInfo;
        SetupMachineRecipeResult machineRecipeResult = inst.myDef.TrySetupMachineCraftRecipe(in commonInfo, in saveData.recipeInfo, SaveState.GetResInfoFromId(saveData.heldResourceId));
        string errorMessage = machineRecipeResult.errorMessage;
        SchematicsRecipeData recipe = machineRecipeResult.recipe;
        // A setup error trips an assertion, and loading then continues with the extra data.
        if (!string.IsNullOrEmpty(errorMessage))
            Debug.Assert(false, errorMessage);
        // Without an extra block, only the base state and the recipe setup apply.
        if (saveData.extraData == null)
            return;
        SmelterDefinition.ExtraSmelterSaveData extra = (SmelterDefinition.ExtraSmelterSaveData)saveData.extraData;
        // Sets targetRecipe to the first recipe that takes the saved input type. The dictionary
        // indexer throws if that id has no entry.
        if (extra.targetResType != -1)
            inst.targetRecipe = SchematicsHandler.Handler.GetInputResourceDictionary()[extra.targetResType].First<SchematicsRecipeData>();
        ResourceInfo resourceInfoFromId = extra.fuelType != -1 ? SaveState.GetResInfoFromId(extra.fuelType) : null;
        inst.currentFuelInfo = resourceInfoFromId;
        inst.progress = extra.progress;
        // When not crafting, the absolute progress is subtracted from the saved fuel and the
        // result is floored at 0. For example, fuelLeft 5 with progress 1.5 gives 3.5. While
        // crafting, the saved fuel is kept as is.
        inst.fuelLeft = !extra.isCrafting ? Mathf.Max(0.0f, extra.fuelLeft - Mathf.Abs(inst.progress)) : extra.fuelLeft;
        inst.isCrafting = extra.isCrafting;
    }

    public bool pauseAiUpdatePingOverTime;
    /// <summary>
    /// Scales every progress step in SmelterInstance.UpdateCrafting.
    /// </summary>
    public float updateInterval = 1f;
    public EventReference customFinishedSound;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref SmelterInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        newInstance.myDef = this;
        // Allocates numInventories slots (input, fuel, output) and initialises each one.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
            newInstance.commonInfo.inventories[index].InitData();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SchematicsRecipeData GetRecipe(int resId)
    {
        // Returns the first recipe listed for this input resource id, or null when none uses it.
        return SchematicsHandler.Handler.GetInputResourceDictionary().TryGetValue(resId, out var recipes) ? recipes.First<SchematicsRecipeData>() : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SetupMachineRecipeResult TrySetupMachineCraftRecipe(in CommonMachineInfo commonInfo, in int recipeId, ResourceInfo heldResource)
    {
        SetupMachineRecipeResult result = new SetupMachineRecipeResult();
        int savedRecipeId = recipeId;
        // A positive saved recipe id takes priority. Ids of 0 or below, including the -1 saved
        // when there was no recipe, fall back to the held resource. With neither, the result
        // carries no recipe and no error.
        if (savedRecipeId > 0)
        {
            // Find returns null when no entry has that id, and that case produces the error
            // message.
            result.recipe = GameDefines.instance.schematicsRecipeEntries.Find(recipe => recipe.uniqueId == savedRecipeId);
            if (result.recipe == null)
                result.errorMessage = "No recipe with id " + savedRecipeId + " for " + this.displayName;
        }
        else if (heldResource != null)
            result.recipe = this.GetRecipe(heldResource.uniqueId);
        return result;
    }

    /// <summary>
    /// Extra smelter state saved alongside the common buildable data. Ids use -1 for none.
    /// </summary>
    [Serializable]
    public class ExtraSmelterSaveData
    {
        public int targetResType;
        public int targetRecipeId;
        public int fuelType;
        public float progress;
        public float fuelLeft;
        public bool isCrafting;
    }
}
