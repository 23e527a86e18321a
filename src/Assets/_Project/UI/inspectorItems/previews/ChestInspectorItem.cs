/*
 * Inspector panel that shows a chest's first inventory in a fixed array of slot widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestInspectorItem : InspectorItem
{
    [SerializeField] public Vector2 _inspectorSize;

    [SerializeField] public InventoryResourceSlotUI[] resourceSlots;


    public override Vector2 inspectorSize { get { return _inspectorSize; } }
    public void SetSlot(int slotIndex, ResourceStack stack)
    {
        
    }
    public int numSlots { get; }

    public void Set(ChestInstance chest)
    {
        // Only the first inventory is read; when the chest has no inventories, or the array is
        // null, stacks stays null.
        ResourceStack[] stacks = chest.commonInfo.inventories != null && chest.commonInfo.inventories.Length > 0 ? chest.commonInfo.inventories[0].myStacks : null;
        for (int i = 0; i < resourceSlots.Length; i++)
        {
            // Slots past the end of the stacks, or every slot when stacks is null, get a new
            // ResourceStack(0, 0). For example, 3 stacks in 5 slots fill slots 0 to 2 and reset
            // slots 3 and 4, and stacks beyond resourceSlots.Length are not shown.
            resourceSlots[i].SetSlot(stacks != null && i < stacks.Length ? stacks[i] : new ResourceStack(0, 0));
        }
    }
}
