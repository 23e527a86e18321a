using System;

public class ThresherDefinition : MachineDefinition<ThresherInstance, ThresherDefinition>
{
    [Serializable]
    public class ExtraThresherSaveData
    {
        public int fuelType;
        public float fuelLeft;
        public int curPlant;
        public int curSchematic;
        public float curPlantProgress;
        public bool isCrafting;
    }

    public float craftingEfficiency;
    public bool usesFuel;
    public float fuelConsumptionRate;

    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return usesFuel;
    }

    public override FunctionContainerForMachineInstance<ThresherInstance> CreateResourceContainerImplementation()
    {
        var retval = new ResourceContainerImplementation();
        retval.InitFunctionContainer(this);
        return retval;
    }
    
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Thresher;
    }
    
    public override void InitInstance(ref ThresherInstance newInstance)
    {
        newInstance.commonInfo.variationInfo.numActiveAtOnce = 2;
        newInstance.native.functionContainer = new ResourceContainerImplementation();
        
        newInstance.craftingInfo.animatorParameters.TryGetValue("IsCrafting", out newInstance.craftingInfo.animationBoolIdHash);
        newInstance.craftingInfo.UpdateIdPoolFromSpeciesInfo();
    }

    public override void CacheUpdateDelegates()
    {
        base.CacheUpdateDelegates();
        overrideUpdateVisuals = (int)GPUI_Manager.MachineGpuiUpdateType.Active;
        overrideUpdateRemainderVisuals = _stepClosestTryClearInactive;

        instanceListToSave = ((int) SaveState.SaveExecutionOrder.Thresher);

        overrideStreamUpdateVisuals = UpdateStreamedVisuals;
    }

    public static void UpdateStreamedVisuals(ref ThresherInstance inst, ref StreamedMachineData<ThresherInstance, ThresherDefinition> streamedData, float dt)
    {
        if (streamedData.LODChange == 0 || streamedData.LODChange == ((BuilderTypes.INVALID_LOD + BuilderTypes.MIN_LOD_LEVEL)/2))
            inst.StreamedVisualUpdate(ref streamedData, 0, dt);
    }

    public override void SaveStateData(ref ThresherInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        saveData.customData = new ExtraThresherSaveData()
        {
            fuelType = inst.fuelState.fuelType,
            fuelLeft = inst.fuelState.fuelLeft,
            curPlant = inst.craftingInfo.curPlant,
            curSchematic = inst.craftingInfo.curSchematic,
            curPlantProgress = inst.craftingInfo.acceleration,
            isCrafting = inst.craftingInfo.isCrafting
        };
    }

    public override void LoadStateData(ref ThresherInstance inst, in SaveState.BuildableSaveData saveData)
    {
        var customSaveData = ((ExtraThresherSaveData) saveData.customData);
        if (customSaveData != null)
        {
            inst.fuelState.fuelType = customSaveData.fuelType;
            inst.fuelState.fuelLeft = customSaveData.fuelLeft;

            inst.craftingInfo.curPlant = customSaveData.curPlant;
            inst.craftingInfo.curSchematic = customSaveData.curSchematic;

            inst.craftingInfo.acceleration = customSaveData.curPlantProgress;

            inst.craftingInfo.isCrafting = customSaveData.isCrafting;
        }
    }
}
