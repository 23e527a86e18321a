// Token: 0x02000885 RID: 2181
public interface IMachineInstance<T, V> : IMachineInstance<T>, IUntypedMachineInstance where T : struct, IMachineInstance<T, V>, IMachineInstance<T> where V : MachineDefinition<T, V>
{
	// Token: 0x17000525 RID: 1317
	// (get) Token: 0x06003988 RID: 14728
	// (set) Token: 0x06003989 RID: 14729
	V myDef { get; set; }
}
