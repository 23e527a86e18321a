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
}
