/// <summary>
/// Categories a resource can belong to, with None as the default value.
/// </summary>
public enum ResourceCategory
{
	None,
	Produce,
	KeySchematic
}
