/*
 * Specializes the generic machine list for inserter instances and definitions, overriding the
 * port-update query and the Gpui update hook.
 */
using System.Runtime.CompilerServices;

public class InserterMachineList : MachineInstanceList<InserterInstance, InserterDefinition>
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool NeedsToUpdatePorts()
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGpuiUpdateFunction()
	{
		throw null;
	}
}
