/*
 * Drives the HUD hotbar, which has two rows of slot views, a primary and a secondary. Their
 * contents come from the player's toolbar, and the highlighted slot follows
 * WorldInteractionController's hotbar index and active-row flag. ToolbarUI.Refresh reads the
 * equipped resources and variations, and SetBar and Set push them into each ToolbarSlotUI. Every
 * Set ends with UpdateSelection, so the selected slot is highlighted again after a slot resets
 * itself to the unselected look. Slots reach their ToolbarUI through GetComponentInParent to route
 * clicks and clear-row presses, and Init must run once to reset the first slot of each row,
 * subscribe to buffer-swap and equipment events, and apply the auto-hide and edit-mode state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One hotbar slot: _setResource and _setVariationIndex hold what it shows, primaryToolbar decides
/// whether a quantity is shown, and slotIndex is its column within its own row, counting from 0 in
/// both rows.
/// </summary>
public class ToolbarSlotUI : MouseInteraction
{
	/// <summary>
	/// Mouse mode turns on the extra mouse widgets and lets the clear button's graphic catch
	/// pointer clicks; with it off the button stays in place but ignores raycasts. Either reference
	/// may be unset.
	/// </summary>
	public void SetHotbarMouseMode(bool useMouse)
	{
		UnityEngine.UI.Button button = this.clearShortcutButton;
		Graphic graphic = button ? button.GetComponent<Graphic>() : null;
		if (graphic)
		{
			graphic.raycastTarget = useMouse;
		}
		GameObject gameObject = this.mouseUI;
		if (gameObject == null)
		{
			return;
		}
		gameObject.SetActive(useMouse);
	}

	/// <summary>
	/// Clears the whole row this slot belongs to, not only this slot: the primary flag stored by
	/// Set picks row 0 or row 1. Does nothing when no ToolbarUI is above the slot.
	/// </summary>
	public void OnPressClearButton()
	{
		ToolbarUI toolbarUI = base.GetComponentInParent<ToolbarUI>();
		if (toolbarUI == null)
		{
			return;
		}
		if (this.primaryToolbar)
		{
			toolbarUI.OnClearButtonPrimary();
			return;
		}
		toolbarUI.OnClearButtonSecondary();
	}

	public ResourceInfo setResource
	{
		get
		{
			return this._setResource;
		}
	}

	/// <summary>
	/// Selected look: the selection frame and clear button appear, the index number follows
	/// hideIndex, and the icon group shows only when a resource is set. The arrow is only ever
	/// turned on here; Unhighlight(false) hides it.
	/// </summary>
	public void Highlight(bool showArrow = false)
	{
		if (this.selectedCanvasGroup)
		{
			this.selectedCanvasGroup.gameObject.SetActive(true);
		}
		if (this.indexCanvasGroup)
		{
			this.indexCanvasGroup.alpha = this.hideIndex ? 0f : 1f;
		}
		if (showArrow && this.arrowCanvasGroup)
		{
			this.arrowCanvasGroup.gameObject.SetActive(true);
		}
		
		float iconAlpha = 0f;
		if (this._setResource)
		{
			iconAlpha = 1f;
		}
		if (this.iconCanvasGroup)
		{
			this.iconCanvasGroup.alpha = iconAlpha;
		}
		if (this.clearShortcutButton)
		{
			this.clearShortcutButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Unselected look. The arrow is hidden only when showArrow is false, so passing true leaves an
	/// arrow that is already shown. Unlike Highlight, the icon group is made fully visible whether
	/// or not the slot holds a resource.
	/// </summary>
	public void Unhighlight(bool showArrow = false)
	{
		if (this.selectedCanvasGroup)
		{
			this.selectedCanvasGroup.gameObject.SetActive(false);
		}
		if (!this.hideIndex && this.indexCanvasGroup)
		{
			this.indexCanvasGroup.alpha = 1f;
		}
		else if (this.hideIndex && this.indexCanvasGroup)
		{
			this.indexCanvasGroup.alpha = 0f;
		}
		if (!showArrow && this.arrowCanvasGroup)
		{
			this.arrowCanvasGroup.gameObject.SetActive(false);
		}
		if (this.iconCanvasGroup)
		{
			this.iconCanvasGroup.alpha = 1f;
		}
		if (this.clearShortcutButton)
		{
			this.clearShortcutButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// toolbarNum 0 hands the click to the primary row's index control; any other number, or a
	/// missing primary control, goes to the secondary one.
	/// </summary>
	public void OnClickSlot(int toolbarNum)
	{
		ToolbarUI toolbarUI = base.GetComponentInParent<ToolbarUI>();
		if (toolbarUI == null)
		{
			return;
		}
		if (toolbarNum == 0 && toolbarUI.primaryToolbarIndexUI)
		{
			toolbarUI.primaryToolbarIndexUI.OnClickIndex();
			return;
		}
		if (toolbarUI.secondaryToolbarIndexUI)
		{
			toolbarUI.secondaryToolbarIndexUI.OnClickIndex();
		}
	}

	/// <summary>
	/// Fills the slot and redraws it. variationIndex -1 means the resource's own sprite, and the
	/// count shadow is shown only for an empty slot. The slot ends in the unselected look, so
	/// callers that care about selection must apply it again afterwards, as ToolbarUI.Set does.
	/// </summary>
	public void Set(ResourceInfo resourceInfo, int index, bool primary = true, int variationIndex = -1)
	{
		base.gameObject.SetActive(true);
		this.primaryToolbar = primary;
		this.slotIndex = index;
		this._setResource = resourceInfo;
		this._setVariationIndex = variationIndex;
		GameObject gameObject = this.countShadow;
		if (gameObject != null)
		{
			gameObject.SetActive(this._setResource == null);
		}
		this.Refresh();
	}

	public void Refresh()
	{
		float imageAlpha = 1f;
		float iconAlpha = 0f;
		float indexAlpha = this.hideIndex ? 0f : 1f;
		if (this._setResource)
		{
			Sprite sprite;
			// A variation is used only when the index is non-negative and the resource lists
			// products. For example, variation 2 shows produces[2].sprite and -1 falls back to the
			// resource sprite. The index must be below produces.Length.
			if (this._setVariationIndex >= 0 && this._setResource.produces.Length != 0)
			{
				sprite = this._setResource.produces[this._setVariationIndex].sprite;
			}
			else
			{
				sprite = this._setResource.sprite;
			}
			this.resourceImage.sprite = sprite;
			// The grayscale copies get the same sprite with the grayscale material; for an empty
			// slot both are cleared.
			foreach (Image image in this.toGrayscaleImages)
			{
				image.sprite = sprite;
				image.material = this.grayscaleMat;
			}
			iconAlpha = 1f;
			if (this.quantityGroup)
			{
				this.quantityGroup.alpha = this.primaryToolbar ? 1f : 0f;
			}
			// Only primary-row slots show a count, read live from the player's inventory; for
			// example, 12 held gives "x12".
			if (this.primaryToolbar)
			{
				this.resourceQuantity.text = "x" + Player.instance.inventory.GetResourceCount(this._setResource).ToString();
			}
		}
		else
		{
			this.resourceImage.sprite = null;
			foreach (Image image2 in this.toGrayscaleImages)
			{
				image2.sprite = null;
				image2.material = null;
			}
			imageAlpha = 0f;
			if (this.quantityGroup)
			{
				this.quantityGroup.alpha = 0f;
			}
		}
		// Alpha 0 hides an empty slot's image without disabling the Image.
		this.resourceImage.color = new Color(1f, 1f, 1f, imageAlpha);
		this.iconCanvasGroup.alpha = iconAlpha;
		this.indexCanvasGroup.alpha = indexAlpha;
		// The label is one-based: slotIndex 0 displays "1".
		this.toolbarIndex.text = (this.slotIndex + 1).ToString();
		this.selectedCanvasGroup.gameObject.SetActive(false);
		this.arrowCanvasGroup.gameObject.SetActive(false);
		// Leaves the slot unselected; the selected slot is highlighted again by
		// ToolbarUI.UpdateSelection or Select.
		this.Unhighlight(false);
	}

	public void Set(bool selected)
	{
		if (selected)
		{
			this.Highlight(false);
			return;
		}
		this.Unhighlight(false);
	}

	/// <summary>
	/// A non-null resource first replaces the shown one, and because Refresh unhighlights,
	/// Highlight has to come after it. With null, the current contents stay and only the highlight
	/// and arrow are applied.
	/// </summary>
	public void Select(ResourceInfo resourceInfo)
	{
		if (resourceInfo != null)
		{
			this._setResource = resourceInfo;
			this.Refresh();
		}
		this.Highlight(true);
	}

	public ResourceInfo _setResource;
	public int _setVariationIndex;
	[SerializeField]
	public Image resourceImage;
	[SerializeField]
	public Image[] toGrayscaleImages;
	[SerializeField]
	public Material grayscaleMat;
	[SerializeField]
	public CanvasGroup quantityGroup;
	[SerializeField]
	public TextMeshProUGUI resourceQuantity;
	[SerializeField]
	public CanvasGroup selectedCanvasGroup;
	[SerializeField]
	public CanvasGroup iconCanvasGroup;
	[SerializeField]
	public CanvasGroup indexCanvasGroup;
	[SerializeField]
	public TextMeshProUGUI toolbarIndex;
	[SerializeField]
	public CanvasGroup arrowCanvasGroup;
	[SerializeField]
	public GameObject countShadow;
	/// <summary>
	/// When true, the index number stays hidden in both the selected and unselected looks.
	/// </summary>
	[Space(10f)]
	[SerializeField]
	public bool hideIndex;
	[Header("Mouse and Keyboard")]
	[SerializeField]
	public GameObject mouseUI;
	[SerializeField]
	public Button clearShortcutButton;
	/// <summary>
	/// Written by every Set call; it routes clear presses to the right row and decides whether a
	/// quantity is shown.
	/// </summary>
	public bool primaryToolbar;
	public int slotIndex;
}

public class ToolbarUI : MonoBehaviour
{
	public bool toolbarHover
	{
		get
		{
			return this._toolbarHover;
		}
	}

	/// <summary>
	/// Flat selection index across both rows, with the secondary row offset by toolbarCapacity. For
	/// example, capacity 10 and hotbar index 3 give 3 on the primary row and 13 on the secondary.
	/// -1 means nothing is selected.
	/// </summary>
	public int selectedIndex
	{
		get
		{
			if (WorldInteractionController.hotbarIndex < 0)
			{
				return -1;
			}
			if (!WorldInteractionController.primaryHotbarActive)
			{
				return Player.instance.toolbar.toolbarCapacity + WorldInteractionController.hotbarIndex;
			}
			return WorldInteractionController.hotbarIndex;
		}
	}

	public int selectedToolbar
	{
		get
		{
			return WorldInteractionController.primaryHotbarActive ? 0 : 1;
		}
	}

	public bool primarySelected
	{
		get
		{
			return WorldInteractionController.primaryHotbarActive;
		}
	}

	public CanvasGroup unhideSuggestionMask
	{
		get
		{
			return this.buildbarMask;
		}
	}

	/// <summary>
	/// Must run after the slot lists and UI references are assigned. Only slot 0 of each row is
	/// reset here, and the full rows are filled by Refresh. The event handlers capture this
	/// instance and redraw or reselect on buffer swaps and equipment changes.
	/// </summary>
	public void Init()
	{
		ToolbarUI tempRef = this;
		this.ToggleVisible(true);
		this.Set(true, 0, null, -1);
		this.Set(false, 0, null, -1);
		this.primaryToolbarIndexUI.selected = false;
		this.secondaryToolbarIndexUI.selected = false;
		this.primaryLockUI.Refresh();
		this.secondaryLockUI.Refresh();
		this.toolbarHoverIndication.gameObject.SetActive(false);
		this.UpdateSelection(false);
		EventInfo.onBufferSwapped += delegate (bool swapped) { tempRef.Refresh(); };
		WorldInteractionController.OnEquipmentChange += delegate { tempRef.UpdateSelection(false); };
		if (Player.instance != null && Player.instance.data.autoHideStatus) {
			this.mainCG.ToggleCanvasGroup(false);
		}
		this.ToggleHotbarEditMode(KeybindingManager.instance.keyboardModeActive);
	}

	/// <summary>
	/// Visible means alpha exactly 1. The group is toggled only when that differs from the request,
	/// so repeated calls change nothing.
	/// </summary>
	public void ToggleVisible(bool isVisible)
	{
		if (isVisible != (this.mainCG.alpha == 1f)) {
			this.mainCG.ToggleCanvasGroup(isVisible);
		}
	}

	public void OnEnable()
	{
		this.UpdateSelection(false);
	}

	/// <summary>
	/// On each frame the edit-mode mask follows whether keyboard menus are active. Hover is
	/// recomputed only when no resource veins surround the player; otherwise _toolbarHover keeps
	/// its last value.
	/// </summary>
	public void Update()
	{
		ToolbarUI tempRef = this;
		tempRef.ToggleHotbarEditMode(KeybindingManager.instance.keyboardMenusActive);
		ResourceExtraction[] array;
		MiningController.GetResourceVeinsSurrounding(Player.instance.transform.position, out array);
		if (array.Length == 0)
		{
			tempRef._toolbarHover = (tempRef.primaryContainerXFM.RectTransformContainsScreenPoint(Input.mousePosition, null) || tempRef.secondaryContainerXFM.RectTransformContainsScreenPoint(Input.mousePosition, null));
			if (tempRef._toolbarHover)
			{
				// While hovering, the indication is shown only for controller use outside menus
				// and without keyboard menus; in other hover cases it keeps its current state.
				if (!KeybindingManager.instance.keyboardMenusActive && InControlManager.instance.usingController && !UIMenuManager.isInMenu)
				{
					tempRef.toolbarHoverIndication.gameObject.SetActive(true);
					return;
				}
			}
			else
			{
				tempRef.toolbarHoverIndication.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Highlights the slot matching the current selection in the active row and unhighlights the
	/// rest of that row; the other row is left as it is. It also counts navigations: a row change
	/// adds one vertical step, and a column change within the same row adds one horizontal step.
	/// For example, moving from primary 2 to secondary 2 counts as vertical only.
	/// </summary>
	public void UpdateSelection(bool showArrow = false)
	{
		int selectedIndex = this.selectedIndex;
		if (selectedIndex >= 0)
		{
			if (this.selectedToolbar != this.lastSelectedToolbar)
			{
				this.totalNavigationsVertical++;
			}
			else if (selectedIndex != this.lastSelectedIndex)
			{
				this.totalNavigationsHorizontal++;
			}
			this.lastSelectedToolbar = this.selectedToolbar;
			this.lastSelectedIndex = selectedIndex;
			if (this.selectedToolbar == 0)
			{
				foreach (ToolbarSlotUI toolbarSlotUI in this.toolbarSlots)
				{
					if (toolbarSlotUI.slotIndex == selectedIndex)
					{
						toolbarSlotUI.Highlight(showArrow);
						this.totalSelectedInfo = toolbarSlotUI.setResource;
					}
					else
					{
						toolbarSlotUI.Unhighlight(showArrow);
					}
				}
				return;
			}
			foreach (ToolbarSlotUI toolbarSlotUI2 in this.secondarySlots)
			{
				// Secondary slots store their column as slotIndex, so they are matched against the
				// raw hotbar index rather than the offset selectedIndex.
				if (toolbarSlotUI2.slotIndex == WorldInteractionController.hotbarIndex)
				{
					toolbarSlotUI2.Highlight(showArrow);
					this.totalSelectedInfo = toolbarSlotUI2.setResource;
				}
				else
				{
					toolbarSlotUI2.Unhighlight(showArrow);
				}
			}
			return;
		}
		// Nothing is selected, so both rows are unselected; a row list that is null is skipped
		// here.
		List<ToolbarSlotUI> list = this.secondarySlots;
		if (list != null)
		{
			foreach (ToolbarSlotUI toolbarSlotUI3 in list)
			{
				toolbarSlotUI3.Unhighlight(showArrow);
			}
		}
		list = this.toolbarSlots;
		if (list != null)
		{
			foreach (ToolbarSlotUI toolbarSlotUI4 in list)
			{
				toolbarSlotUI4.Unhighlight(showArrow);
			}
		}
	}

	/// <summary>
	/// index must be within the chosen row's list. Running the selection again afterwards restores
	/// the highlight that the slot's own Set cleared.
	/// </summary>
	public void Set(bool isPrimary, int index, ResourceInfo info, int variationIndex)
	{
		if (isPrimary)
		{
			this.toolbarSlots[index].Set(info, index, true, variationIndex);
		}
		else
		{
			this.secondarySlots[index].Set(info, index, false, variationIndex);
		}
		this.UpdateSelection(false);
	}

	/// <summary>
	/// Pushes one list of resources into a row, position by position. Null entries are skipped, so
	/// those slots keep what they showed, and infoList and infoVariations must be at least as long
	/// as the row. A negative num means the active row number. When num is 0, a variation on a
	/// resource without products is reset to -1 in the caller's list, so ToolbarSlotUI.Refresh
	/// never indexes an empty produces array.
	/// </summary>
	public void SetBar(List<ResourceInfo> infoList, List<int> infoVariations, int num, bool primary = true)
	{
		if (num < 0)
		{
			num = this.selectedToolbar;
		}
		if (primary)
		{
			for (int i = 0; i < this.toolbarSlots.Count; i++)
			{
				if (!(infoList[i] == null))
				{
					if (num == 0 && infoVariations[i] != -1 && infoList[i].produces.Length < 1)
					{
						infoVariations[i] = -1;
					}
					ResourceInfo resourceInfo = infoList[i];
					int num2 = infoVariations[i];
					this.Set(true, i, resourceInfo, num2);
				}
			}
			return;
		}
		for (int j = 0; j < this.secondarySlots.Count; j++)
		{
			if (!(infoList[j] == null))
			{
				if (num == 0 && infoVariations[j] != -1 && infoList[j].produces.Length < 1)
				{
					infoVariations[j] = -1;
				}
				ResourceInfo resourceInfo2 = infoList[j];
				int num3 = infoVariations[j];
				this.Set(false, j, resourceInfo2, num3);
			}
		}
	}

	/// <summary>
	/// Both rows read the same lists for the player's selected toolbar. The secondary pass runs
	/// first with num set to toolbarCapacity, so it never resets variations; the primary pass uses
	/// 0 and does.
	/// </summary>
	public void Refresh()
	{
		List<ResourceInfo> setResources = Player.instance.toolbar.currentEquippedInfos(Player.instance.toolbar.selectedToolbar);
		List<int> setVariations = Player.instance.toolbar.CurrentEquippedInfoVariations(Player.instance.toolbar.selectedToolbar);
		this.SetBar(setResources, setVariations, Player.instance.toolbar.toolbarCapacity, false);
		this.SetBar(setResources, setVariations, 0, true);
		this.UpdateSelection(false);
	}

	/// <summary>
	/// Only the edit-mode mask depends on the flag; the build-bar mask and all five prompts are
	/// always hidden.
	/// </summary>
	public void ToggleHotbarEditMode(bool on)
	{
		this.hotbarEditModeMask.alpha = (on ? 1f : 0f);
		this.buildbarMask.alpha = 0f;
		this.unhidePrompt.gameObject.SetActive(false);
		this.clearRowPrompt.gameObject.SetActive(false);
		this.clearShortcutPrompt.gameObject.SetActive(false);
		this.swapWithBufferPrompt.gameObject.SetActive(false);
		this.lockUnlockPrompt.gameObject.SetActive(false);
	}

	/// <summary>
	/// 0 and 1 are the primary and secondary row numbers, matching selectedToolbar.
	/// </summary>
	public void OnClearButtonPrimary()
	{
		WorldInteractionController.localController.TryClearHotbar(0);
	}

	public void OnClearButtonSecondary()
	{
		WorldInteractionController.localController.TryClearHotbar(1);
	}

	/// <summary>The HUD toolbar's view that the game scene held: a place for each of the player's toolbar slots (the shortcut menu links its slots in), its masks, prompts, containers and hover indication.</summary>
	public static ToolbarUI CreateView(Transform parent)
	{
		var toolbar = UIMenu.CreatePart<ToolbarUI>("ToolbarUI", parent);
		// Starts as MAX_CAPACITY null entries so that slots can be assigned by index;
		// secondarySlots stays null.
		toolbar.toolbarSlots = new List<ToolbarSlotUI>(new ToolbarSlotUI[SaveState.ToolbarSettingsData.MAX_CAPACITY]);
		// One CanvasGroup serves as both masks, one prompt as all five prompts and one
		// RectTransform as both containers, so writes through any of these fields act on the same
		// object.
		toolbar.hotbarEditModeMask = toolbar.buildbarMask = toolbar.gameObject.AddComponent<CanvasGroup>();
		toolbar.unhidePrompt = toolbar.clearRowPrompt = toolbar.clearShortcutPrompt = toolbar.swapWithBufferPrompt = toolbar.lockUnlockPrompt = UIMenu.CreatePart<ButtonPromptUI>("Prompt", toolbar.transform);
		toolbar.primaryContainerXFM = toolbar.secondaryContainerXFM = toolbar.gameObject.AddComponent<RectTransform>();
		toolbar.toolbarHoverIndication = UIMenu.CreatePart<MouseInteraction>("HoverIndication", toolbar.transform);
		return toolbar;
	}

	public bool _toolbarHover;
	[SerializeField]
	public CanvasGroup mainCG;
	[SerializeField]
	public ToolbarSlotUI toolbarSlotPrefab;
	[Space(10f)]
	[SerializeField]
	public MouseInteraction toolbarHoverIndication;
	[Header("Primary Toolbar")]
	[SerializeField]
	public Transform primaryContainerXFM;
	[SerializeField]
	public ToolbarIndexUI primaryToolbarIndexUI;
	[SerializeField]
	public ToolbarLockUI primaryLockUI;
	[Space(10f)]
	[SerializeField]
	public Button primaryClearRowButton;
	public List<ToolbarSlotUI> toolbarSlots;
	[Header("Secondary Toolbar")]
	[SerializeField]
	public Transform secondaryContainerXFM;
	[SerializeField]
	public ToolbarIndexUI secondaryToolbarIndexUI;
	[SerializeField]
	public ToolbarLockUI secondaryLockUI;
	[Space(10f)]
	[SerializeField]
	public Button secondaryClearRowButton;
	public List<ToolbarSlotUI> secondarySlots;
	[Space(10f)]
	[SerializeField]
	public CanvasGroup buildbarMask;
	[Space(10f)]
	[SerializeField]
	public ButtonPromptUI unhidePrompt;
	[Space(10f)]
	[SerializeField]
	public CanvasGroup hotbarEditModeMask;
	[SerializeField]
	public ButtonPromptUI clearRowPrompt;
	[SerializeField]
	public ButtonPromptUI clearShortcutPrompt;
	[SerializeField]
	public ButtonPromptUI swapWithBufferPrompt;
	[SerializeField]
	public ButtonPromptUI lockUnlockPrompt;

	/// <summary>
	/// Primary slots are checked first, so the primary row wins when slots in both rows report the
	/// mouse; the result is null when no slot does.
	/// </summary>
	public ToolbarSlotUI hovered
	{
		get
		{
			foreach (ToolbarSlotUI toolbarSlotUI in this.toolbarSlots)
			{
				if (toolbarSlotUI._isMouseOver)
				{
					return toolbarSlotUI;
				}
			}
			foreach (ToolbarSlotUI toolbarSlotUI2 in this.secondarySlots)
			{
				if (toolbarSlotUI2._isMouseOver)
				{
					return toolbarSlotUI2;
				}
			}
			return null;
		}
	}

	public HashSet<int> blacklistedInfos = new HashSet<int>();

	/// <summary>
	/// Counters and the resource of the last highlighted slot, all updated by UpdateSelection.
	/// </summary>
	public int totalNavigationsVertical;
	public int totalNavigationsHorizontal;
	public ResourceInfo totalSelectedInfo;
	public int lastSelectedToolbar;
	/// <summary>
	/// Starts at -1, so the first primary-row selection counts as a horizontal move.
	/// </summary>
	public int lastSelectedIndex = -1;
}
