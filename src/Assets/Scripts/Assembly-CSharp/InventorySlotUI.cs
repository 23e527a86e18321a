/// <summary>
/// Slot UI that inherits the resource slot UI base unchanged.
/// </summary>
public class InventorySlotUI : InventoryResourceSlotUI
{
}
