public class InventoryManager
{
    public bool allSlotsShown;

    public void ForceAddAllSlots()
    {
        allSlotsShown = true;
    }

    public void ForceRemoveAllSlots()
    {
        allSlotsShown = false;
    }
}
