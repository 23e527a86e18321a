/*
 * Typed machine list for power generators. It has a visuals subclass holding a GPUI_Manager and a
 * helper that returns a generator instance by reference.
 */
using System.Runtime.CompilerServices;

public class PowerGeneratorMachineList : MachineInstanceList<PowerGeneratorInstance, PowerGeneratorDefinition>
{
	public class PowerGeneratorMachineListVisualData : MachineVisuals<PowerGeneratorInstance, PowerGeneratorDefinition>
	{
		public GPUI_Manager gpuiMan;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref PowerGeneratorInstance GetFromRef(GenericMachineInstanceRef instRef)
	{
		// Returns by ref, so callers change the stored instance in place.
		return ref instRef.GetTyped<PowerGeneratorInstance>();
	}
}
