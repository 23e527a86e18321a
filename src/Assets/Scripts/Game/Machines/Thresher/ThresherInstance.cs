using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct ThresherInstance : 
    IMachineInstance<ThresherInstance, ThresherDefinition> {

    public ThresherDefinition myDef { 
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get {
            #if UNITY_EDITOR
            return _myDef.islandIndex != World.currentIslandIndex
              ? MachineRegistry._GetInstanceDefGlobal<ThresherDefinition>(_myDef.machineIndex)
              : _myDef;
            #else
            return _myDef;
            #endif
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        set => _myDef = value;
    }

    public FunctionContainerForMachineInstance<ThresherInstance> funcStruct {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => myDef.funcContainer;
    }

    #region InstanceInterface
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref ThresherInstance inst)
    {
        return ref inst.commonInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref GridInfo GetGridInfoRef(ref ThresherInstance inst)
    {
        return ref inst.gridInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref PowerInfo GetPowerInfoRef(ref ThresherInstance inst)
    {
        return ref inst.powerInfo;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public GridInfo GetMyGridInfo()
    {
        return gridInfo;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo)
    {
        this.gridInfo = newGridInfo;
    }
    public int numInventories {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => commonInfo.inventories.Length;
    }
    public float curEfficiency {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => isCrafting ? craftingEfficiency : 0f;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        commonInfo.SetGameObjReference(obj);
    }

    public bool isOn => isCrafting;

    public MachineInstanceRef<ThresherInstance> selfRef {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => new MachineInstanceRef<ThresherInstance>(commonInfo.index, commonInfo.instanceId, commonInfo.typeIndex);
    }
    public int idx {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => commonInfo.index;
    }
    public bool hasPower {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => usesFuel ? hasFuel : powerInfo.curPowerStatus == MachinePowerState.Powered;
    }
    public float currentProgress {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        get => progress / 100f;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool Exists()
    {
        return commonInfo.isActive;
    }
    #endregion

    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public ThresherDefinition _myDef;
    public float fuelLeft;
    public bool hasFuel;
    public float energyConsumption;
    public ResourceInfo currentFuelInfo;
    public SchematicsRecipeData curSchematic;
    public SchematicsRecipeData lastSchematic;
    public float progress;
    public float craftingEfficiency;
    public bool isCrafting;
    public bool usesFuel;
    public static float thresherSpeedMultiplier = 1f;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in ThresherInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        fuelLeft = src.fuelLeft;
        hasFuel = src.hasFuel;
        energyConsumption = src.energyConsumption;
        currentFuelInfo = src.currentFuelInfo;
        curSchematic = src.curSchematic;
        lastSchematic = src.lastSchematic;
        progress = src.progress;
        craftingEfficiency = src.craftingEfficiency;
        isCrafting = src.isCrafting;
        usesFuel = src.usesFuel;
    }

    #region InventoryInterface
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref Inventory GetOutputInventory()
    {
        return ref commonInfo.inventories[0];
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref Inventory GetInputInventory()
    {
        return ref commonInfo.inventories[1];
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ref Inventory GetFuelInventory()
    {
        return ref commonInfo.inventories[2];
    }
    #endregion

    #region SimUpdate
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        if (isCrafting) {
            UpdateCrafting(dt);
        } else if (curSchematic != null && CanAddResources(curSchematic)) {
            StartCrafting(curSchematic);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool RemoveResources(int resId, int count, out int removed)
    {
        removed = GetInputInventory().TryRemoveResources(resId, count);
        return removed == count;
    }

    #endregion
    #region FuelStuff
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public float ConsumeFuel(float deltaTime)
    {
      if (!hasFuel) {
        return 0f;
      }
      float num = deltaTime * energyConsumption;
      if (num > fuelLeft) {
        float num2 = fuelLeft / energyConsumption;
        fuelLeft = 0f;
        hasFuel = false;
        return num2;
      }
      fuelLeft -= num;
      return deltaTime;
    }
    #endregion
    #region Crafting
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void ClearCrafting()
    {
        isCrafting = false;
        progress = 0f;
        craftingEfficiency = 0f;
        curSchematic = null;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void StartCrafting(SchematicsRecipeData schematic)
    {
        progress = 0f;
        curSchematic = schematic;
        lastSchematic = curSchematic;
        isCrafting = true;
    }

    #endregion
    #region Update
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void UpdateCrafting(float dt)
    {
        if (isCrafting)
        {
            craftingEfficiency = 1f;
            float deltaTime = dt;
            if (usesFuel)
            {
        #if UNITY_EDITOR
                UnityEngine.Assertions.Assert.IsTrue(fuelLeft >= 0);
        #endif
                deltaTime = ConsumeFuel(dt * thresherSpeedMultiplier);
                craftingEfficiency = deltaTime / (dt * thresherSpeedMultiplier);
            }
            else
            {
                deltaTime *= thresherSpeedMultiplier;
                craftingEfficiency = 1f;
            }
            progress += curSchematic.BaseCraftSpeed * deltaTime * craftingEfficiency;
            bool flag = progress > 100f;

            if (flag) {
                progress = 0f;
                if (curSchematic.amountObtained > 0 && TakePlantsToThresh()) {
                    for (int i = 0; i < curSchematic.outputTypes.Length; i++)
                        GetOutputInventory().AddResources(curSchematic.outputTypes[i].uniqueId, out int _, curSchematic.outputQuantities[i]);
                    if(curSchematic.resultingItem == 24) {
                        // sugar cane gives more accelerant
                        AddResources(19, out _, (Mathf.Max(curSchematic.amountObtained / 2, 1))); // bonus accelerant output
                    }
                } else {
                    ClearCrafting();
                }
            }
            if (progress > 100f)
            {
                progress = 0f;
            }
        }
    }

    #endregion
    #region Add / Remove Resources

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool CanAddResources(SchematicsRecipeData plantType)
    {
        return !isCrafting && (hasFuel || hasPower) && HasPlantsToThresh() && plantType != null;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool HasPlantsToThresh()
    {
        return GetInputInventory().DoesInvHaveThese(curSchematic.ingredients);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool TakePlantsToThresh()
    {
        foreach (ResourceStack resourceStack in curSchematic.ingredients)
        {
    #if UNITY_EDITOR
            if (float.IsNaN(resourceStack.count))
            {
                Debug.LogError(('<' + myDef.name + "> ThresherInstance.TakePlantsToThresh() tried to remove resource with NaN amount!"));
            }
    #endif
            if (!RemoveResources(resourceStack.id, resourceStack.count, out int num)) {
                return false;
            }
        }
        return true;
    }

    #endregion
    #region Fuel
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public void RefreshHasFuel()
    {
        hasFuel = GetFuelInventory().HasFuel();
        List<ResourceStack> fuelResources = GetFuelInventory().GetAllResourcesInInv();
        if (hasFuel && fuelResources.TryGetFirst(out ResourceStack stack, x =>
            x.id == fuelResources[0].id)) {
            currentFuelInfo = GetFuelInventory().GetAllResourcesInInv().TryGetFirst<ResourceStack>(x => x.id == stack.id).info;
            fuelLeft = Mathf.Max(50 * (stack.count * currentFuelInfo.fuelAmount), fuelLeft);
        }
    }

    #endregion
    #region DeconstructMachine

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ThresherInstance me)
    {
        List<ResourceStack> list = new List<ResourceStack>();
        List<ResourceStack> allResourcesInInv = me.GetInputInventory().GetAllResourcesInInv();
        List<ResourceStack> allResourcesInInv2 = me.GetOutputInventory().GetAllResourcesInInv();
        List<ResourceStack> allResourcesInInv3 = me.GetFuelInventory().GetAllResourcesInInv();
        allResourcesInInv.AddRange(allResourcesInInv2);
        allResourcesInInv.AddRange(allResourcesInInv3);
        for (int i = 0; i < allResourcesInInv.Count; i++)
        {
            bool flag = false;
            ResourceStack resourceStack = allResourcesInInv[i];
            if (resourceStack.count > 0)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].id == resourceStack.id)
                    {
                        ResourceStack mergedStack = list[j];
                        mergedStack.count += resourceStack.count;
                        list[j] = mergedStack;
                        flag = true;
                    }
                }
                if (!flag)
                {
                    list.Add(resourceStack);
                }
            }
        }
        return list;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct()
    {
        return GetAllResourcesOnDeconstruct(ref this);
    }

    #endregion

    #region Inventory

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool ValidateAddResources(ref ThresherInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        slotNum = -1;
        if (inventoryIndex == 0)
        {
            return false;
        }
        if (inventoryIndex != 1)
        {
            if (inventoryIndex != 2)
            {
                return false;
            }
            slotNum = me.GetFuelInventory().GetSlotForThisIDThatHasRoom(resId);
        }
        else
        {
            slotNum = me.GetInputInventory().GetSlotForThisIDThatHasRoom(resId);
        }
        return slotNum != -1;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        return ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static bool AddResources(ref ThresherInstance me, int resId, out int remainder, int count = 1)
    {
        Inventory inventory = me.GetFuelInventory();
        if (!(SaveState.GetResInfoFromId(resId)?.fuelAmount > 0f))
        {
            inventory = me.GetInputInventory();
            if (!me.isCrafting)
                me.curSchematic = GameDefines.instance.schematicsRecipeEntries.Find(recipe => recipe.craftingMethod == CraftingMethod.Thresher && recipe.ingTypes[0].uniqueId == resId) ?? me.curSchematic;
        }
        bool result = inventory.AddResources(resId, out remainder, count);
        me.RefreshHasFuel();
        return result;
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public bool AddResources(int resId, out int remainder, int count)
    {
        return AddResources(ref this, resId, out remainder, count);
    }

    #endregion

    void IMachineInstance<ThresherInstance>.CopyFrom(in ThresherInstance src)
    {
        CopyFrom(src);
    }
}
