/*
 * Runtime state of one smelter with three inventories: input 0, fuel 1 and output 2. It holds a
 * target recipe picked from input resources and a progress value measured in recipe cycles.
 * SimUpdate refreshes fuel, checks power, output space and pause state, and then calls
 * UpdateCrafting with dt scaled by efficiency. UpdateCrafting starts a cycle by removing the
 * ingredients, advances progress, and at 1 plays the finish sound, burns fuel and adds the outputs
 * to inventory 2. The static methods are the ones SmelterDefinition registers in funcContainer,
 * and the instance overloads forward to them with ref this. smelterSpeedMultiplier is static, so
 * one value applies to every smelter.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using FMODUnity;
using UnityEngine;

[Serializable]
public struct SmelterInstance :
  IMachineInstance<SmelterInstance, SmelterDefinition>,
  IMachineInstance<SmelterInstance>,
  IUntypedMachineInstance
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public SmelterDefinition _myDef;
    public SchematicsRecipeData targetRecipe;
    public ResourceInfo currentFuelInfo;
    /// <summary>
    /// Fraction of the current cycle. Overshoot past 1 is kept after subtracting 1, and the idle
    /// branch of UpdateCrafting moves any leftover value back toward 0.
    /// </summary>
    public float progress;
    public bool isCrafting;
    public bool hasFuel;
    public float fuelLeft;
    /// <summary>
    /// Static, so changing it speeds up or slows down every smelter at once.
    /// </summary>
    public static float smelterSpeedMultiplier = 1f;
    public SmelterDefinition myDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this._myDef;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this._myDef = value;
        }
    }
    public MachineInstanceRef<SmelterInstance> selfRef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => new MachineInstanceRef<SmelterInstance>(commonInfo.index, commonInfo.instanceId, commonInfo.typeIndex);
    }
    public int idx
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => commonInfo.index;
    }
    public bool hasPower
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => myDef.usesFuel ? hasFuel : powerInfo.curPowerStatus == MachinePowerState.Powered;
    }
    public float currentProgress
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Mathf.Clamp01(progress);
    }
    public float currentFuelProgress
    {
        // Returns 0 when there is no fuel info or its fuelAmount is not positive, which avoids
        // dividing by zero. Otherwise it gives, for example, 3 left of 12 as 0.25.
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => currentFuelInfo != null && currentFuelInfo.fuelAmount > 0f ? Mathf.Clamp01(fuelLeft / currentFuelInfo.fuelAmount) : 0f;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Exists() => commonInfo.isActive;
    public FunctionContainerForMachineInstance<SmelterInstance> funcStruct
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.myDef.funcContainer;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfoRef(ref SmelterInstance inst) => ref inst.commonInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfoRef(ref SmelterInstance inst) => ref inst.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfoRef(ref SmelterInstance inst) => ref inst.powerInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GridInfo GetMyGridInfo() => this.gridInfo;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMyGridInfo(GridInfo newGridInfo) => this.gridInfo = newGridInfo;

    public int numInventories
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return 3;
        }
    }
    public float curEfficiency
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Taken from the definition; SimUpdate multiplies dt by it.
            return myDef.craftingEfficiency;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGameObjReference(GameObject obj)
    {
        this.commonInfo.SetGameObjReference(obj);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(in SmelterInstance src)
    {
        this.commonInfo = src.commonInfo;
        this.gridInfo = src.gridInfo;
        this.targetRecipe = src.targetRecipe;
        this.powerInfo = src.powerInfo;
        this._myDef = src._myDef;
        this.currentFuelInfo = src.currentFuelInfo;
        this.progress = src.progress;
        this.isCrafting = src.isCrafting;
        this.hasFuel = src.hasFuel;
        this.fuelLeft = src.fuelLeft;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetOutputInventory() => ref this.commonInfo.inventories[2];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInputInventory() => ref this.commonInfo.inventories[0];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetFuelInventory() => ref this.commonInfo.inventories[1];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt)
    {
        // The fuel refresh runs before the gate check so that hasFuel is current when
        // UpdateCrafting tests it.
        if (myDef.usesFuel)
            RefreshHasFuel();
        // A fuel smelter is not stopped here for lacking power. Its fuel is checked when a cycle
        // starts. CanMachineProduceResources stops crafting when the output inventory cannot take
        // the recipe's output.
        if (!this.IsMachineOn() || !this.hasPower && !myDef.usesFuel || !this.CanMachineProduceResources() || myDef.pauseAiUpdatePingOverTime)
            return;
        UpdateCrafting(dt * curEfficiency);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCrafting(float dt)
    {
        // When the smelter is idle at zero progress with nothing to craft, nothing happens.
        // Nonzero progress still reaches the idle branch below.
        if (progress == 0f && !HasResourcesToCraft())
            return;
        if (isCrafting)
        {
            // Step = updateInterval * dt * multiplier / duration. For example, duration 4,
            // interval 1, dt 0.5 and multiplier 1 give 0.125 per tick, so a cycle takes 8 ticks.
            this.progress += 1f / this.targetRecipe.duration * this.myDef.updateInterval * dt * SmelterInstance.smelterSpeedMultiplier;
            if ((double)this.progress < 1.0)
                return;
            RuntimeManager.PlayOneShot(myDef.customFinishedSound);
            this.isCrafting = false;
            if (myDef.usesFuel)
                this.hasFuel = ConsumeFuel(this.targetRecipe.duration * (float)this.targetRecipe.ingQuantities[0]) > 0.0f;
            this.ProduceItem(this.commonInfo.transform, this.targetRecipe.outputTypes[0].uniqueId, out _);
            // Keeps the overshoot, for example 1.125 becomes 0.125. Since isCrafting is now false,
            // the next tick takes the idle branch. With an output quantity of 1 that branch
            // subtracts 5/7 and floors at 0, so the following cycle can start.
            this.progress -= 1f;
        }
        else if (HasResourcesToCraft() && progress == 0f && !(myDef.usesFuel && !hasFuel))
        {
            TakeResourcesToCraft();
            this.isCrafting = true;
            // The first step is assigned rather than added, because progress is known to be 0
            // here.
            this.progress = 1f / this.targetRecipe.duration * this.myDef.updateInterval * dt * SmelterInstance.smelterSpeedMultiplier;
        }
        else
        {
            // Denominator = max(output quantity, 7), so output 2 gives 7. Negative progress rises
            // by 1/7 per tick, capped at 0. Positive progress falls by 5/7 per tick, floored at 0.
            if ((double)this.progress < 0.0)
                this.progress = Mathf.Min(this.progress + 1f / Mathf.Max((float)targetRecipe.outputQuantities[0], 7f), 0.0f);
            else
                this.progress = Mathf.Max(this.progress - 5f / Mathf.Max((float)targetRecipe.outputQuantities[0], 7f), 0.0f);
            this.RefreshInventoryState();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasResourcesToCraft()
    {
        if (this.targetRecipe == null)
            return false;
        return this.AreInputsFilled();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TakeResourcesToCraft() => this.ResetInputsAndSetOutputs();

    /// <summary>
    /// Subtracts the burn amount. At or below 0 it clamps fuel to 0 and clears the fuel type, so
    /// RefreshHasFuel must then search the fuel stacks. Returns the fuel remaining.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float ConsumeFuel(float deltaTime)
    {
        this.fuelLeft -= deltaTime;
        if ((double)this.fuelLeft <= 0.0)
        {
            this.fuelLeft = 0.0f;
            this.currentFuelInfo = null;
        }
        return this.fuelLeft;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshHasFuel()
    {
        // Fuel is out but its type is known. One more unit of the same type is taken from
        // inventory 1 and fuelLeft is refilled with that type's fuelAmount.
        if ((double)this.fuelLeft <= 0.0 && this.currentFuelInfo != null && commonInfo.CanConsumeResourceFromInventory(1, this.currentFuelInfo.uniqueId) && commonInfo.TryConsumeResourceFromInventory(1, this.currentFuelInfo.uniqueId))
        {
            this.fuelLeft = currentFuelInfo.fuelAmount;
            this.RefreshInventoryState();
            this.hasFuel = true;
        }
        else
        {
            // Fuel still remains, so hasFuel keeps its value.
            if ((double)this.fuelLeft > 0.0)
                return;
            bool flag = false;
            // Checks the first four stacks of the fuel inventory in order and takes one unit from
            // the first stack that can supply it. The burning fuel type becomes that resource.
            for (int index = 0; index < 4; ++index)
            {
                int resId = this.GetFuelInventory().myStacks[index].id;
                if (commonInfo.TryConsumeResourceFromInventory(1, resId))
                {
                    flag = true;
                    this.currentFuelInfo = SaveState.GetResInfoFromId(resId);
                    this.fuelLeft = currentFuelInfo.fuelAmount;
                    this.RefreshInventoryState();
                    break;
                }
            }
            // False when none of the four stacks supplied a unit.
            this.hasFuel = flag;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RefreshInventoryState(ref SmelterInstance me)
    {
        me.commonInfo.ShowOutputsInOutputInventory();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState() => SmelterInstance.RefreshInventoryState(ref this);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref SmelterInstance me)
    {
        // Starts from the common deconstruct list. In fuel mode it adds whole units of the burning
        // fuel, truncated: 7 left of a fuelAmount of 4 returns 1.
        List<ResourceStack> onDeconstruct = new List<ResourceStack>(me.commonInfo.GetResourcesOnDeconstruct());
        DebugExtension.DebugWireSphere(me.gridInfo.worldGridPosition, Color.green, 1f, 10f);
        if (me.myDef.usesFuel && me.currentFuelInfo != null)
            onDeconstruct.Add(ResourceStack.CreateSimpleStack(me.currentFuelInfo.uniqueId, (int)(me.fuelLeft / me.currentFuelInfo.fuelAmount)));
        return onDeconstruct;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct() => SmelterInstance.GetAllResourcesOnDeconstruct(ref this);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool AddResources(
        ref SmelterInstance me,
        int resId,
        out int remainder,
        int count = 1)
    {
        remainder = count;
        // In fuel mode, any resource with a positive fuelAmount goes to fuel inventory 1. Other
        // resources go to input inventory 0.
        if (me.myDef.usesFuel && SaveState.GetResInfoFromId(resId).fuelAmount > 0f)
            return me.commonInfo.TryAddToInventory(1, resId, out remainder, count);
        // The target recipe follows the latest added resource only between cycles. GetRecipe
        // returns null for a resource that no recipe uses, and then no recipe is set.
        if (!me.isCrafting)
            me.targetRecipe = me.myDef.GetRecipe(resId);
        return me.commonInfo.TryAddToInventory(0, resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count) => SmelterInstance.AddResources(ref this, resId, out remainder, count);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateAddResources(
        ref SmelterInstance me,
        int resId,
        int inventoryIndex,
        out int slotNum,
        AddResourceValidationType validationType)
    {
        // Accepted resources report slot 48, and rejected ones report -1. Inventory 0 is open only
        // to smelters that do not use fuel and only for resources CanTakeResourceHelper allows.
        // Inventory 1 is open only to fuel smelters and only for FuelInfo resources.
        slotNum = -1;
        switch (inventoryIndex)
        {
            case 0:
                if (me.myDef.usesFuel || !me.CanTakeResourceHelper(resId, out SchematicsRecipeData _))
                    return false;
                slotNum = 48;
                return true;
            case 1:
                if (!me.myDef.usesFuel || !(SaveState.GetResInfoFromId(resId) is FuelInfo))
                    return false;
                slotNum = 48;
                return true;
            default:
                return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(
        int resId,
        int inventoryIndex,
        out int slotNum,
        AddResourceValidationType validationType)
    {
        return SmelterInstance.ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanTakeResourceHelper2(int resId, out SchematicsRecipeData newTarget)
    {
        return this.CanTakeResourceHelper(resId, out newTarget);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanTakeResourceHelper(int resId, out SchematicsRecipeData newTarget)
    {
        // With a target recipe set, only its first ingredient is accepted. Without one, unlocked
        // fabricator recipes are scanned by first ingredient. newTarget is left at the last recipe
        // examined, including when the method returns false.
        newTarget = null;
        if (!(SaveState.GetResInfoFromId(resId) is ResourceInfo))
            return false;
        if (this.targetRecipe != null)
        {
            if (this.targetRecipe.ingTypes[0].uniqueId == resId)
                return true;
        }
        else
        {
            foreach (SchematicsRecipeData schematicsRecipeData in SchematicsHandler.Handler.unlockedFabricatorRecipes)
            {
                newTarget = schematicsRecipeData;
                if ((int)schematicsRecipeData.ingTypes[0].uniqueId == resId)
                    return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IMachineInstance<SmelterInstance>.CopyFrom(in SmelterInstance src) => this.CopyFrom(in src);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMachineOn() => this.commonInfo.isActive;

    /// <summary>
    /// Returns true when there is no recipe, so SimUpdate does not stop on output space in that
    /// case.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanMachineProduceResources() => this.targetRecipe == null || this.GetOutputInventory().CanAddRecipeOutput(this.targetRecipe);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AreInputsFilled()
    {
        // Every ingredient must be present in at least its recipe quantity, for example 2 ore and
        // 1 flux.
        for (int index = 0; index < this.targetRecipe.ingTypes.Length; ++index)
        {
            if (!this.GetInputInventory().HasResources(this.targetRecipe.ingTypes[index].uniqueId, this.targetRecipe.ingQuantities[index]))
                return false;
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetInputsAndSetOutputs()
    {
        // Removes each ingredient's recipe quantity from the input inventory, then refreshes the
        // output display.
        for (int index = 0; index < this.targetRecipe.ingTypes.Length; ++index)
            this.GetInputInventory().TryRemoveResources(this.targetRecipe.ingTypes[index].uniqueId, this.targetRecipe.ingQuantities[index]);
        this.RefreshInventoryState();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProduceItem(Transform at, int resId, out ResourceStack produced)
    {
        // Takes the quantity paired with resId in the recipe outputs. produced counts only what
        // fit: 3 made with a remainder of 1 gives a stack of 2.
        int count = this.targetRecipe.outputQuantities[Array.FindIndex(this.targetRecipe.outputTypes, info => info.uniqueId == resId)];
        this.GetOutputInventory().AddResources(resId, out int remainder, count);
        produced = ResourceStack.CreateSimpleStack(resId, count - remainder);
        this.RefreshInventoryState();
    }
}
