using UnityEngine;

// Token: 0x02000884 RID: 2180
public interface IMachineInstance<T> : IUntypedMachineInstance where T : struct, IMachineInstance<T>
{
	// Token: 0x06003983 RID: 14723
	ref CommonMachineInfo GetCommonInfoRef(ref T inst);

	// Token: 0x06003984 RID: 14724
	ref GridInfo GetGridInfoRef(ref T inst);

	// Token: 0x06003985 RID: 14725
	ref PowerInfo GetPowerInfoRef(ref T inst);

	// Token: 0x17000524 RID: 1316
	// (get) Token: 0x06003986 RID: 14726
	FunctionContainerForMachineInstance<T> funcStruct { get; }

	// Token: 0x06003987 RID: 14727
	void CopyFrom(in T src);

	bool OverrideMachLimit => false;

	int OverridenLimit => int.MaxValue;
}
