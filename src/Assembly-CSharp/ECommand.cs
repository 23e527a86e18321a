/// <summary>
/// Command values that a menu stores for the current button press and button release.
/// </summary>
public enum ECommand
{
	None,
	SortChestItems,
	Sort,
	SimpleAction,
	CancelAction
}
