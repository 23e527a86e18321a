/// <summary>
/// IndustryMachine subtype that adds no members of its own.
/// </summary>
public class Miner : IndustryMachine
{
}
