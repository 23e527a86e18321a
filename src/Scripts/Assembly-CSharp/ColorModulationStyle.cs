/// <summary>
/// Enum whose only member, None, has the value 0.
/// </summary>
public enum ColorModulationStyle
{
	None
}
