/// <summary>
/// Holds the fixed inventory slot count of sixteen.
/// </summary>
public static class InventoryConstants
{
	public const int NUM_INV_SLOTS = 16;
}
