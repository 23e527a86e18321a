/*
 * Configures the planter machine type. It builds the function table that generic machine code
 * calls for a planter: output queries and takes are routed to the instance, and every input hook
 * is left null, so nothing can be inserted. New instances get one plant slot and a set of
 * inventories sized from that table. OnBuild starts a looping activity sound and points the grid
 * info at the planter list, so inventory lookups resolve there. RefreshState is the shared
 * routine, reached through refreshStateFunc, that derives the running flag from the slots.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MessagePack;
using UnityEngine;

/*
	Planter Machine - An embedded planter for growing plants.
*/
public class PlanterDefinition : MachineDefinition<PlanterInstance, PlanterDefinition>
{
	public float craftingEfficiency = 1f; // How long it takes to craft something, multiply by craftTime in calculations.

	[NonSerialized]
	public int[] slotDynamicMatrixIndices;

	/// <summary>
	/// Held as a delegate so PlanterInstance.RefreshInventoryState can reach the refresh through
	/// the definition. NonSerialized keeps it out of saved data, so its value comes from this
	/// initializer.
	/// </summary>
	[NonSerialized]
	public FunctionContainerForMachineInstance<PlanterInstance>.RefreshInventoryStateDel refreshStateFunc = RefreshState;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RefreshState(ref PlanterInstance me)
	{
		// Reset first, so a planter with no slots, or none Growing, reads as not running.
		// Harvestable slots don't count, so a finished crop turns the machine off.
		me.isRunning = false;
		for (int i = 0; i < me.plantSlots.Length; ++i)
		{
			if (me.plantSlots[i].state == PlanterInstance.PlantState.Growing)
			{
				me.isRunning = true;
			}
		}
		// The on-state shown to the player mirrors isRunning.
		me.commonInfo.showAsOn = me.isRunning;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldTieIdleAudioWithIsOnState()
	{
		// False, so the idle sound isn't driven by showAsOn; OnBuild sets the emitter's activity
		// parameter to on at build time.
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<PlanterInstance> CreateResourceContainerImplementation()
	{
		// peekResourcesToTake lists contents through TakeAll(false), while takeAll removes them
		// through TakeAll(true). The null input hooks give generic code no path to push resources
		// in. PlanterInstance.numInventories returns the numInventories set here, and InitInstance
		// sizes the inventories array from it.
		var result = new FunctionContainerForMachineInstance<PlanterInstance>
		{
			// Outputs
			canGiveAnyResource   = (ref PlanterInstance me) => me.CanGiveAnyResource(),
			canGiveResources = (ref PlanterInstance me, int resId, int count) => me.CanGiveResources(resId, count),
			peekResourcesToTake = (ref PlanterInstance me) => me.TakeAll(false),

			// Input: planter is placed-only (no direct inserts)
			takeInputStacksFunc          = null,
			validateAddResources = null,
			refreshInventoryState    = null,

			takeAll = (ref PlanterInstance me) => me.TakeAll(true),
			numInventories = 1,

			// Take resources
			refreshOutputStateFunc = (ref PlanterInstance me) => me.RefreshInventoryState(),
			takeAvailableRes = (ref PlanterInstance me, out ResourceStack stack, int filterType, int maxCount)
				=> me.TakeAvailableRes(out stack, filterType, maxCount)
		};

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.Planter;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		// No per-frame transform or state delegates; planter visuals go through the GPU update
		// callback that PlanterMachineList installs.
		updateXfms = null;
		updateStates = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref PlanterInstance inst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> streamedData, float dt)
	{
		// Expects the list's visuals to be PlanterMachineListVisualData; the update mode comes
		// from the owning machine list.
		var visData = streamedData.machineVisuals as PlanterMachineList.PlanterMachineListVisualData;
		visData.gpuiMan.DoPlanterUpdateStreamedVisuals(ref inst, visData, dt, streamedData.type.myMachineList.DetermineUpdateMode());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<PlanterInstance, PlanterDefinition> GenerateMachineList()
	{
		return new PlanterMachineList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref PlanterInstance newInstance)
	{
		// Must come before numInventories is read below, since that property goes through _myDef's
		// function container.
		newInstance._myDef = this;
		// One slot per planter. A new slot is zeroed, which is PlantState.Empty (the first enum
		// member), so the first SimUpdate tries to plant a seed.
		newInstance.plantSlots = new PlanterInstance.PlantSlot[1];
		// With numInventories = 1 this makes a single inventory, the one PlantSeedFromInventory
		// reads as index 0.
		newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
		for (int index = 0; index < newInstance.commonInfo.inventories.Length; ++index)
			newInstance.commonInfo.inventories[index].InitData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<PlanterInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		AudioMan.CreateLoopingEmitter(instRef.GetGridInfo().worldGridPosition, audioRange, AudioMan.snd_generic_planter_loop)
			.SetParameter(AudioMan.param_generic_planter_activity, AudioMan.param_value_activity_on);

		// GetOutputInventory resolves through graphToUpdate, so output access needs this set
		// first.
		instRef.gridInfo.graphToUpdate = MachineManager.instance.typeBasedLists[(int) GetInstanceType()];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override  void Register(MachineManager machineManager)
	{
		base.Register(machineManager);
		CacheUpdateDelegates();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref PlanterInstance inst, ref SaveState.BuildableSaveData saveData)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref PlanterInstance inst, in SaveState.BuildableSaveData saveData)
	{
	}

	[Serializable]
	public class ExtraPlanterSaveData
	{
		public List<ExtraPlanterPlantSlotSaveData> slotData;
	}

	[Serializable]
	public class ExtraPlanterPlantSlotSaveData
	{
		public int seedType; // Resource ID of the seed
		public float growthTime; // Growth accumulated
	}
}
