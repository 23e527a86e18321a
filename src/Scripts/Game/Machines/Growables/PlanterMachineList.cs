using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;

// The list of all Planter outputs and their info.
public class PlanterMachineList : MachineInstanceList<PlanterInstance, PlanterDefinition>
{
	public int[] plantIndices;

	public int[][] slotMatrixIndicesByResId;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitResourcesAndMeshes()
	{
		base.InitResourcesAndMeshes();

		if (plantIndices == null)
		{
			plantIndices = new int[GameDefines.instance.resources.Count];
		}

		for (int i = 0; i < GameDefines.instance.resources.Count; ++i)
		{
			ResourceInfo info = GameDefines.instance.resources[i];
			if (info == null || info.type != ResourceTypeEnum.Seed)
			{
				continue;
			}

			SeedInfo seedInfo = (SeedInfo)GameDefines.instance.resources[i];
			ClientMachineInfoClass.MachineVisInfo plantedVis = SingletonManager.resourceMan.PkInfo[seedInfo.plant.uniqueId];
			plantIndices[seedInfo.uniqueId] = plantedVis.prefabIndex;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGpuiUpdateFunction()
	{
		updateNearGpuiAction = HandleGpuiUpdateNear;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleGpuiUpdateNear(ref PlanterInstance curInst, ref StreamedMachineData<PlanterInstance, PlanterDefinition> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode)
	{
		gpuiMan.DoPlanterUpdateStreamedVisuals(ref curInst, visData.visuals as PlanterMachineListVisualData, dt, updateMode);
	}
}
