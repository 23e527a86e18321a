/*
 * Holds one planter's runtime state and the behaviour its function table calls. On each SimUpdate
 * tick, an Empty slot is refilled with the first seed found in inventory 0, and then its growth is
 * advanced. When a slot reaches full growth it becomes Harvestable, and a HarvestPlant action
 * naming this machine and slot is sent to the server. Output queries and takes go to the inventory
 * reached through gridInfo.graphToUpdate, while every add or validate call refuses input. After
 * planting or taking, RefreshInventoryState runs the definition's delegate, which recomputes
 * isRunning and the shown on-state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using MessagePack;
using NaughtyAttributes;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

[Serializable]
public struct PlanterInstance : IMachineInstance<PlanterInstance, PlanterDefinition>
{
	public GridInfo      gridInfo;
	public PowerInfo     powerInfo;
	public CommonMachineInfo commonInfo;

	/// <summary>
	/// Set by PlanterDefinition.InitInstance; funcStruct, numInventories and RefreshInventoryState
	/// all dereference it.
	/// </summary>
	public PlanterDefinition _myDef;

	// Planter-specific core state
	public PlantSlot[] plantSlots;
	public bool        isRunning;  // legacy, can be derived, but kept for now
	public int         adjustedMaxPowerConsumption;
	public float       adjustedPowerSatisfaction;

	// ---- Interface glue ----
	public PlanterDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => _myDef;
		[MethodImpl(MethodImplOptions.NoInlining)] set => _myDef = value;
	}

	public FunctionContainerForMachineInstance<PlanterInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => _myDef.funcContainer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref CommonMachineInfo GetCommonInfoRef(ref PlanterInstance inst) { return ref inst.commonInfo; }
	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref GridInfo          GetGridInfoRef(ref PlanterInstance inst) { return ref inst.gridInfo;   }
	[MethodImpl(MethodImplOptions.NoInlining)] 
	public ref PowerInfo         GetPowerInfoRef(ref PlanterInstance inst) { return ref inst.powerInfo;  }

	[MethodImpl(MethodImplOptions.NoInlining)] public GridInfo GetMyGridInfo() { return gridInfo; }
	[MethodImpl(MethodImplOptions.NoInlining)] public void SetMyGridInfo(GridInfo newGridInfo) { gridInfo = newGridInfo; }

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => funcStruct.numInventories;
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => commonInfo.curEfficiency;
	}

	public List<ResourceInfo> accessibleResources
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Builds a fresh list on each read, one entry per slot in slot order: an empty
			// ResourceInfo for an Empty slot, otherwise the crop's info, whether Growing or
			// Harvestable. Slots {Empty, Growing crop A} give [Empty, A]; a null slot array gives
			// an empty list.
			List<ResourceInfo> resources = new List<ResourceInfo>();
			if (plantSlots != null)
			{
				for (int i = 0; i < plantSlots.Length; ++i)
				{
					resources.Add(plantSlots[i].state == PlantState.Empty ? ResourceInfo.Empty() : SaveState.GetResInfoFromId(plantSlots[i].plantId));
				}
			}
			return resources;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		// Only the child UiFillBarX is captured, as the progress bar; Unity returns null if obj
		// has none.
		commonInfo.progressBar = obj.GetComponentInChildren<UiFillBarX>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in PlanterInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		// Copies every field except _myDef. plantSlots is an array, so source and copy share the
		// same slots afterwards.
		plantSlots = src.plantSlots;
		isRunning = src.isRunning;
		adjustedMaxPowerConsumption = src.adjustedMaxPowerConsumption;
		adjustedPowerSatisfaction = src.adjustedPowerSatisfaction;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetOutputInventory()
	{
		// Inventory 0 of this machine's entry in the list set by OnBuild, found by
		// commonInfo.index. It is returned by ref, so callers act on it, not on a copy.
		return ref gridInfo.graphToUpdate.GetInventory(commonInfo.index, 0);
	}

	/// <summary>
	/// Both this and ghostInventory wrap inventory 0 through a generic ref to this machine.
	/// </summary>
	public StorageUser outputInventory
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => new StorageUser(commonInfo.CreateGenericRef(), 0);
	}

	public StorageUser ghostInventory
	{
		[MethodImpl(MethodImplOptions.NoInlining)] get => new StorageUser(commonInfo.CreateGenericRef(), 0);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// Tick growth and mark slots as Harvestable when finished
		for (int i = 0; i < plantSlots.Length; ++i)
		{
			// An Empty slot is refilled on the same tick before growth runs, so a new seed already
			// advances by dt. If no seed is found, the slot stays Empty and UpdateGrowth returns
			// false.
			if (plantSlots[i].state == PlantState.Empty)
			{
				PlantSeedFromInventory(ref plantSlots[i]);
			}

			// True only on the tick the slot first reaches its duration. After that the slot is
			// Harvestable and UpdateGrowth returns false, so the action goes out once per crop.
			if (plantSlots[i].UpdateGrowth(dt))
			{
				// Stage changed; visuals will be updated in UpdateStreamedVisuals
				GeneralSimManager.instance.SendMessageToServerFromClient(new HarvestPlantAction { actionType = NetworkAction.NetworkActionType.HarvestPlant, info = new HarvestPlantInfo { machineID = commonInfo.instanceId, plantIndex = i } });
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PlantSeedFromInventory(ref PlantSlot slot)
	{
		// Scans inventory 0 in slot order and plants the first stack that is a SeedInfo and for
		// which TryRemoveResources reports exactly 1. Stacks that fail either test are skipped;
		// with no match the slot is untouched.
		ref Inventory inventory = ref commonInfo.inventories[0];
		for (int i = 0; i < inventory.numSlots; ++i)
		{
			if (inventory.myStacks[i].info is SeedInfo seed && inventory.TryRemoveResources(seed.uniqueId, 1) == 1)
			{
				slot.InitForSeed(seed);
				// Refreshes right after planting, so isRunning turns on this tick.
				RefreshInventoryState();
				return;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> TakeAll(bool actuallyTake)
	{
		// The flag is inverted: TakeAll(false) passes true, the same value the CanGive checks
		// pass.
		var stacks = GetOutputInventory().TakeAllResources(!actuallyTake);
		RefreshInventoryState();
		return stacks;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshInventoryState()
	{
		// Calls PlanterDefinition.RefreshState through the stored delegate, passing this struct by
		// ref so isRunning and showAsOn are written back here.
		_myDef.refreshStateFunc(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TakeAvailableRes(out ResourceStack stack, int filterType, int maxCount)
	{
		return GetOutputInventory().TakeAvailableRes(out stack, filterType, maxCount);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref PlanterInstance me)
	{
		return me.GetAllResourcesOnDeconstruct();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		// Deconstruction returns whatever TakeAll(true) removes from the output inventory.
		return TakeAll(true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref PlanterInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		return me.ValidateAddResources(resId, inventoryIndex, out slotNum, validationType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		// Planters are filled by placing, not by inserting
		slotNum = -1;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanGiveAnyResource()
	{
		// Checks through the same true-flag TakeAllResources call; a null list, or one whose
		// stacks all have count 0, gives false.
		List<ResourceStack> stacks = GetOutputInventory().TakeAllResources(true);
		if (stacks == null)
		{
			return false;
		}

		for (int i = 0; i < stacks.Count; ++i)
		{
			if (stacks[i].count > 0)
			{
				return true;
			}
		}

		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanGiveResources(int resId, int count = 1)
	{
		List<ResourceStack> stacks = GetOutputInventory().TakeAllResources(true);
		if (stacks == null)
		{
			return false;
		}

		// Sums every stack with resId, so split stacks add up: stacks of 3 and 4 satisfy a count
		// of 6. For a non-null list, a count of 0 or less returns true even when nothing matches.
		int available = 0;
		for (int i = 0; i < stacks.Count; ++i)
		{
			if (stacks[i].id == resId)
			{
				available += stacks[i].count;
			}
		}

		return available >= count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool AddResources(ref PlanterInstance me, int resId, out int remainder, int count = 1)
	{
		return me.AddResources(resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		// Nothing can be inserted into a planter
		remainder = count;
		return false;
	}

	/// <summary>
	/// Per-slot growth state. InitForSeed moves a slot from Empty to Growing, UpdateGrowth moves it
	/// from Growing to Harvestable, and MakeEmpty returns it to Empty.
	/// </summary>
	public struct PlantSlot
	{
		public int seedId;   // Resource ID for the seed
		public int plantId;  // Resource ID for the crop it produces (also stored in definition)
		public PlantState state;
		public float growthProgress;        // Seconds of growth so far
		public float totalGrowthDuration;   // Seconds needed to finish this stage

		public float progress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => totalGrowthDuration > 0f ? growthProgress / totalGrowthDuration : 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MakeEmpty()
		{
			seedId              = ResourceTypeEnum.Empty;
			plantId             = ResourceTypeEnum.Empty;
			state               = PlantState.Empty;
			growthProgress      = 0f;
			totalGrowthDuration = 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitForSeed(SeedInfo seedInfo)
		{
			// A null seed resets the slot so no stale ids remain.
			if (seedInfo == null)
			{
				// No valid seed, leave empty
				MakeEmpty();
				return;
			}

			seedId  = seedInfo.uniqueId;
			plantId = seedInfo.plant.uniqueId;

			growthProgress = 0f;

			// If growth time is zero, randomize
			if (seedInfo.GrowthTime == 0f)
			{
				// A seed with no set growth time gets a random duration within 25% of
				// GROW_STEP_AVERAGE_DURATION; an average of 100 gives 75 to 125 seconds.
				totalGrowthDuration = UnityEngine.Random.Range(
					GardenPlotInfo.GROW_STEP_AVERAGE_DURATION * 0.75f,
					GardenPlotInfo.GROW_STEP_AVERAGE_DURATION * 1.25f);
			}
			else
			{
				// Otherwise the seed's time gets up to 30 seconds of jitter either way: a
				// GrowthTime of 300 gives 270 to 330.
				totalGrowthDuration = seedInfo.GrowthTime + UnityEngine.Random.Range(-30.0f, 30f);
			}

			state = PlantState.Growing;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool UpdateGrowth(float deltaTime)
		{
			// Only Growing slots advance.
			if (state == PlantState.Harvestable || state == PlantState.Empty)
				return false;

			// Clamped so progress stays at most 1: 170 + 15 against a 180 duration becomes 180,
			// and the slot turns Harvestable below.
			growthProgress = Mathf.Min(growthProgress + deltaTime, totalGrowthDuration);

			// When we hit max, mark as harvestable
			if (growthProgress >= totalGrowthDuration)
			{
				state = PlantState.Harvestable;
				return true; // signal stage change
			}

			return false;
		}
	}

	public enum PlantState
	{
		Empty,
		Growing,
		Harvestable
	}

	public static PlanterInstance emptyPlant;
}
