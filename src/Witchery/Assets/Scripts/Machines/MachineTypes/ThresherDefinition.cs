/*
 * Definition for threshers. Each instance gets three inventories, with the input and fuel
 * inventories marked as inputs, and resource handling is wired to ThresherInstance's static
 * methods. Idle audio follows the on state only for fuel users, and the streamed visuals toggle
 * with isOn. Fuel, current schematic, progress and the crafting flag are saved to and restored
 * from ExtraThresherSaveData.
 */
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

    /// <summary>
    /// Slot count is width times height of the output grid, so a 3 by 2 output gives 6.
    /// </summary>
    public int outputCount => invSizeOutput.x * invSizeOutput.y;

    public override bool ShouldTieIdleAudioWithIsOnState()
    {
        return usesFuel;
    }

    public override FunctionContainerForMachineInstance<ThresherInstance> CreateResourceContainerImplementation()
    {
        var retval = new FunctionContainerForMachineInstance<ThresherInstance>
        {
            addResources = ThresherInstance.AddResources,
            validateAddResources = ThresherInstance.ValidateAddResources,
            getAllResourcesOnDeconstruct = ThresherInstance.GetAllResourcesOnDeconstruct
        };
        return retval;
    }
    
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.Thresher;
    }
    
    public override void InitInstance(ref ThresherInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // InitInstance runs before these fields are copied onto the instance, so each instance
        // holds the definition's fuel settings from creation.
        newInstance.myDef = this;
        newInstance.usesFuel = usesFuel;
        newInstance.energyConsumption = fuelConsumptionRate;
        newInstance.commonInfo.inventories = new Inventory[3];
        for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
            newInstance.commonInfo.inventories[i].InitData();
        // Both assignments happen in one chained statement; each inventory was initialised just
        // above.
        newInstance.GetInputInventory().isInputInventory = newInstance.GetFuelInventory().isInputInventory = true;
    }

    public override void CacheUpdateDelegates()
    {
        base.CacheUpdateDelegates();
        // The only streamed visual update is switching on or off to match isOn.
        updateStates = UpdateStreamedVisuals;
    }

    public static void UpdateStreamedVisuals(ref ThresherInstance inst, ref StreamedMachineData<ThresherInstance, ThresherDefinition> streamedData, float dt)
    {
        streamedData.ToggleOnOff(inst.isOn);
    }

    public override void SaveStateData(ref ThresherInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        // -1 marks no fuel and no schematic. curPlant is the id of the schematic's first
        // ingredient type.
        saveData.extraData = new ExtraThresherSaveData()
        {
            fuelType = inst.currentFuelInfo != null ? inst.currentFuelInfo.uniqueId : -1,
            fuelLeft = inst.fuelLeft,
            curPlant = inst.curSchematic != null ? inst.curSchematic.ingTypes[0].uniqueId : -1,
            curSchematic = inst.curSchematic != null ? inst.curSchematic.uniqueId : -1,
            curPlantProgress = inst.progress,
            isCrafting = inst.isCrafting
        };
    }

    public override void LoadStateData(ref ThresherInstance inst, in SaveState.BuildableSaveData saveData)
    {
        // The as cast gives null for missing or other extra data, which leaves the instance as
        // InitInstance set it.
        var customSaveData = (saveData.extraData as ExtraThresherSaveData);
        if (customSaveData != null)
        {
            inst.currentFuelInfo = customSaveData.fuelType != -1 ? SaveState.GetResInfoFromId(customSaveData.fuelType) : null;
            inst.fuelLeft = customSaveData.fuelLeft;
            // hasFuel is not saved; it is derived, so a fuelLeft of 0 loads as no fuel.
            inst.hasFuel = inst.fuelLeft > 0f;

            // Find returns null for -1 or an unknown id, so both the current and last schematic
            // end up null in that case.
            inst.curSchematic = GameDefines.instance.schematicsRecipeEntries.Find(recipe => recipe.uniqueId == customSaveData.curSchematic);
            inst.lastSchematic = inst.curSchematic;

            inst.progress = customSaveData.curPlantProgress;

            // Crafting resumes only when the saved schematic was found.
            inst.isCrafting = customSaveData.isCrafting && inst.curSchematic != null;
        }
    }
}
