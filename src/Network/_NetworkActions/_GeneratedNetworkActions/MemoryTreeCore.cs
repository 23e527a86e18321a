/// <summary>
/// Machine subtype for memory tree cores that adds nothing beyond IMachine.
/// </summary>
public class MemoryTreeCore : IMachine
{
}
