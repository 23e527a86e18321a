/// <summary>
/// Visuals class for stairs, binding the generic machine visuals to the stairs instance and
/// definition types.
/// </summary>
public class StairsVisuals : MachineVisuals<StairsInstance, StairsDefinition>
{
}
