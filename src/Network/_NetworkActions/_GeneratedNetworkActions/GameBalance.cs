/// <summary>
/// Holds the balance constant for the cost of sorting an inventory, which is 1.
/// </summary>
public static class GameBalance
{
	public const float inventorySortCostinFE = 1f;
}
