using System.Runtime.CompilerServices;

public class LightningRodDefinition : MachineDefinition<LightningRodInstance, LightningRodDefinition>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override MachineTypeEnum GetInstanceType()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitInstance(ref LightningRodInstance newInstance)
	{
		throw null;
	}
}
