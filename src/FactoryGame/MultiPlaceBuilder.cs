/// <summary>
/// Adds nothing to MachineInstanceDefaultBuilder; all behaviour comes from the base class.
/// </summary>
public class MultiPlaceBuilder : MachineInstanceDefaultBuilder
{
}
