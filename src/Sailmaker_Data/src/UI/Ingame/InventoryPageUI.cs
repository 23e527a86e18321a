/*
 * Inventory page that mirrors the player's inventory into a fixed list of slot views and
 * highlights the selected one. Refresh shows one slot per stack, hides the rest and writes each
 * label, then SoftRefresh clears every highlight and re-marks the active slot. Selection is an
 * index plus a flag; selectedInfo and activeSlot both return null when the flag is off or the
 * index is past the end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryPageUI : MonoBehaviour
{
    [SerializeField] public ScrollRect scrollView;
    [SerializeField] public List<Inv_SlotUI> inventorySlots;
    [SerializeField] public ExtraInfoUI _extraInfo;

    public int _hotbarIndex;
    public int selectedInfoIndex;
    public bool _hasSelection;
    public Vector2Int _selectedCoordinates;

    public ResourceInfo selectedInfo => _hasSelection && selectedInfoIndex < InventorySystem.GetInventoryData().items.Count ? InventorySystem.GetInventoryData()[selectedInfoIndex].info : null;

    public Inv_SlotUI activeSlot => _hasSelection && selectedInfoIndex < inventorySlots.Count ? inventorySlots[selectedInfoIndex] : null;

    public ResourceInfo ReturnHotbarAssignedResource()
    {
        InventoryData toolbar = InventorySystem.toolbarData;
        return _hotbarIndex < toolbar.items.Count ? toolbar[_hotbarIndex].info : null;
    }

    public void SetSelected(int index)
    {
        selectedInfoIndex = index;
        // Any negative index clears the selection; for example SetSelected(-1) ends with no slot
        // highlighted after the refresh.
        _hasSelection = index >= 0;
        SoftRefresh();
    }

    public void SetSelectedCoordinates(int x, int y)
    {
        _selectedCoordinates = new Vector2Int(x, y);
    }

    public void SetBothUnselected()
    {
        // Only clears the flag; highlights stay as drawn until SoftRefresh or Refresh runs.
        _hasSelection = false;
    }

    public void ResetBoth()
    {
        foreach (Inv_SlotUI slot in inventorySlots)
            slot.SetSelected(false);
    }

    public void SoftRefresh()
    {
        ResetBoth();
        if (activeSlot != null)
            activeSlot.SetSelected(true);
    }

    public void Refresh()
    {
        int numStacks = InventorySystem.GetInventoryData().items.Count;
        for (int i = 0; i < inventorySlots.Count; i++)
        {
            inventorySlots[i].gameObject.SetActive(i < numStacks);
            // Slots past the stack count get an empty stack, so their label becomes an empty
            // string.
            ResourceStack stack = i < numStacks ? InventorySystem.GetInventoryData()[i] : ResourceStack.CreateEmptyStack();
            inventorySlots[i].label.text = stack.isEmpty ? "" : stack.info.displayName + " " + stack.count;
        }
        SoftRefresh();
    }
}
