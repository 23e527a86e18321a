/*
 * Holds the state of one repairable elevator as a value-type machine instance: grid, power and
 * common storage data, a list of door configurations with the active one, a repair/upgrade stage
 * counter, and a fixed table of up to seven resource requirements. SetConfigList picks the first
 * configuration and builds the requirement table. AddResources stores items in inventory 0 and
 * rebuilds the table, so its current counts follow what is held. ProcessUpgrade advances the stage
 * once every requirement is met, can remove the items, and rebuilds the table. The simulation tick
 * does nothing, so state changes only through these resource calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable] //Structs must be marked serializable or they will not appear in the editor!
public struct RepairableElevatorInstance : IMachineInstance<RepairableElevatorInstance, RepairableElevatorDefinition>
{

    // Required Variable
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    // Definition
    public RepairableElevatorDefinition _myDef;
    /// <summary>
    /// Accessor over the public _myDef field. funcStruct and numInventories both read through it,
    /// so a definition must be assigned before either is used.
    /// </summary>
    public RepairableElevatorDefinition myDef
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => _myDef;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set => _myDef = value;
    }


    // FunctionStruct
    public FunctionContainerForMachineInstance<RepairableElevatorInstance> funcStruct
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => myDef.funcContainer;
    }

    #region Function Overrides

    // Storage
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref RepairableElevatorInstance inst)
    {
        return ref inst.commonInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref RepairableElevatorInstance inst)
    {
        return ref inst.gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref RepairableElevatorInstance inst)
    {
        return ref inst.powerInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        gridInfo = newGridInfo;
    }

    /// <summary>
    /// The inventory count comes from the definition, not from the length of
    /// commonInfo.inventories.
    /// </summary>
    public int numInventories
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => myDef.INTERNAL_NumInternalInventories;
    }

    // Visuals
    public float curEfficiency
    {
        // Efficiency is fixed at 1 whatever the state.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => 1f;
    }

    #endregion

    #region Data

    // Core
    public GatedDoorConfiguration[] myConfigs;
    /// <summary>
    /// The configuration whose ingredient lists fill the requirement table. SetConfigList sets it
    /// to the first entry of myConfigs.
    /// </summary>
    public GatedDoorConfiguration myConfig;
    public int interactionState; // Current stage repair/upgrade level; which prefab will be used in this state. 
    #endregion

    // Sim
    public const int MAX_RES_TYPES = 7;
    /// <summary>
    /// Reset to 0 on every requirement refresh and not raised anywhere in this struct. The power
    /// property reports this value.
    /// </summary>
    public float targetEnergyRequirement;
    /// <summary>
    /// Fixed table of MAX_RES_TYPES slots, created on the first refresh. Each used slot pairs a
    /// resource with its required amount and with how much of that inventory 0 covers. Unused slots
    /// hold ResourceEnum.None with zero counts.
    /// </summary>
    public ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired;
    public float curEnergyAvailable, mostEnergyAvailable;
    public static RepairableElevatorInstance DEFAULT_STATE;
    public float power { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => targetEnergyRequirement; }

    // Interface
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
    }

    #region Combine Machine
    /// <summary>
    /// Both flags report true unconditionally, so this machine always counts as activated and
    /// interacted with.
    /// </summary>
    public bool beenActivated { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => true; }
    public bool beenInteractedWith { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => true; }

    /// <summary>
    /// No per-tick work. The elevator changes only through its resource and upgrade calls.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
    }

    /// <summary>
    /// The array fields are cloned, so the copy does not share its configuration list or
    /// requirement table with src, and a null array stays null. Array.Clone is shallow, so the
    /// GatedDoorConfiguration objects inside myConfigs are still shared.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CopyFrom(in RepairableElevatorInstance src)
    {
        gridInfo = src.gridInfo;                                                                        // Grid
        powerInfo = src.powerInfo;                                                                      // Power
        commonInfo = src.commonInfo;                                                                    // Common

        myConfigs = (GatedDoorConfiguration[])src.myConfigs?.Clone();                                   // Configs list
        myConfig = src.myConfig;                                                                        // Current config
        interactionState = src.interactionState;

        mostEnergyAvailable = src.mostEnergyAvailable;
        targetEnergyRequirement = src.targetEnergyRequirement;
        resourcesRequired = src.resourcesRequired != null ? (ProductionTerminalDefinition.ResourceRequirementData[])src.resourcesRequired.Clone() : null;
        curEnergyAvailable = src.curEnergyAvailable;
    }
    #endregion

    #region Resources

    /// <summary>
    /// Returns a reference into inventory 0, so callers change the stored inventory in place. The
    /// inventories array must already be allocated.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory()
    {
        return ref commonInfo.inventories[0];
    }

    /// <summary>
    /// Wraps inventory index 0 of the common info in a StorageUser.
    /// </summary>
    public StorageUser input
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => new StorageUser(commonInfo.CreateGenericRef(), 0);
    }

    /// <summary>
    /// Built fresh from the requirement table on every read.
    /// </summary>
    public Dictionary<ResourceInfo, int> upgradeCostDict
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => ProductionTerminalDefinition.ResourceRequirementData.GetCostDict(resourcesRequired);
    }

    public string[] upgradeCostStrings
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => ProductionTerminalDefinition.ResourceRequirementData.GetCostStrings(resourcesRequired);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetConfigList(GatedDoorConfiguration[] configs)
    {
        // Should never be null or empty, someone messed up if this is the case
        myConfigs = configs;
        // Index 0 becomes the active configuration, and the refresh that follows rebuilds the
        // requirement table from it.
        myConfig = myConfigs[0];
        RefreshResourceRequirements();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void RefreshResourceRequirements()
    {
        // Passes its own fields by ref, so the static helper rewrites this instance's table and
        // energy target. commonInfo.isActive decides whether any requirements are filled in.
        SetResourceRequirements(ref resourcesRequired, ref targetEnergyRequirement, ref GetInputInventory(), myConfig, commonInfo.isActive);
    }

    /// <summary>
    /// Rebuilds the requirement table in place. Every slot is cleared first. Then, when isValid is
    /// set and a config is given, the ingredient lists are laid into consecutive slots and each
    /// slot's current count is seeded from the inventory. An inactive machine or a null config
    /// leaves all slots empty.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static void SetResourceRequirements(ref ProductionTerminalDefinition.ResourceRequirementData[] resourcesRequired, ref float targetEnergyRequirement, ref Inventory inv, GatedDoorConfiguration config, bool isValid)
    {
        // Initialize objects if needed
        if (resourcesRequired == null)
        {
            // Allocated once at MAX_RES_TYPES entries; later calls reuse the same array.
            resourcesRequired = new ProductionTerminalDefinition.ResourceRequirementData[MAX_RES_TYPES];
            for (int i = 0; i < resourcesRequired.Length; i++)
            {
                resourcesRequired[i].Initialize(ResourceEnum.None, 0, 0);
            }
        }
        else
        {
            // An existing table keeps its length and only has every slot reset to None with zero
            // counts.
            for (int i = 0; i < resourcesRequired.Length; i++)
            {
                resourcesRequired[i].SetResourceInfo(ResourceEnum.None);
                resourcesRequired[i].SetResourceCounts(0, 0);
            }
        }
        
        targetEnergyRequirement = 0;

        if (isValid && config != null)
        {
            // Now check inventory for those resources and update the amount still required
            List<ResourceStack>[] secondaryIngredItem = { config.outerBoxIngredIDs, config.ingredNetworkResourceIDs, config.ingredNetworkEliteResourceIDs, config.ingredIDs, config.eliteIngredIDs };
            // The five lists are joined in this order, with slot carried across lists. For
            // example, 2 outer-box, 3 network and 4 plain ingredients fill slots 0-1, 2-4 and 5-6.
            // The last 2 plain ingredients are dropped because the inner loop stops once slot
            // reaches the table length.
            int slot = 0;
            for (int j = 0; j < secondaryIngredItem.Length; j++)
            {
                List<ResourceStack> resList = secondaryIngredItem[j];
                for (int i = 0; i < resList.Count && slot < resourcesRequired.Length; i++, slot++)
                {
                    ResourceEnum resType = ResourceEnum.IntToResourceEnum(resList[i].id);
                    // Only the first inventory slot holding this resource is read, so an amount
                    // split across several stacks counts just that first stack.
                    int target = inv.GetFirstSlotWithResource((int)resType, out _);
                    resourcesRequired[slot].Initialize(resType, 0, resList[i].count);
                    if (target != -1)
                    {
                        // The current count is capped at the requirement. Needing 5 while 8 are
                        // held records 5; needing 5 while 3 are held records 3.
                        resourcesRequired[slot].addCount(Math.Min(inv.myStacks[target].count, resList[i].count));
                    }
                }
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckForRequiredResources()
    {
        // Return true if nothing is required; if we require anything, return false
        bool result = true;
        // result starts true and the loop never stops early. Any slot with requiredCount above 0
        // makes the result false, and unused None slots (requiredCount 0) pass.
        for (int i = 0; i < resourcesRequired.Length; i++)
        {
            result &= resourcesRequired[i].requiredCount <= 0;
        }
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetCurCount(int index, out int resId, out int curCount, out int requiredCount)
    {
        // An out-of-range index or an empty slot reports resId 0 with -1 for both counts, which
        // marks an unused slot.
        if (index < 0 || index >= MAX_RES_TYPES || index > resourcesRequired.Length || resourcesRequired[index].resourceId == ResourceEnum.None)
        {
            resId = 0; curCount = -1; requiredCount = -1; return;
        }
        resId = (int)resourcesRequired[index].resourceId;
        curCount = resourcesRequired[index].curCount;
        requiredCount = resourcesRequired[index].requiredCount;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void MarkAsDiscovered()
    {
        gridInfo.MarkAsDiscovered();
    }

    /// <summary>
    /// Call this whenever an elevator is upgraded. 
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ProcessUpgrade(int startingState, bool consumeResources = true)
    {
        // State transition with resources
        if (commonInfo.inventories[0].myStacks != null)
        {
            // Requirement slot i is paired with inventory stack i by position, not by resource
            // type.
            for (int i = 0; i < commonInfo.inventories[0].myStacks.Length; i++)
            {
                resourcesRequired[i].ConsumeCurCount(commonInfo.inventories[0].myStacks[i]);
            }
        }
        if (CheckForRequiredResources())
        {
            // The stage advances by exactly one, and only when the whole table is satisfied.
            // Otherwise nothing else in this method changes state.
            interactionState++;
            // consumeResources is part of the loop condition, so false skips every removal but
            // still advances the stage.
            for (int i = 0; consumeResources && i < resourcesRequired.Length; i++)
                GetInputInventory().TryRemoveResources((int)resourcesRequired[i].resourceId, resourcesRequired[i].quantity);
            // Rebuilt after removal so that the current counts reflect the reduced inventory.
            RefreshResourceRequirements();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(ref RepairableElevatorInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        // 1. Check if res exists and is a valid match for a slot we are looking for.
        slotNum = 0;
        // if we're looking for an exact match and the resource ID targeted doesn't match the resource ingredient ID, just invalidate this resource. 
        for (; slotNum < MAX_RES_TYPES; slotNum++)
        {
            // Slots that need nothing more are always skipped, whatever the validation type.
            if (me.resourcesRequired[slotNum].requiredCount <= 0)
            {
                continue; // Skip if we dont need additional
            }
            else if (validationType == AddResourceValidationType.Exact)
            {
                // skip to next iteration if this is not a match
                if (me.resourcesRequired[slotNum].resourceId != ResourceEnum.IntToResourceEnum(resId))
                {
                    continue;
                }
            }
            // if we are looking for any matching resource type, just keep going until we find a slot with a type we need
            else
            {
                // For non-Exact validation, the first slot still needing some resource other than
                // resId is returned. Slots of resId's own type are passed over.
                if (me.resourcesRequired[slotNum].resourceId == ResourceEnum.None)
                {
                    break; // if there are no more resources of significance, all types have been searched and none were found
                }

                // Match found if we don't need any more, but this is not an exact match case, so we skip both. 
                if (me.resourcesRequired[slotNum].resourceId == ResourceEnum.IntToResourceEnum(resId))
                {
                    continue;
                }
            }

            // At this point, we have found either an exact match or an element match. We also have required resources, so we're done!
            return true;
        }

        // There are no suitable new slots available!
        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        // Passes this struct by ref to the static form.
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    // Override refuses resources, we always accept. 
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool AddResources(ref RepairableElevatorInstance me, int resId, out int remainder, int count = 1)
    {
        // No check against the requirement table is made before storing into inventory 0.
        bool added = me.GetInputInventory().AddResources(resId, out remainder, count);
        // The table is rebuilt after every add, so its current counts follow the new inventory
        // contents.
        me.RefreshResourceRequirements();
        return added;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        // Instance form that forwards this struct by ref.
        return AddResources(ref this, resId, out remainder, count);
    }
    #endregion Resources
}
