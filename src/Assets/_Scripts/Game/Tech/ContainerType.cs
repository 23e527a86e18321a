/// <summary>
/// Kind of item container; only Invalid is declared.
/// </summary>
public enum ContainerType
{
	Invalid
}
