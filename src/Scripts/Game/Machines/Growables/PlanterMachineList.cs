/*
 * Planter-specific machine list. At resource init it maps each seed resource id to the
 * GPU-instancing visual index of the plant that seed grows. It also installs a GPU update callback
 * that hands each streamed planter to GPUI_Manager.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

// The list of all Planter outputs and their info.
public class PlanterMachineList : MachineInstanceList<PlanterInstance, PlanterDefinition>
{
	public int[] plantIndices;

	public int[][] slotMatrixIndicesByResId;

	public class PlanterMachineListVisualData : MachineVisuals<PlanterInstance, PlanterDefinition>
	{
		public GPUI_Manager gpuiMan;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitResourcesAndMeshes()
	{
		base.InitResourcesAndMeshes();

		if (plantIndices == null)
		{
			// Sized to the full resource count so any resource id can index it. It is allocated
			// once and reused on later inits, and entries for non-seed ids stay 0.
			plantIndices = new int[GameDefines.instance.resources.Count];
		}

		for (int i = 0; i < GameDefines.instance.resources.Count; ++i)
		{
			ResourceInfo info = GameDefines.instance.resources[i];
			if (info == null || info is not SeedInfo)
			{
				continue;
			}

			SeedInfo seedInfo = (SeedInfo)GameDefines.instance.resources[i];
			// The lookup is keyed by the crop's id, not the seed's, so each seed takes its crop's
			// visual.
			int plantedVis = GPUI_Manager.instance.plantLookup[seedInfo.plant.uniqueId];
			plantIndices[seedInfo.uniqueId] = plantedVis;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGpuiUpdateFunction()
	{
		onGPUIUpdate = HandleGpuiUpdateNear;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleGpuiUpdateNear(ref PlanterInstance curInst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
	{
		gpuiMan.DoPlanterUpdateStreamedVisuals(ref curInst, visData.machineVisuals as PlanterMachineListVisualData, dt, updateMode);
	}
}
