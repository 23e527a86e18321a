// Token: 0x02000888 RID: 2184
public interface ITypedMachineList<T> : IMachineList where T : struct, IMachineInstance<T>
{
	// Token: 0x060039C0 RID: 14784
	MachineInstanceRef<T> Add(ref T newObj);

	// Token: 0x060039C1 RID: 14785
	ref T GetIndex(int i);
}
