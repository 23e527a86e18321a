/*
 * Definition for lightning rods. It reports the LightningRod machine type and points each new
 * instance's myDef at itself after base initialization.
 */
using System.Runtime.CompilerServices;

public class LightningRodDefinition : MachineDefinition<LightningRodInstance, LightningRodDefinition>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		return MachineTypeEnum.LightningRod;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref LightningRodInstance newInstance)
	{
		base.InitInstance(ref newInstance);
		newInstance.myDef = this;
	}
}
