/// <summary>
/// Two sorting priorities, with None as the default zero value.
/// </summary>
public enum InventorySortingPriority
{
	None,
	LastHovered
}
