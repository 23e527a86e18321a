/*
 * Contract for a machine type's definition: it reports its type and id, registers with the machine
 * manager, and creates, builds or loads instances either untyped or through generic methods tied
 * to struct machine instances.
 */
using UnityEngine;

// Token: 0x02000886 RID: 2182
public interface IMachineDefinition
{
	// Token: 0x0600399F RID: 14751
	MachineTypeEnum GetInstanceType();

	// Token: 0x060039A0 RID: 14752
	void Register(MachineManager machineManager);

	// Token: 0x060039A1 RID: 14753
	IUntypedMachineInstance CreateGenericInstance();

	// Token: 0x060039A2 RID: 14754
	void ConvertCopyToDebugInstance(ref IUntypedMachineInstance inst, ref DebugMachineInstance debugInstance);

	// Token: 0x060039A3 RID: 14755
	IMachineInstanceRef BuildGenericInstance(ref IUntypedMachineInstance newInstance, uint instanceId = 0U);

	// Token: 0x060039A4 RID: 14756
	GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData);

	uint MACHINE_ID { get; }

	void UpdateNeighborsList(ref IUntypedMachineInstance instance, GenericMachineInstanceRef myRef);

	/// <summary>
	/// U must be a struct implementing IMachineInstance of itself, so each call binds to one
	/// concrete machine type.
	/// </summary>
	FunctionContainerForMachineInstance<U> GetFuncContainer<U>() where U : struct, IMachineInstance<U>;

	MachineInstanceRef<U> AddInstance<U>(U instance) where U : struct, IMachineInstance<U>;

	ref VisualInfo GetVisualInfo();

	/// <summary>
	/// The flags default to false and variationIndex to -1, so callers giving only rotation, grid
	/// minimum and id get those defaults.
	/// </summary>
	GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1);
}
