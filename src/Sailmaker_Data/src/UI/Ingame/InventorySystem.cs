/// <summary>
/// Shortcuts to the player's main and hotbar inventory data; both require Player.instance to exist.
/// </summary>
public static class InventorySystem
{
    public static InventoryData toolbarData
    {
        get { return Player.instance.inventory.resInv.GetHotbarInventory().GetInventoryData(); }
    }

    public static InventoryData GetInventoryData()
    {
        return Player.instance.inventory.resInv.GetInventoryData();
    }
}
