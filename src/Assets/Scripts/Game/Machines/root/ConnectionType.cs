/// <summary>
/// Names the two connection sides, Input and Output, used to choose a neighbor slot.
/// </summary>
public static class ConnectionType
{
	public enum Enum
	{
		Input,
		Output
	}
}
