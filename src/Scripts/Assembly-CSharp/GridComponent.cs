/*
 * Per-grid slot bookkeeping: click callbacks per slot and pointer type, the page and transform
 * each slot uses, and a sorted list of active slot indices with a selected index.
 * HandleActiveSlotsAfterSettingPaths rebuilds the active list from the registered transforms.
 * UpdateActiveTab drops active entries without a live transform and falls back to the first active
 * slot when the selection is not in the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class GridComponent
{
	public Dictionary<int, Dictionary<ePointerType, Action>> slotCallbacks = new Dictionary<int, Dictionary<ePointerType, Action>>();

	public Dictionary<int, BaseRecipeFitler> slotPages = new Dictionary<int, BaseRecipeFitler>();

	public Dictionary<int, RectTransform> slotXfms = new Dictionary<int, RectTransform>();

	public List<int> activeSlots = new List<int>();

	public int selectedIndex = -1;

	public bool highlighted;

	public BaseRecipeFitler selectedPage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(int index, BaseRecipeFitler page, bool highlight = false)
	{
		// Stores index minus 100: Set(105, page) gives selectedIndex 5, and SelectSlot applies the
		// same offset.
		selectedIndex = index - 100;
		selectedPage = page;
		highlighted = highlight;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlotCallback(int index, Action callback, ePointerType pointerType = ePointerType.LeftClick)
	{
		SetSlotCallback(index, callback, null, pointerType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlotCallback(int index, Action callback, BaseRecipeFitler page, ePointerType pointerType = ePointerType.LeftClick)
	{
		// Creates the slot's callback table on first use; a second callback for the same slot and
		// pointer type replaces the first.
		if (!slotCallbacks.TryGetValue(index, out var callbacks))
		{
			callbacks = new Dictionary<ePointerType, Action>();
			slotCallbacks[index] = callbacks;
		}
		callbacks[pointerType] = callback;
		// The page is overwritten on every call, with null when the shorter overload is used.
		slotPages[index] = page;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectSlot(int index)
	{
		selectedIndex = index - 100;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddToActiveSlots(int index, BaseRecipeFitler page, RectTransform slotXfm)
	{
		slotXfms[index] = slotXfm;
		slotPages[index] = page;
		if (!activeSlots.Contains(index))
		{
			activeSlots.Add(index);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearActiveSlots()
	{
		activeSlots.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetActiveSlots()
	{
		foreach (KeyValuePair<int, RectTransform> slotXfm in slotXfms)
		{
			// Only slots whose transform exists and is itself active are added, and the Contains
			// check keeps duplicates out.
			if (slotXfm.Value != null && slotXfm.Value.gameObject.activeSelf && !activeSlots.Contains(slotXfm.Key))
			{
				activeSlots.Add(slotXfm.Key);
			}
		}
		// Sorting makes activeSlots[0] the lowest index, which is the slot the fallback selections
		// pick.
		activeSlots.Sort();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateActiveTab()
	{
		activeSlots.RemoveAll((int index) => !slotXfms.TryGetValue(index, out var slotXfm) || slotXfm == null);
		if (!activeSlots.Contains(selectedIndex))
		{
			// With no active slots left, the selection becomes -1.
			selectedIndex = activeSlots.Count > 0 ? activeSlots[0] : -1;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleActiveSlotsAfterSettingPaths(bool resetSelection)
	{
		ClearActiveSlots();
		SetActiveSlots();
		if (resetSelection)
		{
			selectedIndex = activeSlots.Count > 0 ? activeSlots[0] : -1;
		}
	}
}
