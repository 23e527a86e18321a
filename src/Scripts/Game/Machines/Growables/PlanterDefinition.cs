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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool ShouldTieIdleAudioWithIsOnState()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<PlanterInstance> CreateResourceContainerImplementation()
	{
		var result = new FunctionContainerForMachineInstance<PlanterInstance>
		{
			// Outputs
			giveAnyResFunc   = (ref PlanterInstance me) => me.CanGiveAnyResource(),
			giveSpecificFunc = (ref PlanterInstance me, int resId, int count) => me.CanGiveResources(resId, count),
			peekResourcesToTakeFunc = (ref PlanterInstance me) => me.TakeAll(false),

			// Input: planter is placed-only (no direct inserts)
			takeInputStacksFunc          = null,
			canAddSpecificResourceToSlot = null,
			refreshInventoryStateFunc    = null,

			takeAllOutputsFunc = (ref PlanterInstance me) => me.TakeAll(true),

			// Take resources
			refreshOutputStateFunc = (ref PlanterInstance me) => me.RefreshInventoryState(),
			takeStackFromOutputFunc = (ref PlanterInstance me, out ResourceStack stack, int filterType, int maxCount)
				=> me.TakeAvailableRes(out stack, filterType, maxCount)
		};

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.ResourceContainer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		updateForwardDel = null;
		updateForwardDelLowFi = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref PlanterInstance inst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> streamedData, float dt)
	{
		var visData = streamedData.visuals as PlanterMachineList.PlanterMachineListVisualData;
		visData.gpuiMan.DoPlanterUpdateStreamedVisuals(ref inst, visData, dt, streamedData.instRef.myListUpdateMode);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<PlanterInstance, PlanterDefinition> GenerateMachineList()
	{
		return new PlanterMachineList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref PlanterInstance newInstance)
	{
		newInstance._myDef = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<PlanterInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		AudioMan.CreateLoopingEmitter(instRef.GetMyGridInfo().pos, outerRadius, AudioMan.snd_generic_planter_loop)
			.SetParameter(AudioMan.param_generic_planter_activity, AudioMan.param_value_activity_on);

		instRef.gridInfo.graphToUpdate = SingletonManager.resourceSharingMan.myMachineToGraph[(int) machineType];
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
