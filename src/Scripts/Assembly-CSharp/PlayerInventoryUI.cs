/*
 * Singleton panel that shows and hides the player's inventory grid. Awake stores the instance.
 * Open docks the grid at a given transform, activates it and defers container work and a refresh.
 * Close takes down any active material-info picker state, hides the panel, and one frame later
 * clears the cross on the hovered slot. isOpen needs both an active panel and a grid that is an
 * InventoryGridUI.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInventoryUI : MonoBehaviour
{
	public static PlayerInventoryUI instance;

	/// <summary>
	/// The last instance to wake replaces the static reference.
	/// </summary>
	public void Awake()
	{
		instance = this;
	}

	[Header("Player Inventory")]
	public RectTransform playerInventoryXfm;

	public BaseResourceGridUI playerInventoryGridUI = null;

	[SerializeField]
	public Canvas myCanvas;

	[SerializeField]
	public CanvasGroup canvasGroup;

	[SerializeField]
	public GraphicRaycaster myRaycaster;

	[SerializeField]
	public RectTransform topLevelRect;

	[SerializeField]
	public ScrollRect[] myScrollRects;

	public bool isOpen
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (playerInventoryXfm.gameObject.activeSelf)
			{
				if (playerInventoryGridUI != null)
				{
					return playerInventoryGridUI is InventoryGridUI;
				}
				return false;
			}
			return false;
		}
	}

	public InventoryUI inventoryUI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return ((InventoryGridUI)playerInventoryGridUI).ui;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Start()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open(RectTransform playerInventoryRefXfm, bool shouldCycle = true)
	{
		playerInventoryGridUI.overrideGridXfm = playerInventoryRefXfm;
		playerInventoryGridUI.pseudo.overrideGridXfm = playerInventoryRefXfm;
		playerInventoryXfm.gameObject.SetActive(true);
		UIPage.main.ActionWhenElementIsReady(UIPage.ContentID.Inventory, UIPage.main.MoveActiveElementToTop, shouldCycle);
		if (shouldCycle)
		{
			OnePointUpdateTick.Run(UIPage.main.ResetContainer);
		}
		UIPage.main.ActionWhenElementIsReady(UIPage.ContentID.Inventory, UIPage.main.OpenNavIfPlayerWasPreviouslyInNav, shouldCycle);
		if (shouldCycle && StringResourceMapping.main.replaceBestMaterialWithCompletedInventory)
		{
			for (int i = 0; i < 9; i++)
			{
				((InventoryGridUI)playerInventoryGridUI).ClearSlot(i);
			}
		}
		GameManager.instance.ActionAfter1Frame(this, playerInventoryGridUI, playerInventoryGridUI._containerRef, playerInventoryGridUI._containerRef.parent, delegate
		{
			playerInventoryGridUI.RefreshWithDefaultSettings();
		}, shouldCycle);
		OnePointUpdateTick.Run(delegate
		{
			ResourceSlotUI resourceSlotUI = (ResourceSlotUI)RectTransformPool.Get(UIPage.main.prefabPerish, playerInventoryGridUI);
			resourceSlotUI.rect.SetParent(GameManager.instance.transform);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		if (InventoryUIPseudoGridContainer.materialInfoActive)
		{
			((InventoryGridUI)playerInventoryGridUI).ResetPseudoElementsIfPossible(new List<int>
			{
				InventoryUIPseudoGridContainer.materialInfoActive.playerActiveSlot
			});
			InventoryUIPseudoGridContainer.materialInfoActive.root.elementInfo = null;
			InventoryUIPseudoGridContainer.materialInfoActive.ResetButtons(false);
			playerInventoryGridUI._containerRef.RefreshActiveElementsList();
			playerInventoryGridUI.pseudo._containerRef.RefreshActiveElementsList();
			UIPageMappingDreamland.main.pickerMenuHeader.gameObject.SetActive(false);
			UIPage.main.ActionAfterSnapping(InventoryUIPseudoGridContainer.uiPageMappingInfoActive, InventoryUIPseudoGridContainer.materialInfoActive, true);
			UIPageMappingDreamland.main.EnablePickerDropdown(false);
			InventoryUIPseudoGridContainer.materialInfoActive.SetElementData(UIPage.ContentID.MachinePicker, UIPageMappingDreamland.main.extractorInfoButton, InventoryUIPseudoGridContainer.activeElement);
		}
		playerInventoryXfm.gameObject.SetActive(false);
		BasePseudoButton[] componentsInChildren = GetComponentsInChildren<BasePseudoButton>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].ProgressToNextUILevel(new OnTapCallback(-1));
		}
		UIPage.main.UnsetItemPicker();
		GameManager.instance.ActionAfter1Frame(this, playerInventoryGridUI, playerInventoryGridUI._containerRef, playerInventoryGridUI._containerRef.parent, delegate
		{
			playerInventoryGridUI.GetInventoryUI().ShouldXOutStack(out var index);
			playerInventoryGridUI._UpdateSlotXOut(index, xOut: false);
		});
		UIPage.main.ActionWhenElementIsReady(UIPage.ContentID.Inventory, UIPage.main.OpenNavIfPlayerWasPreviouslyInNav);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAlpha(float value)
	{
		canvasGroup.alpha = value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetBlocksRaycasts(bool value)
	{
		canvasGroup.blocksRaycasts = value;
	}
}
