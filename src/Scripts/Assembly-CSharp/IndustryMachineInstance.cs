/*
 * Explicit cast from PlanterInstance builds a new instance whose machineInfo is the planter's
 * myDef.
 */
using System.Runtime.CompilerServices;

public class IndustryMachineInstance
{
	public BuilderInfo machineInfo;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static explicit operator IndustryMachineInstance(PlanterInstance instance)
	{
		IndustryMachineInstance result = new IndustryMachineInstance();
		result.machineInfo = instance.myDef;
		return result;
	}
}
