/*
 * Forces the player's inventory grid to treat every slot as active, or none, then calls
 * UpdateActiveTab on the grid.
 */
using System.Runtime.CompilerServices;

public class InventoryManager
{
    public static InventoryManager main = new InventoryManager();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceAddAllSlots()
    {
        InventoryGridUI grid = Player.instance.base_UI;
        // GetNumInvSlots is read again on each pass; slots are added in order from 0 to the count
        // minus 1.
        for (int i = 0; i < grid.GetNumInvSlots(); i++)
        {
            grid.AddToActiveSlots(i);
        }
        grid.UpdateActiveTab();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ForceRemoveAllSlots()
    {
        InventoryGridUI grid = Player.instance.base_UI;
        grid.ClearActiveSlots();
        grid.UpdateActiveTab();
    }
}
