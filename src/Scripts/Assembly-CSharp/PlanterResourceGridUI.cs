/*
 * A grid showing the resources a planter can reach, one per slot, with slot counts reported as
 * slots.Count. SetForPlanter binds a planter and fills slot 0, and RefreshWithDefaultSettings
 * fills every slot from the same data. When an entry is empty, a placeholder image is chosen from
 * the planter's power type, and a locked-slot description named "None" gets a barrier entry.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PlanterResourceGridUI : BaseResourceGridUI
{
	public PlanterSlotUI slotPrefab;

	[SerializeField]
	public Vector2Int _tableDimensions;

	public List<PlanterSlotUI> slots;

	public Action<ResourceInfo> lClickCallback;

	public Action<ResourceInfo> rClickCallback;

	public int selectedResId;

	public int cursorIndex;

	public bool resetCursor;

	public ResourceInfo currentResourceHighlight;

	/// <summary>
	/// An instanceId of 0 means no planter, and both fill methods then do nothing.
	/// </summary>
	public MachineInstanceRef<PlanterInstance> curPlanterRef;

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
		return slots.Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetNumInvSlots()
	{
		return slots.Count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetTargetNumSlots()
	{
		return slots.Count;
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
		EnsureSlots(1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetForPlanter(MachineInstanceRef<PlanterInstance> planterRef)
	{
		currentResourceHighlight = ResourceInfo.Empty();
		curPlanterRef = planterRef;
		if (planterRef.instanceId != 0)
		{
			ref PlanterInstance reference = ref planterRef.Get();
			ResourceInfo resInfo = ((reference.accessibleResources.Count != 0) ? reference.accessibleResources[0] : ResourceInfo.Empty());
			int id = ((IndustryMachineInstance)reference).machineInfo.uniqueId;
			// With an Empty first entry, this makes sure the "None" description exists, creating
			// it through the cached quest save data if needed, and adds one more barrier entry on
			// each call.
			if (reference.accessibleResources.Count != 0 && reference.accessibleResources[0] == ResourceInfo.Empty())
			{
				resInfo = ResourceInfo.GetResourceInfo(reference.myDef.power == EPowerType.None ? StringResourceMapping.main.uimgNoProducts[id] : UiMapping.main.nullImage);
				LockedSlotDescription description = null;
				if (!LockedSlotDescription.TryGetOneWithName("None", out description))
				{
					UQuestData cachedSaveData = UquestManager.main.GetCachedSaveData();
					cachedSaveData.SetTutorial("None");
					description = cachedSaveData.CreateLockedSlotDescription("None");
				}
				description.barrierResources.Add(new LockedResourceDescription(SaveState.GetResInfoFromId(685), 999999.0));
			}
			else if (reference.accessibleResources.Count == 0)
			{
				resInfo = ResourceInfo.GetResourceInfo(reference.myDef.power == EPowerType.None ? StringResourceMapping.main.uimgNoProducts[id] : UiMapping.main.nullImage);
			}
			SetSlot(0, resInfo);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlot(int index, ResourceInfo resInfo)
	{
		if (index >= 0 && index < slots.Count)
		{
			slots[index].visibility.slot.rInfo = resInfo;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SnapToSelection(int resourceId)
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (slots[i].visibility.slot.rInfo.uniqueId != resourceId)
			{
				continue;
			}
			if (rClickCallback != null)
			{
				UIPage.main.SnapTo(slots[i].rect, this, (BaseRecipeFitler)PlanterPage.main);
			}
			else
			{
				UIPage.main.SnapTo(slots[i].rect, this);
			}
			if (i == 6 && UIPageMappingDreamland.main.sequenceMenuHeader.version == 2)
			{
				JoystickNav.skipFirstIndex = false;
			}
			break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void RefreshWithDefaultSettings(bool hardRefresh = false)
	{
		for (int i = 0; i < slots.Count; i++)
		{
			if (curPlanterRef.instanceId != 0)
			{
				ref PlanterInstance reference = ref curPlanterRef.Get();
				int id = ((IndustryMachineInstance)reference).machineInfo.uniqueId;
				ResourceInfo resInfo = ((reference.accessibleResources.Count > i) ? reference.accessibleResources[i] : ResourceInfo.Empty());
				if (reference.accessibleResources.Count > i && reference.accessibleResources[i] == ResourceInfo.Empty())
				{
					resInfo = ResourceInfo.GetResourceInfo(reference.myDef.power == EPowerType.None ? StringResourceMapping.main.uimgNoProducts[id] : UiMapping.main.nullImage);
					LockedSlotDescription description = null;
					if (!LockedSlotDescription.TryGetOneWithName("None", out description))
					{
						UQuestData cachedSaveData = UquestManager.main.GetCachedSaveData();
						cachedSaveData.SetTutorial("None");
						description = cachedSaveData.CreateLockedSlotDescription("None");
					}
					description.barrierResources.Add(new LockedResourceDescription(SaveState.GetResInfoFromId(685), 999999.0));
				}
				else if (reference.accessibleResources.Count == 0)
				{
					resInfo = ResourceInfo.GetResourceInfo(reference.myDef.power == EPowerType.None ? StringResourceMapping.main.uimgNoProducts[id] : UiMapping.main.nullImage);
				}
				SetSlot(i, resInfo);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void Set(int selectedIndex, bool highlight = false)
	{
		gridComponent.Set(selectedIndex + 100, PlanterPage.OnHoldPage, highlight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleClickSlot(int index, bool isLeftClick)
	{
		Set(index);
		if (isLeftClick)
		{
			lClickCallback?.Invoke(slots[index].visibility.slot.rInfo);
		}
		else if (rClickCallback != null && selectedResId != 0)
		{
			rClickCallback?.Invoke(slots[index].visibility.slot.rInfo);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlotCallback(int index)
	{
		gridComponent.SetSlotCallback(index + 100, delegate
		{
			GameManager.instance.ShowInfoOnGridItem(index);
		}, PlanterPage.OnHoldPage);
		if (GameManager.instance.IsInAdvanceMode())
		{
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, PlanterPage.OnHoldPage, ePointerType.LeftClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, PlanterPage.OnHoldPage, ePointerType.SelectClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, false);
			}, PlanterPage.OnHoldPage, ePointerType.RightClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, PlanterPage.OnHoldPage, ePointerType.SubmitClick);
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, false);
			}, PlanterPage.OnHoldPage, ePointerType.ReturnButton);
		}
		else
		{
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				HandleClickSlot(index, true);
			}, PlanterPage.OnHoldPage);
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
		for (int i = slots.Count; i < count; i++)
		{
			PlanterSlotUI newSlot = (PlanterSlotUI)RectTransformPool.Get(slotPrefab, this);
			newSlot.rect.SetParent(xfmForSlots);
			Vector3 anchoredPosition = new Vector3((float)(i % 4) * 52f, (float)(-(i / 4)) * 52f, 0f);
			newSlot.rect.anchoredPosition = anchoredPosition;
			slots.Add(newSlot);
			int slotIndex = i;
			SetSlotCallback(slotIndex);
			gridComponent.AddToActiveSlots(slotIndex, null, newSlot.rect);
		}
		for (int i = slots.Count; i > count; i--)
		{
			PlanterSlotUI toRemove = slots[i - 1];
			slots.Remove(toRemove);
			GameManager.instance.ActionAfterDelay(0.25f, delegate
			{
				PoolMonitor.ReturnToPool(toRemove, this);
			});
		}
		gridComponent.HandleActiveSlotsAfterSettingPaths(true);
		gridComponent.UpdateActiveTab();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public PlanterResourceGridUI()
	{
	}
}
