/*
 * Singleton page controller that remembers what the UI is snapped to (a target transform, grid and
 * filter) and which button acts as item picker. SnapTo and ActionAfterSnapping set that state,
 * ResetContainer clears the snap part, and MoveActiveElementToTop draws the snap target above its
 * siblings.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class UIPage : MonoBehaviour
{
	public enum ContentID
	{
		SpecificMenu,
		Inventory,
		MachinePicker
	}

	public static UIPage _main;

	public ResourceSlotUI prefabPerish;

	public RectTransform snapTarget;

	public BaseResourceGridUI snapGrid;

	public BaseRecipeFitler snapFilter;

	public BasePseudoButton itemPicker;

	public bool playerWasInNav;

	public bool navOpen;

	public int inventoryGridColumns;

	public int inventoryGridRows;

	public Button investButton;

	public static UIPage main
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_main == null)
			{
				_main = new GameObject("UIPage").AddComponent<UIPage>();
			}
			return _main;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Awake()
	{
		_main = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SnapTo(RectTransform target, BaseResourceGridUI grid, BaseRecipeFitler filter = null)
	{
		snapTarget = target;
		snapGrid = grid;
		snapFilter = filter;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ActionWhenElementIsReady(ContentID contentId, Action action, bool doAction = true)
	{
		// The contentId argument is not read; the action runs at once when doAction is true, and a
		// null action is skipped.
		if (doAction)
		{
			action?.Invoke();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ActionAfterSnapping(RectTransform target, BasePseudoButton button, bool setAsItemPicker)
	{
		snapTarget = target;
		// The target is always replaced, but the picker changes only when setAsItemPicker is true.
		if (setAsItemPicker)
		{
			itemPicker = button;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MoveActiveElementToTop()
	{
		if (snapTarget != null)
		{
			// SetAsLastSibling makes it the last child of its parent, so a Canvas renders it over
			// the other children.
			snapTarget.SetAsLastSibling();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetContainer()
	{
		snapTarget = null;
		snapGrid = null;
		snapFilter = null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenNavIfPlayerWasPreviouslyInNav()
	{
		// Only ever sets navOpen; a false playerWasInNav leaves navOpen as it was.
		if (playerWasInNav)
		{
			navOpen = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UnsetItemPicker()
	{
		itemPicker = null;
	}
}
