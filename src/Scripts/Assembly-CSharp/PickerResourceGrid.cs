/*
 * A selectable grid of resource or recipe slots. EnsureSlots lays out pooled ResourceSlotUI views
 * four to a row and registers per-slot click callbacks. HandleClickSlot passes the chosen slot's
 * object to lClickCallback or rClickCallback. The count that EnsureSlots records in
 * _targetNumSlots is what every slot-count override reports. usesRecipes picks which menu
 * (schematics or item selection) receives the viewport and snapping.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PickerResourceGrid : BaseResourceGridUI
{
	public ResourceSlotUI slotPrefab;

	[SerializeField]
	public Vector2Int _tableDimensions;

	public List<ResourceSlotUI> slots;

	/// <summary>
	/// Gets the object of the clicked slot on a left-style click.
	/// </summary>
	public Action<UniqueIdScriptableObject> lClickCallback;

	/// <summary>
	/// Called only in recipe mode, and only when selectedUniqueId is non-zero.
	/// </summary>
	public Action<UniqueIdScriptableObject> rClickCallback;

	[NonSerialized]
	public bool usesRecipes;

	[NonSerialized]
	public int selectedUniqueId;

	[NonSerialized]
	public int cursorUniqueId;

	public int cursorIndex;

	public bool resetCursor;

	public int _targetNumSlots;

	public override Vector2Int tableDimensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Returns the stored size unless it is (0,0). In that case it queues an empty action
			// for the next update and returns (0,0).
			if (!_tableDimensions.Equals(default(Vector2Int)))
			{
				return _tableDimensions;
			}
			GameManager.instance.ActionAfterNextMonoUpdate(delegate
			{
			});
			return default(Vector2Int);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetNumActiveSlots()
	{
		if (_containerRef.jNav.arrangeAsGrid)
		{
			_containerRef.jNav.arrangeStyle = (int)UIPalette.main.gridStyle;
			_containerRef.jNav.arrangeAs = true;
		}
		return _targetNumSlots;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetNumInvSlots()
	{
		return _targetNumSlots;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetTargetNumSlots()
	{
		return _targetNumSlots;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override RectTransform GetXfmForSlot(int index)
	{
		if (slots.Count > index)
		{
			return slots[index].rect;
		}
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Init(JoystickNavContainer container)
	{
		_containerRef = container;
		container.jNav.arrangeStyle = (int)UIPalette.main.gridStyle;
		container.jNav.arrangeAsGrid = UIPalette.main.stylesThatUseGrid.Contains(UIPalette.main.gridStyle);
		container.jNav.arrangeAs = true;
		container.jNav.applyModulationInArrangement = false;
		container.jNav.colorModulation = ColorModulationStyle.None;
		container.jNav.moduleColor = Color.white;
		EnsureSlots(9);
		if (usesRecipes)
		{
			SchematicsMenu.main.unitedViewpoint = container.jNav.viewportRect;
		}
		else
		{
			ItemSelectionMenu.main.unitedViewpoint = container.jNav.viewportRect;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SnapToSelection(int resourceId)
	{
		// Uses the last slot showing the resource. With no match, nothing snaps.
		int slotIndex = slots.FindLastIndex((ResourceSlotUI x) => x.visibility.slot.rInfo.uniqueId == resourceId);
		if (slotIndex != -1)
		{
			if (usesRecipes)
			{
				SchematicsMenu.main.unitedViewpoint = _containerRef.jNav.viewportRect;
				UIPage.main.SnapTo(slots[slotIndex].rect, this, (BaseRecipeFitler)SchematicsMenu.main);
			}
			else
			{
				ItemSelectionMenu.main.unitedViewpoint = _containerRef.jNav.viewportRect;
				UIPage.main.SnapTo(slots[slotIndex].rect, this);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void RefreshWithDefaultSettings(bool hardRefresh = false)
	{
		Refresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Set(int selectedIndex, bool highlight = false)
	{
		gridComponent.Set(selectedIndex + 100, null, highlight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleClickSlot(int index, bool isLeftClick)
	{
		Set(index);
		if (isLeftClick)
		{
			lClickCallback?.Invoke(GameManager.GetUniqueObject(slots[index].visibility.slot.rInfo.uniqueId));
		}
		else if (usesRecipes && selectedUniqueId != 0)
		{
			rClickCallback?.Invoke(GameManager.GetUniqueObject(slots[index].visibility.slot.rInfo.uniqueId));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlotCallback(int index)
	{
		gridComponent.SetSlotCallback(index + 100, delegate
		{
			GameManager.instance.ShowInfoOnGridItem(index);
		});
		if (GameManager.instance.IsInAdvanceMode())
		{
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, ePointerType.LeftClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, ePointerType.SelectClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, false);
			}, ePointerType.RightClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, ePointerType.SubmitClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, false);
			}, ePointerType.ReturnButton);
		}
		else
		{
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			});
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SelectSlot(int index = -1)
	{
		if (index == -1)
		{
			index = 0;
		}
		gridComponent.SelectSlot(index + 100);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnsureSlots(int count)
	{
		_targetNumSlots = count;
		for (int i = slots.Count; i < count; i++)
		{
			ResourceSlotUI nextSlot = (ResourceSlotUI)RectTransformPool.Get(slotPrefab, this);
			nextSlot.rect.SetParent(xfmForSlots);
			Vector3 localPosition = new Vector3(i % 4, -(i / 4), 0f);
			nextSlot.rect.anchoredPosition3D = localPosition;
			slots.Add(nextSlot);
			int slotIndex = i;
			Debug.Log($"Setting index {slotIndex}");
			SetSlotCallback(slotIndex);
			gridComponent.AddToActiveSlots(slotIndex, null, nextSlot.rect);
		}
		for (int i = slots.Count; i > count; i--)
		{
			ResourceSlotUI toRemove = slots[i - 1];
			slots.Remove(toRemove);
			GameManager.instance.ActionAfterDelay(0.25f, delegate
			{
				PoolMonitor.ReturnToPool(toRemove, this);
			});
		}
		gridComponent.ClearActiveSlots();
		gridComponent.SetActiveSlots();
		gridComponent.UpdateActiveTab();
		UIPage.main.ActionWhenElementIsReady(UIPage.ContentID.SpecificMenu, UIPage.main.MoveActiveElementToTop);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PickerResourceGrid()
	{
	}
}
