/*
 * Defines the memory tree machine type. It gives each new instance one inventory, supplies the
 * instance list and resource-function container, and installs a per-frame streamed update that
 * rebuilds tree mesh data and advances the tree with its pending cores. Save handling moves
 * pending cores, the build flag and the core build timer between the instance and an
 * ExtraMemoryTreeSaveData record on the buildable save data. OnBuild queues a rotation transform
 * for trees whose saved grid location is not the origin.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MemoryTreeDefinition : MachineDefinition<MemoryTreeInstance, MemoryTreeDefinition>
{
	/// <summary>
	/// Serialized extra payload; pendingCores holds the instance's array reference, so both point
	/// at the same array.
	/// </summary>
	[Serializable]
	public class ExtraMemoryTreeSaveData
	{
		public MemoryTreeInstance.PendingCore[] pendingCores;

		public bool canBuild;

		public float coreBuildTimer;
	}

	public float coreBuildInterval;

	public int[] techTreeNodeKeys;

	public float networkBatchInterval;

	public int maxCores;

	public int trunkHeight;

	public int trunkRadius;

	public int headRadius;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref MemoryTreeInstance newInstance)
	{
		newInstance._myDef = this;
		// The one-element array is created before InitData and Init run, so both see exactly one
		// inventory.
		newInstance.commonInfo.inventories = new Inventory[1];
		newInstance.commonInfo.inventories[0].InitData();
		newInstance.Init();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.MemoryTree;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override FunctionContainerForMachineInstance<MemoryTreeInstance> CreateResourceContainerImplementation()
	{
		return MemoryTreeInstance.CreateResourceContainerImplementationStatic();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineInstanceList<MemoryTreeInstance, MemoryTreeDefinition> GenerateMachineList()
	{
		return new MemoryTreeMachineList();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CacheUpdateDelegates()
	{
		// The streamed-visuals update is the only update delegate this definition installs.
		updateStates = UpdateStreamedVisuals;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateStreamedVisuals(ref MemoryTreeInstance inst, ref StreamedMachineData<MemoryTreeInstance, MemoryTreeDefinition> streamedData, float dt)
	{
		// Mesh data is refreshed first each frame, then the tree advances by dt using the
		// instance's own pendingCores.
		inst.UpdateTreeMeshData();
		inst.UpdateTree(inst.pendingCores, dt);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveStateData(ref MemoryTreeInstance inst, ref SaveState.BuildableSaveData saveData)
	{
		// This works in both directions. When extra data is already present, its values go into
		// the instance and both mesh flags are cleared so the mesh state counts as uninitialized.
		// When none is present, a record is built from the instance and attached.
		if (saveData.HasExtraData())
		{
			ExtraMemoryTreeSaveData extraMemoryTreeSaveData = saveData.ConvertExtraData<ExtraMemoryTreeSaveData>();
			inst.pendingCores = extraMemoryTreeSaveData.pendingCores;
			inst.treeMeshDataInitialized = false;
			inst.treeMeshGenerated = false;
			inst.canBuild = extraMemoryTreeSaveData.canBuild;
			inst.coreBuildTimer = extraMemoryTreeSaveData.coreBuildTimer;
		}
		else
		{
			ExtraMemoryTreeSaveData item = new ExtraMemoryTreeSaveData
			{
				pendingCores = inst.pendingCores,
				canBuild = inst.canBuild,
				coreBuildTimer = inst.coreBuildTimer
			};
			saveData.SetExtraData(item);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void LoadStateData(ref MemoryTreeInstance inst, in SaveState.BuildableSaveData saveData)
	{
		if (saveData.HasExtraData())
		{
			// Only the build timer is restored here; pending cores and canBuild are read back in
			// the first branch of SaveStateData.
			inst.coreBuildTimer = saveData.ConvertExtraData<ExtraMemoryTreeSaveData>().coreBuildTimer;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<MemoryTreeInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		saveData.GetGridLocation(out var gridPoint);
		// A zero grid location skips queuing the rotation; the yaw is truncated to int before it
		// is passed.
		if (gridPoint != Vector3Int.zero)
		{
			FactoryVoxelUpdatesController.instance.AddSingleTransformRotate(instRef.Get().commonInfo.instanceId, (int)instRef.Get().commonInfo.yawValue, MachineTypeEnum.MemoryTree);
		}
	}
}
