/*
 * Implements the blast smelter: the definition creates instances, wires resource callbacks, saves
 * and loads state and drives streamed particles. The instance runs the crafting loop. Each
 * SimUpdate first counts down cooldown, then crafts when a target recipe, fuel, power, ingredients
 * and output room are all present. Crafting removes the ingredients, burns one fuel unit, adds the
 * product and restarts the cooldown. AddResources picks a target recipe on the first insert when
 * none is set, and RefreshInventoryState can derive one from the output slot, so targetRecipe,
 * currentFuelInfo and hasFuel form the state these paths share.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BlastSmelterDefinition : MachineDefinition<BlastSmelterInstance, BlastSmelterDefinition>
{
	public float craftingEfficiency;
	public float cooldown;
	public float chunkMaximum;
	public int fuelStackLimit;
	public InventoryDef[] myInventories;

	/// <summary>
	/// Indices into optionalStreamedParticles used by UpdateAnims.
	/// </summary>
	public const int blastParticles = 0;
	public const int idleParticles = 1;
	public const int blastAudio = 1;


	public override bool ShouldTieIdleAudioWithIsOnState()
	{
		return true;
	}

	public override FunctionContainerForMachineInstance<BlastSmelterInstance> CreateResourceContainerImplementation()
	{
		// These static methods are the callbacks other systems use to insert items, validate
		// inserts, refresh state and collect items when the machine is torn down.
		return new FunctionContainerForMachineInstance<BlastSmelterInstance>
		{
			addResources = BlastSmelterInstance.AddResources,
			validateAddResources = BlastSmelterInstance.ValidateAddResources,
			refreshInventoryState = BlastSmelterInstance.RefreshInventoryState,
			getAllResourcesOnDeconstruct = BlastSmelterInstance.GetAllResourcesOnDeconstruct
		};
	}

	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.BlastSmelter;
	}
	public override void InitInstance(ref BlastSmelterInstance newInstance)
	{
		newInstance._myDef = this;
		// Allocates three inventories to match numInventories and initialises each one.
		newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
		for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
			newInstance.commonInfo.inventories[index].InitData();
	}
	public override void CacheUpdateDelegates()
	{
	}

	public override void InitStreamingDataFunctions(ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData, ref BlastSmelterInstance inst)
	{
		streamedData.updateState = UpdateStreamedVisuals;
	}

    /// <summary>
    /// The visual state is read as a struct copy, updated, then written back; without
    /// SetStreamedVisState the changes would be lost.
    /// </summary>
    public static void UpdateStreamedVisuals(ref BlastSmelterInstance inst, ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData, float dt)
    {
        BlastSmelterVisStateData state = streamedData.animState.GetStreamedVisState<BlastSmelterVisStateData>();

        UpdateAnims(ref streamedData, ref inst, ref state);

        streamedData.animState.SetStreamedVisState(ref state);

        return;
    }

    /// <summary>
    /// For each particle slot: close it when it is flagged to close and initialised and its
    /// condition holds (touching output for the blast slot, switched on for the idle slot);
    /// initialise it when it is neither flagged nor initialised.
    /// </summary>
    public static void UpdateAnims(ref StreamedMachineData<BlastSmelterInstance, BlastSmelterDefinition> streamedData, ref BlastSmelterInstance inst, ref BlastSmelterVisStateData state, float dt = 0)
    {
        var streamedParticleList = streamedData.optionalStreamedParticles;
        if (streamedParticleList != null && streamedParticleList.Length > 0)
        {
			var blastSmelterParticles = streamedParticleList[blastParticles];

            if (blastSmelterParticles.shouldClose && blastSmelterParticles.isInitialized && streamedData.IsTouchingOutput())
				streamedParticleList[blastParticles].Close();
			else if (!blastSmelterParticles.shouldClose && !blastSmelterParticles.isInitialized)
				streamedParticleList[blastParticles].Init();

			var idleBlastSmelterParticles = streamedParticleList[idleParticles];

            if (idleBlastSmelterParticles.shouldClose && idleBlastSmelterParticles.isInitialized && streamedData.commonData.GetIsOn())
				streamedParticleList[idleParticles].Close();
			else if (!idleBlastSmelterParticles.shouldClose && !idleBlastSmelterParticles.isInitialized)
				streamedParticleList[idleParticles].Init();

		}

        return;
    }

	/// <summary>
	/// Null recipe or fuel is stored as -1 so the save data keeps only ints.
	/// </summary>
	public override void SaveStateData(ref BlastSmelterInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		ExtraBlastSmelterSaveData newExtraData = new ExtraBlastSmelterSaveData();

		newExtraData.targetRecipeId = inst.targetRecipe == null ? -1 : inst.targetRecipe.uniqueId;
		newExtraData.fuelType = inst.currentFuelInfo == null ? -1 : inst.currentFuelInfo.uniqueId;
		newExtraData.cooldown = inst.cooldown;
		newExtraData.isCrafting = inst.craftingEnabled;

		saveData.extraData = newExtraData;
	}

	public override void LoadStateData(ref BlastSmelterInstance inst, in SaveState.BuildableSaveData saveData)
	{
		if (!(saveData.extraData is ExtraBlastSmelterSaveData newExtraData))
			return;

		// Ids missing from the recipe or resource dictionaries load as null, leaving the smelter
		// with no recipe or fuel.
		inst.targetRecipe = GameData.instance.AllRecipes.TryGetValue(newExtraData.targetRecipeId, out var targetRecipe) ? targetRecipe : null;
		inst.currentFuelInfo = GameData.instance.resourceDict.TryGetValue(newExtraData.fuelType, out var fuelType) ? fuelType : null;

		inst.cooldown = newExtraData.cooldown;
		inst.craftingEnabled = newExtraData.isCrafting;
		inst.RefreshHasFuel();

		//If the cached position is the end of the line or higher, there was an inventory change before our cache was ever generated, so try writing to inventory at this chance
		if (inst.myDef && inst.myDef.myInventories[(int)InventoryDef.AccessType.Output].numSlots > 0
			&& SnaplessManagedSortedVectorShim.instance.stableIndexCache[inst.GetCommonInfoRef(ref inst).stableVectorIndex] >= inst.myDef.myInventories[(int)InventoryDef.AccessType.Output].numSlots - 1)
			inst.RefreshInventoryState();

		inst.RefreshHasFuel();
	}

	[Serializable]
	public struct BlastSmelterVisStateData
	{
		public float animTime;
		public int lastFrame;
	}

	[Serializable]
	public class ExtraBlastSmelterSaveData
	{
		public int targetRecipeId;
		public int fuelType;
		public float cooldown;
		public bool isCrafting;
	}
}

[System.Serializable]
public struct BlastSmelterInstance : IMachineInstance<BlastSmelterInstance, BlastSmelterDefinition>
{

	/// <summary>
	/// Shared by every smelter: values above 1 drain cooldown faster.
	/// </summary>
	public const int BASE_ITERATIONS_COUNT = 2;

	public GridInfo gridInfo;
	public PowerInfo powerInfo;
	public CommonMachineInfo commonInfo;

	public BlastSmelterDefinition _myDef;
	public BlastSmelterDefinition myDef
	{
		get { return _myDef; }
		set { _myDef = value; }
	}

	public SchematicsRecipeData targetRecipe;
	public ResourceInfo currentFuelInfo;
	/// <summary>
	/// Seconds remaining before the next craft; set to myDef.cooldown after each craft.
	/// </summary>
	public float cooldown;
	/// <summary>
	/// Cached result of RefreshHasFuel; UpdateCrafting reads it rather than checking the inventory.
	/// </summary>
	public bool hasFuel;

	public static float smelterSpeedMultiplier = 1;

	public bool queuedBlastAnim;
	public int lastFuel;
	public int lastOutputResource;
	public int lastOutputAmount;
	public bool craftingEnabled;

	public FunctionContainerForMachineInstance<BlastSmelterInstance> funcStruct => _myDef.funcContainer;

	public ref CommonMachineInfo GetCommonInfoRef(ref BlastSmelterInstance inst) => ref inst.commonInfo;
	public ref GridInfo GetGridInfoRef(ref BlastSmelterInstance inst) => ref inst.gridInfo;
	public ref PowerInfo GetPowerInfoRef(ref BlastSmelterInstance inst) => ref inst.powerInfo;

	public GridInfo GetMyGridInfo() => gridInfo;
	public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;
	public int numInventories => 3;
	public float curEfficiency => 1;


	public void SetGameObjReference(GameObject obj)
	{
		commonInfo.refGameObj = obj;
		commonInfo.myTransform = obj.transform;
	}


	#region Cloning

	/// <summary>
	/// Only the fields listed here are copied; craftingEnabled and the last* fields keep this
	/// instance's own values.
	/// </summary>
	public void CopyFrom(in BlastSmelterInstance src)
	{
		commonInfo = src.commonInfo;
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;

		myDef = src.myDef;
		targetRecipe = src.targetRecipe;
		currentFuelInfo = src.currentFuelInfo;
		cooldown = src.cooldown;
		hasFuel = src.hasFuel;
		queuedBlastAnim = src.queuedBlastAnim;
	}

	void IMachineInstance<BlastSmelterInstance>.CopyFrom(in BlastSmelterInstance src) => CopyFrom(src);

	#endregion

	/// <summary>
	/// The output, input and fuel inventories are chosen by the Output, Input and Direct access
	/// types respectively.
	/// </summary>
	public ref Inventory GetOutputInventory()
	{
		return ref myDef.myInventories[(int)InventoryDef.AccessType.Output].SafeGetSubInventory(this, myDef);
	}

	public ref Inventory GetInputInventory()
	{
		return ref myDef.myInventories[(int)InventoryDef.AccessType.Input].SafeGetSubInventory(this, myDef);
	}

	public ref Inventory GetFuelInventory()
	{
		return ref myDef.myInventories[(int)InventoryDef.AccessType.Direct].SafeGetSubInventory(this, myDef);
	}

	/// <summary>
	/// Any status other than OutOfPower counts as powered.
	/// </summary>
	public bool HasPower(ref PowerInfo info)
	{
		return info.status != MachineStatus.OutOfPower;
	}

	/// <summary>
	/// The tick that brings cooldown to zero or below only subtracts, so crafting starts on the
	/// following tick. Example: cooldown 0.3, dt 0.5, multiplier 1 gives -0.2, and UpdateCrafting
	/// runs next tick.
	/// </summary>
	public void SimUpdate(float dt)
	{
		if (cooldown > 0)
		{
			cooldown -= dt * smelterSpeedMultiplier;
			return;
		}
		UpdateCrafting(dt);
	}

    #region Smelting

    /// <summary>
    /// Every check must pass before anything changes, so a failed check leaves the inventories
    /// untouched. The product is added whatever ConsumeFuel returns.
    /// </summary>
    public void UpdateCrafting(float dt)
	{
		if (targetRecipe == null)
			return;

		if (!hasFuel)
			return;

		if (!this.HasPower(ref powerInfo))
			return;

		if (!HasResourcesToCraft())
			return;

		if (!HasOutputSpace())
			return;

		TakeResourcesToCraft();
		//We've just taken input so its about time to try and refill the fuel
		ConsumeFuel();

		GetOutputInventory().AddResources(targetRecipe.resultingItem, targetRecipe.amountObtained);
		cooldown = myDef.cooldown;

	}

	/// <summary>
	/// Adds up the room across all output slots, not just one. Example: slots with 3 and 4 free
	/// give 7, enough for a recipe that yields 6.
	/// </summary>
	private bool HasOutputSpace()
	{
		Inventory output = GetOutputInventory();
		if (output.myStacks == null)
			return false;

		int space = 0;
		for (int i = 0; i < output.myStacks.Length; ++i)
			space += output.AvailableSpaceForAdd(targetRecipe.resultingItem, i);
		return space >= targetRecipe.amountObtained;
	}

	/// <summary>
	/// True only if every ingredient is present in at least its recipe count; an input with no
	/// stacks gives false.
	/// </summary>
	public bool HasResourcesToCraft()
	{
		Inventory inven = myDef.myInventories[(int)InventoryDef.AccessType.Input].SafeGetSubInventory(this, myDef);

		if (inven.myStacks == null)
			return false;

		for (int i = 0; i < targetRecipe.ingredients.Count; ++i)
		{
			if (!inven.HasResources(targetRecipe.ingredients[i].id, targetRecipe.ingredients[i].count))
				return false;
		}
		return true;
	}

	/// <summary>
	/// The first loop checks every ingredient before any removal, so either all are taken or none
	/// are. With takeAll, each ingredient takes the whole amount found in its first slot, and
	/// ingredients below their recipe count are skipped.
	/// </summary>
	public void TakeResourcesToCraft(bool takeAll = false)
	{
		Inventory inven = myDef.myInventories[(int)InventoryDef.AccessType.Input].SafeGetSubInventory(this, myDef);

		if (inven.myStacks == null)
			return;

		for (int i = 0; i < targetRecipe.ingredients.Count; ++i)
		{
			if (!inven.HasResources(targetRecipe.ingredients[i].id, targetRecipe.ingredients[i].count))
				return;
		}

		for (int i = 0; i < targetRecipe.ingredients.Count; ++i)
		{
			var costOfRecipe = targetRecipe.ingredients[i];
			if (takeAll)
			{
				inven.GetFirstSlotWithResource(costOfRecipe.id, out var containsAmount);
				if (containsAmount < costOfRecipe.count)
					continue;

				costOfRecipe.count = containsAmount;
			}

			inven.TryRemoveResources(costOfRecipe.id, costOfRecipe.count);
		}
	}
	#endregion

	#region Fueling
	/// <summary>
	/// Tries the current fuel type first; if that fails it tries the first entry of fuelResources,
	/// then a fixed resource-dictionary entry, then every fuelResources entry in order. Each
	/// attempt sets currentFuelInfo before removing, so after a total failure it holds the last
	/// entry tried and RefreshHasFuel reports no fuel.
	/// </summary>
	public bool ConsumeFuel()
	{
		Inventory inven = GetFuelInventory();

		if (inven.myStacks == null)
			return false;

		int resId;
		if (currentFuelInfo != null)
		{
			resId = currentFuelInfo.uniqueId;

			if (inven.TryRemoveResources(resId, 1) > 0)
			{
				// Example: with one unit left, removing it leaves a count of 0, so currentFuelInfo
				// becomes null and hasFuel turns false until fuel is found again.
				if (inven.GetResourceCount(resId) == 0)
					currentFuelInfo = null;

				RefreshHasFuel();
				return true;
			}
		}

		resId = GameData.instance.fuelResources[0].uniqueId;
		currentFuelInfo = GameData.instance.resourceDict[resId];
		// The fallback success paths return without calling RefreshHasFuel, so hasFuel keeps its
		// earlier value.
		if(inven.TryRemoveResources(resId, 1) > 0)
			return true;

		//Check coal as secondary fallback since fuel resources are sorted my mj per resource, if there's more than 1 coal in fuel resources the smelter might start favoring non-coal resources
		int coalRes = GameData.instance.resourceDict[16].uniqueId;
		currentFuelInfo = GameData.instance.resourceDict[coalRes];
		if (inven.TryRemoveResources(coalRes, 1) > 0)
			return true;

		for(int i = 0; i < GameData.instance.fuelResources.Length; ++i)
		{
			resId = GameData.instance.fuelResources[i].uniqueId;
			currentFuelInfo = GameData.instance.resourceDict[resId];
			if(inven.TryRemoveResources(resId, 1) > 0)
				return true;
		}

		RefreshHasFuel();
		return false;
	}

	/// <summary>
	/// hasFuel is true only when a fuel type is set, the fuel inventory has stacks and it holds at
	/// least one unit of that type.
	/// </summary>
	public void RefreshHasFuel()
    {
		if (currentFuelInfo == null)
		{
			hasFuel = false;
			return;
		}

		Inventory inv = GetFuelInventory();

		if (inv.myStacks == null)
		{
			hasFuel = false;
			return;
		}
        int amt = inv.GetResourceCount(currentFuelInfo.uniqueId);
		hasFuel = amt > 0;
	}

    #endregion

    #region PlayerAccess

    /// <summary>
    /// Only runs while no recipe is set. It takes the resource in the first output slot, adopts
    /// that resource's default blast smelting recipe, and then, for each neighbouring position in
    /// dirList, lowers the possible direction of each reported connection whose target is not at an
    /// End state.
    /// </summary>
    public static void RefreshInventoryState(ref BlastSmelterInstance me)
	{
		if (!me.myDef)
			return;

		if(me.targetRecipe != null)
        {
			return;
        }

		ref Inventory output = ref me.myDef.myInventories[(int)InventoryDef.AccessType.Output].SafeGetSubInventory(me, me.myDef);
		if (output.myStacks == null)
			return;

		if (output.myStacks.Length == 0)
			return;

		SnaplessManagedSortedVectorShim.instance.GetPositionFromStable(me.commonInfo.stableVectorIndex, out var raycastPos, out _);
		var inputInfo = output.myStacks[0];
		var resource = GameData.instance.resourceDict[inputInfo.id];

		var recipe = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(resource.uniqueId);

		if (recipe == null)
			return;

		me.targetRecipe = recipe;

		for (int i = 0; i < VecDir.dirList.Length; ++i)
        {
			SnaplessManagedSortedVectorShim.WatchState state = default;
			SnaplessManagedSortedVectorShim.instance.Watch(raycastPos + VecDir.dirList[i], ref state);
            foreach (var connection in state.problems)
            {
				if (connection.targetState == BeltState.End)
					continue;
				SnaplessManagedSortedVectorShim.WatchState other = default;
				SnaplessManagedSortedVectorShim.instance.Watch(connection.targetPos, ref other);
				SnaplessManagedSortedVectorShim.instance.SetPossibleDir(connection.targetPos, (byte)(other.possiblePossibleDirection - 1));
			}
        }

		me.RefreshHasFuel();
	}

	public void RefreshInventoryState()
	{
		RefreshInventoryState(ref this);
	}

	/// <summary>
	/// Collects every non-empty stack from each access type except Rejects, plus one unit of the
	/// current fuel type if one is set. Example: 3 ore in input, 2 bars in output and a fuel type
	/// set give three stacks.
	/// </summary>
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref BlastSmelterInstance me)
	{
		List<ResourceStack> outputList = new List<ResourceStack>();

		for (int aIndex = 0; aIndex < (int)InventoryDef.AccessType.AccessTypeCount; ++aIndex)
		{
			//Skip rejects because it should be treated as an overflow slot that doesn't matter
			if (aIndex == (int)InventoryDef.AccessType.Rejects)
				continue;

			ref var inventory = ref me.myDef.myInventories[aIndex].SafeGetSubInventory(me, me.myDef);
			if (inventory.myStacks == null)
				continue;

			for (int invIndex = 0; invIndex < inventory.myStacks.Length; ++invIndex)
			{
				var entry = inventory.myStacks[invIndex];

				if (entry.id == -1 || entry.count <= 0)
					continue;

				var newStack = new ResourceStack();
				newStack.id = entry.id;
				newStack.count = entry.count;

				outputList.Add(newStack);
			}
		}

		if (me.currentFuelInfo != null)
		{
			var fuelResource = new ResourceStack();
			fuelResource.id = me.currentFuelInfo.uniqueId;
			fuelResource.count = 1;

			outputList.Add(fuelResource);
		}

		return outputList;
	}

	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		return GetAllResourcesOnDeconstruct(ref this);
	}

	const int inputIndx = (int)InventoryDef.AccessType.Input;

	/// <summary>
	/// remainder starts at count, so any false return reports that nothing was taken.
	/// </summary>
	public static bool AddResources(ref BlastSmelterInstance me, int resId, out int remainder, int count = 1)
	{
		remainder = count;

		if (me.targetRecipe == null)
        {
			if (!me.CanTakeResourceHelper(resId, out var recipe))
				return false;

            // A batch insert only sets the recipe when it has a single ingredient; it then falls
            // through to the normal fill path below.
            if (count > 1)
            {
				if (recipe.ingredients.Count != 1)
					return false;

				me.targetRecipe = recipe;
			}
            else
            {
				if (recipe.ingredients.Count < 1)
					return false;

				me.targetRecipe = recipe;
                // With targetRecipe now set, this call skips the selection block and goes through
                // validation and filling.
                if(me.AddResources(resId, out remainder, count))
                {
					return true;
                }
				return false;
			}
		}

		// All mode returns the first ingredient index whose matching slot has room for a full
		// batch; ingredient index and input slot index are treated as the same.
		if (!ValidateAddResources(ref me, resId, inputIndx, out var slotNum, AddResourceValidationType.All))
			return false;

		ref Inventory input = ref me.myDef.myInventories[inputIndx].SafeGetSubInventory(me, me.myDef);

		// Example: ingredient needs 2, slot holds 1 of resId with room for 5, count 3, so 3 are
		// added, the stack becomes 4 and remainder is 0.
		if (input.AvailableSpaceForAdd(resId, slotNum) >= me.targetRecipe.ingredients[slotNum].count)
		{
			int added = Math.Min(count, input.AvailableSpaceForAdd(resId, slotNum));
			// The existing count is kept only if the slot already holds this resource; otherwise
			// the slot is overwritten with the new stack.
			int existing = input.myStacks[slotNum].id == resId ? input.myStacks[slotNum].count : 0;
			input.myStacks[slotNum] = new ResourceStack(resId, existing + added);
			remainder = count - added;
			return true;
		}
		else if (input.ContainsWithSlotValidation(resId, slotNum))
        {
			// Tops the slot up to exactly the ingredient count and returns the rest as remainder;
			// smaller counts go through the inventory's normal add.
			int amtExtra = me.targetRecipe.ingredients[slotNum].count - input.myStacks[slotNum].count;

			if (count >= amtExtra)
			{
				input.myStacks[slotNum] = new ResourceStack(resId, me.targetRecipe.ingredients[slotNum].count);
				remainder = count - amtExtra;
			}
			else
			{
				input.AddResources(resId, out remainder, count);
			}
			return true;
		}

		return false;
	}

	public bool AddResources(int resId, out int remainder, int count) => AddResources(ref this, resId, out remainder, count);

	/// <summary>
	/// Always checks the input inventory. Exact accepts only a single-ingredient recipe using slot
	/// 0; StackLimited uses the first ingredient index with this id; All uses the first matching
	/// ingredient whose slot has room. Each mode needs room for a full batch, and slotNum stays -1
	/// on failure.
	/// </summary>
	public static bool ValidateAddResources(ref BlastSmelterInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		Inventory input = me.myDef.myInventories[inputIndx].SafeGetSubInventory(me, me.myDef);
		slotNum = -1;

		if (me.targetRecipe == null)
			return false;

		if (input.myStacks == null || input.myStacks.Length == 0)
			return false;

		int targetIngredientCount = me.targetRecipe.ingredients.Count;

		switch (validationType)
		{
			case AddResourceValidationType.Exact:
				{
					if (targetIngredientCount != 1)
						return false;

					if (me.targetRecipe.ingredients[0].id != resId)
						return false;

					if (input.AvailableSpaceForAdd(resId, 0) < me.targetRecipe.ingredients[0].count)
						return false;

					slotNum = 0;
					break;
				}
			case AddResourceValidationType.StackLimited:
				{
					var recipe = me.targetRecipe;

					int stackIndex = recipe.ingredients.FindIndex((x) => x.id == resId);

					if (stackIndex == -1)
						return false;

					if (input.AvailableSpaceForAdd(resId, stackIndex) < me.targetRecipe.ingredients[stackIndex].count)
						return false;

					slotNum = stackIndex;
					break;
				}
			case AddResourceValidationType.All:
				{
					for (int i = 0; i < targetIngredientCount; ++i)
					{
						if (me.targetRecipe.ingredients[i].id != resId)
							continue;

						if (input.AvailableSpaceForAdd(resId, i) < me.targetRecipe.ingredients[i].count)
							continue;

						slotNum = i;
						break;
					}
					break;
				}
			default:
				return false;
		}

		return slotNum != -1;
	}

	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) => ValidateAddResources(ref this, resId, inventoryIndex, out slotNum, validationType);

	//This is for when targetRecipe is null to try and see if the recipe could be useful
	public bool CanTakeResourceHelper2(int resId, out SchematicsRecipeData newTarget)
	{
		// Derives a product id from the first input stack, or from the incoming resource when that
		// slot is empty, then accepts if resId is an ingredient of the default recipe found for
		// that product id.
		Inventory input = myDef.myInventories[inputIndx].SafeGetSubInventory(this, myDef);

		int targetResId = -1;
		if (input.myStacks != null && input.myStacks.Length > 0)
		{
			if (input.myStacks[0].id == -1 || input.myStacks[0].count <= 0)
			{
                targetResId = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(resId).resultingItem;
			}
			else
			{
				targetResId = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(input.myStacks[0].id).resultingItem;
			}
		}

		// targetResId stays -1 only when the input has no stacks, so the recipe is looked up from
		// resId directly.
		if (targetResId == -1)
		{
			newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(resId);
			for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
			{
				if (newTarget.ingredients[ingredientIndex].id == resId)
				{
					return true;
				}
			}
		}
		else
		{
            newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(targetResId);
			for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
			{
				if (newTarget.ingredients[ingredientIndex].id == resId)
				{
					return true;
				}
			}
        }

		// When resId is already partly stored, the recipe comes from that stack's
		// UsedAsIngredients, picked at random when there are several; otherwise every non-empty
		// input slot is tried in order.
		if (targetResId == -1 && input.myStacks != null && input.GetFirstSlotWithResource(resId, out int amount) is int slot and >= 0 && amount < input.myStacks[slot].count) 
		{
			int ingredientCount = input.myStacks[slot].UsedAsIngredients.Count;
            if (ingredientCount == 0)
            {
				targetResId = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(resId).resultingItem;
            }
            else
			{
				var res = input.myStacks[slot].UsedAsIngredients[UnityEngine.Random.Range(0, ingredientCount)];
				targetResId = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(res).resultingItem;
			}

			newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(targetResId);
			for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
			{
				if (newTarget.ingredients[ingredientIndex].id == resId)
				{
					return true;
				}
			}
		}
        else
        {
			for (int i = 0; i < input.myStacks.Length; ++i)
			{
				var res = input.myStacks[i].id;
                if (res == -1)
                {
					continue;
                }

				targetResId = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(res).resultingItem;

				newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(targetResId);

				for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
				{
					if (newTarget.ingredients[ingredientIndex].id == resId)
					{
						return true;
					}
				}
			}
		}

		newTarget = null;
		return false;
	}

	/// <summary>
	/// Finds a recipe that uses resId. If the first slot holding resId reports an amount below that
	/// stack's count, the recipe comes from the stack's UsedAsIngredients, picked at random when
	/// there are several, so repeated calls can choose different recipes. Otherwise each input slot
	/// is tried in turn, and the first default recipe that lists resId wins.
	/// </summary>
	public bool CanTakeResourceHelper(int resId, out SchematicsRecipeData newTarget)
	{
		Inventory input = myDef.myInventories[inputIndx].SafeGetSubInventory(this, myDef);

		if (input.GetFirstSlotWithResource(resId, out int amount) is int slot and >= 0 && amount < input.myStacks[slot].count)
		{
			int ingredientCount = input.myStacks[slot].UsedAsIngredients.Count;
			if (ingredientCount == 0)
			{
				newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(resId);
			}
			else
			{
				var res = input.myStacks[slot].UsedAsIngredients[UnityEngine.Random.Range(0, ingredientCount)];
				newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(res);
			}

			for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
			{
				if (newTarget.ingredients[ingredientIndex].id == resId)
				{
					return true;
				}
			}
		}
		else
		{
			for (int i = 0; i < input.myStacks.Length; ++i)
			{
				var res = input.myStacks[i].id;
				if (res == 0)
				{
					continue;
				}

				newTarget = GameDefines.instance.GetDefaultBlastSmeltingRecipeForResource(res);

				for (int ingredientIndex = 0; ingredientIndex < newTarget.ingredients.Count; ++ingredientIndex)
				{
					if (newTarget.ingredients[ingredientIndex].id == resId)
					{
						return true;
					}
				}
			}
		}

		// No recipe was found, so the caller gets null and AddResources rejects the resource.
		newTarget = null;
		return false;
	}

    #endregion
}
