using System.Runtime.CompilerServices;
using UnityEngine;

public class LightStickDefinition : MachineDefinition<LightStickInstance, LightStickDefinition>
{
	[Tooltip("Used to expand the footprint we use to test for culling this object")]
	public int lightRadius;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.LightSticks;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref LightStickInstance newInstance)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<LightStickInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		throw null;
	}
}
