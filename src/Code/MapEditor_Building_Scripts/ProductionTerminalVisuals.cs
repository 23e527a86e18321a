/// <summary>
/// Binds the generic machine visuals to production terminal instance and definition types, adding
/// nothing.
/// </summary>
public class ProductionTerminalVisuals : MachineVisuals<ProductionTerminalInstance, ProductionTerminalDefinition>
{
}
