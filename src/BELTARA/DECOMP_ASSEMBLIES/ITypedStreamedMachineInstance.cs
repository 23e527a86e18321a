using UnityEngine;

// Token: 0x02000890 RID: 2192
public interface ITypedStreamedMachineInstance<MachineType, MachineDef> : IStreamedMachineInstance where MachineType : struct, IMachineInstance<MachineType, MachineDef>, IMachineInstance<MachineType> where MachineDef : MachineDefinition<MachineType, MachineDef>
{
	// Token: 0x06003A63 RID: 14947
	void InitForMachineVisuals(MachineVisuals<MachineType, MachineDef> vis, ref MachineType inst);

	// Token: 0x06003A64 RID: 14948
	void ClearMachineVisualsReferences();

	// Token: 0x06003A65 RID: 14949
	void OnEnable(ref StreamedMachineData<MachineType, MachineDef> visualsData);

	// Token: 0x06003A66 RID: 14950
	void OnDisable(ref StreamedMachineData<MachineType, MachineDef> visualsData);

	// Token: 0x06003A67 RID: 14951
	ref StreamedMachineData<MachineType, MachineDef> GetStreamedDataRef();

	// Token: 0x06003A68 RID: 14952
	void ResetArrayRef(ref StreamedMachineData<MachineType, MachineDef>[] myArrayRef);
}
