/*
 * A serializable InventoryUI variant for the shortcut menu that directs selection, slot contents
 * and the active-slot list to its own lists of shortcut slots.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class ShortcutMenuInventoryUI : InventoryUI
{
    [SerializeField] public List<InventoryResourceSlotUI_ShortcutMenu> shortcutSlots;
    public List<InventoryResourceSlotUI_ShortcutMenu>  activeShortcutSlots;

    public List<InventoryResourceSlotUI_ShortcutMenu> shortcutInventorySlots => shortcutSlots;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public InventoryResourceSlotUI_ShortcutMenu GetShortcutSlot(int index)
    {
        return shortcutInventorySlots[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Set(int selectedIndex, bool highlight = false)
    {
        // Only the slot at selectedIndex is selected, and it is highlighted only when highlight is
        // true; -1 unselects every slot.
        for (int i = 0; i < shortcutInventorySlots.Count; ++i)
            shortcutInventorySlots[i].SetSelected(i == selectedIndex, highlight && i == selectedIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetSlot(int index, ResourceInfo info, int count, bool grayedOut = false, bool xOut = false)
    {
        shortcutInventorySlots[index].Set(info, count, grayedOut, xOut);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AddToActiveSlots(int index)
    {
        // Appends without a duplicate check, so adding the same index twice lists that slot twice.
        activeShortcutSlots.Add(GetShortcutSlot(index));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ClearActiveSlots()
    {
        activeShortcutSlots.Clear();
    }
}
