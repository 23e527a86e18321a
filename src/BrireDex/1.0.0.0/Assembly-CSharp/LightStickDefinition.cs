/*
 * Definition for light sticks. It reports the LightSticks machine type, points each new instance's
 * myDef at itself after base initialization, and carries a lightRadius value.
 */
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
		base.InitInstance(ref newInstance);
		// Set after base initialization, so the instance's funcStruct reads this definition.
		newInstance.myDef = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnBuild(MachineInstanceRef<LightStickInstance> instRef, in SaveState.BuildableSaveData saveData)
	{
		base.OnBuild(instRef, in saveData);
	}
}
