using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SmelterDefinition : MachineDefinition<SmelterInstance, SmelterDefinition>
{
    public float craftingEfficiency;
    public bool usesFuel;
    public float fuelConsumptionRate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<SmelterInstance> CreateResourceContainerImplementation()
    {
        return new FunctionContainerForMachineInstance<SmelterInstance>(new SmelterFunctionInitInfo(SmelterInstance.AddResources, SmelterInstance.ValidateAddResources, SmelterInstance.RefreshInventoryState, SmelterInstance.GetAllResourcesOnDeconstruct));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Smelter;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        this.updateStreamedVisuals = new StreamedMachineData<SmelterInstance, SmelterDefinition>.VisualsUpdate(SmelterDefinition.UpdateStreamedVisuals);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(
        ref SmelterInstance inst,
        ref StreamedMachineData<SmelterInstance, SmelterDefinition> streamedData,
        float dt)
    {
        streamedData.instance.commonInfo.animator.SetBool("Working", inst.IsMachineOn() && inst.powerInfo.hasPower);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref SmelterInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        SmelterDefinition.ExtraSmelterSaveData extraSmelterSaveData = new SmelterDefinition.ExtraSmelterSaveData();
        extraSmelterSaveData.targetResType = inst.targetRecipe != null ? inst.targetRecipe.input.resourceType : -1;
        extraSmelterSaveData.targetRecipeId = inst.targetRecipe != null ? inst.targetRecipe.outputs[0].resourceType : -1;
        extraSmelterSaveData.fuelType = inst.currentFuelInfo != null ? inst.currentFuelInfo.resourceType : -1;
        extraSmelterSaveData.progress = inst.progress;
        extraSmelterSaveData.fuelLeft = inst.fuelLeft;
        extraSmelterSaveData.isCrafting = inst.isCrafting;
        saveData.extra = extraSmelterSaveData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(
        ref SmelterInstance inst,
        in SaveState.BuildableSaveData saveData)
    {
        base.LoadStateData(ref inst, in saveData);
        ref CommonMachineInfo commonInfo = ref inst.commonInfo;
        SetupMachineRecipeResult machineRecipeResult = commonInfo.myDef.TrySetupMachineCraftRecipe(in commonInfo, in saveData.recipeInfo, SaveState.GetResInfoFromId(saveData.heldResourceId));
        string errorMessage = machineRecipeResult.errorMessage;
        SchematicsRecipeData recipe = machineRecipeResult.recipe;
        if (!string.IsNullOrEmpty(errorMessage))
            Debug.Assert(false, errorMessage);
        if (saveData.extra == null)
            return;
        SmelterDefinition.ExtraSmelterSaveData extra = (SmelterDefinition.ExtraSmelterSaveData)saveData.extra;
        if (extra.targetResType != -1)
            inst.targetRecipe = schematics.main.GetInputResourceDictionary()[extra.targetResType].First<SchematicsRecipeData>();
        ResourceInfo resourceInfoFromId = extra.fuelType != -1 ? SaveState.GetResInfoFromId(extra.fuelType) : null;
        inst.currentFuelInfo = resourceInfoFromId;
        inst.progress = extra.progress;
        inst.fuelLeft = !extra.isCrafting ? Mathf.Max(0.0f, extra.fuelLeft - Mathf.Abs(inst.progress)) : extra.fuelLeft;
        inst.isCrafting = extra.isCrafting;
    }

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
