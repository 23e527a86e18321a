/*
 * Drives the recipe page: it builds a sorted, filtered list of craftable outputs, shows them in
 * pooled slots, tracks the current and hovered recipe, and sends craft requests to the server.
 * FilterSelected only sets a rebuild flag, which the next SoftRefresh acts on; Refresh sets the
 * flag and refreshes at once. After a rebuild, RebuildList may choose the first slot as the
 * current recipe, and SetCurrentRecipe then calls SoftRefresh again without rebuilding because the
 * flag was already cleared. A hovered resource overrides the selected slot in selectedInfo until
 * ResetBoth clears it.
 */
using System;
using System.Collections.Generic;
using Rewired;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public partial class RecipePageUI : MonoBehaviour
{
	public partial class DisplayResourceSorter : IComparer<ResourceInfo>
	{
		/// <summary>
		/// Orders by headerPriority, then sortPriority, so entries group under their header; e.g.
		/// header 1 with sort 5 comes before header 2 with sort 0. Pairs equal on both compare as
		/// 0, and List.Sort leaves their order unspecified.
		/// </summary>
		public int Compare(ResourceInfo a, ResourceInfo b)
		{
			int byHeader = a.headerPriority.CompareTo(b.headerPriority);
			if (byHeader != 0)
				return byHeader;

			return a.sortPriority.CompareTo(b.sortPriority);
		}
	}

	public const float GROUP_HEADER_HEIGHT = 28f;

	public const float SLOT_HEIGHT = 86f;

	public const int NUM_COLUMNS = 8;

	[NonSerialized]
	public bool hasFocus;

	public bool isOpen;

	public Vector2Int _selectedCoords;

	[SerializeField]
	public CanvasGroup mainMask;
	[SerializeField]
	public Camera renderCamera;

	[SerializeField]
	public RawImage renderImage;

	[SerializeField]
	public TabFilterUI filterUI;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup highlightCursor;

	[SerializeField]
	public RectTransform highlightCursorXfm;

	[SerializeField]
	public RectTransform emptySlotPrefab;

	[SerializeField]
	public RecipeSlotUI recipeSlotPrefab;

	[SerializeField]
	public RecipeGroupUI recipeGroupPrefab;

	[Space(10f)]
	[SerializeField]
	public RectTransform viewport;

	[SerializeField]
	public RectTransform content;

	[SerializeField]
	public RectTransform backdropsParent;

	[SerializeField]
	public Scrollbar scrollbar;

	[Space(10f)]
	[SerializeField]
	public InventoryAndCraftingUI combinedMenuUI;

	[SerializeField]
	public MouseInteraction inventorySectionMouseover;

	[Header("Button Prompts")]
	[SerializeField]
	public ButtonPromptUI craft1Prompt;

	[SerializeField]
	public ButtonPromptUI craft5Prompt;

	[SerializeField]
	public ButtonPromptUI craftAllPrompt;

	[SerializeField]
	public ButtonPromptUI mkCraft1Prompt;

	[SerializeField]
	public ButtonPromptUI mkCraft5Prompt;

	[SerializeField]
	public ButtonPromptUI mkCraftAllPrompt;

	[SerializeField]
	public ButtonPromptUI mkAssignToPrimarySlotPrompt;

	[SerializeField]
	public ButtonPromptUI mkAssignToSecondarySlotPrompt;

	[SerializeField]
	public ButtonPromptUI clearQueuePrompt;

	[SerializeField]
	public ButtonPromptUI changeTabsPrompt;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup canCraftInMenuGroup;

	[SerializeField]
	public OnlyCraftableInUI onlyCraftableMessage;

	[Space(10f)]
	[Header("Inspector")]
	[SerializeField]
	public CanvasGroup inspectorMask;

	[SerializeField]
	public CanvasGroup inspectorContentMask;

	[SerializeField]
	public CanvasGroup inspectorNoRecipeMask;

	[SerializeField]
	public CanvasGroup inspectorRawMaterialsMask;

	[SerializeField]
	public CanvasGroup inspectorThreshableDisplayMask;

	[SerializeField]
	public CanvasGroup inspectorIngredientsHeaderMask;

	[SerializeField]
	public CanvasGroup cancelCraftingButton;

	[SerializeField]
	public TextMeshProUGUI resourceName;

	[SerializeField]
	public TextMeshProUGUI resourceDescription;

	[SerializeField]
	public TextMeshProUGUI canCraftQuantity;

	[SerializeField]
	public TextMeshProUGUI craftTimeDuration;

	[SerializeField]
	public TextMeshProUGUI rawCraftTimeDuration;

	[SerializeField]
	public Image resourceIcon;

	[SerializeField]
	public List<RecipeListIngredientUI> ingredientListUnits;

	[SerializeField]
	public List<ResourceSlotUI> rawIngredientListUnits;

	[Header("Queue Clearing")]
	[SerializeField]
	public CanvasGroup clearQueueConfirm;

	[Header("Power Info")]
	[SerializeField]
	public CanvasGroup poweredCG;

	[SerializeField]
	public TextMeshProUGUI powerInfoTitle;

	[SerializeField]
	public TextMeshProUGUI powerInfoText;

	[SerializeField]
	public Color producesPowerColor;

	[SerializeField]
	public Color takesPowerColor;

	public bool hasMouseOver;

	public bool _confirmClearOpen;

	public bool _wasConfirmClearOpen;

	public float leftJoystickStartTime;

	public float rightJoystickStartTime;

	public bool leftJoystickUseShortWait;

	public Direction_4Way lastLeftStickDirection;

	public Direction_4Way lastRightStickDirection;

	public float joystickLongWait;

	public float joystickShortWait;

	public float joystickThreshold;

	public int selectedFilterIndex;

	/// <summary>
	/// Set by FilterSelected and Refresh, and cleared at the start of RebuildList.
	/// </summary>
	public bool _needRebuildList;

	public DisplayResourceSorter _resInfoSorter;

	public List<ResourceInfo> _curResInfoList;

	public readonly List<ResourceInfo> _resListForCurRecipe;

	public List<int> _slotsIndices;

	/// <summary>
	/// Grows only when the list needs more slots and is never shrunk; slot i shows
	/// _curResInfoList[i], and surplus slots are hidden.
	/// </summary>
	public List<RecipeSlotUI> _slotsPool;

	public List<RectTransform> _emptyBackdropsPool;

	public List<RecipeGroupUI> _headerRowsPool;

	public int _numSlotRows;

	public float _curHeight;

	public int _curPlacementIndex;

	public int _numSlotsUsed;

	public int _numHeaderRowsUsed;

	public int _numEmptyBackdropsUsed;

	public float _targetScroll;

	public RecipeSlotUI _selectedRecipeUI;

	public ExtraInfoUI _extraInfo;

	[NonSerialized]
	public SchematicsRecipeData currentRecipeSO;

	/// <summary>
	/// Set by SetHoveredRecipe and cleared by ResetBoth.
	/// </summary>
	[NonSerialized]
	public ResourceInfo _hoveredInfo;

	/// <summary>
	/// Falls back to the selected slot's resource when nothing is hovered, which requires
	/// _selectedRecipeUI to be set.
	/// </summary>
	public ResourceInfo selectedInfo => _hoveredInfo != null ? _hoveredInfo : _selectedRecipeUI._resourceType;

	public void SetHoveredRecipe(ResourceInfo info)
	{
		_hoveredInfo = info;
	}

	public void SetCurrentRecipe(SchematicsRecipeData recipe)
	{
		currentRecipeSO = recipe;
		// Requires a non-null recipe with at least one output type; the name shown is that of the
		// first output.
		resourceName.text = recipe.outputTypes[0].displayName;
		// When no pooled slot holds this recipe, for instance because the filter hides it, the
		// previous _selectedRecipeUI is kept.
		RecipeSlotUI slot = _slotsPool.Find(s => s.recipeData == recipe);
		if (slot != null)
			_selectedRecipeUI = slot;
		SoftRefresh();
	}

	public bool SelectedRecipeUses(ResourceInfo info)
	{
		// Array.IndexOf compares with Equals; the result is false whenever no recipe is current.
		return currentRecipeSO != null && Array.IndexOf(currentRecipeSO.ingTypes, info) >= 0;
	}

	public void ResetBoth()
	{
		_hoveredInfo = null;
		// Hides the cursor through alpha alone, leaving its position unchanged.
		highlightCursor.alpha = 0;
	}

	public void SoftRefresh()
	{
		if (_needRebuildList)
			RebuildList();
		foreach (RecipeSlotUI slot in _slotsPool)
			slot.SetSelected(currentRecipeSO != null && slot.recipeData == currentRecipeSO);
	}

	public void Refresh()
	{
		_needRebuildList = true;
		SoftRefresh();
	}

	public void RebuildList()
	{
		// Cleared first so that the SetCurrentRecipe call at the end, which runs SoftRefresh, does
		// not start a second rebuild.
		_needRebuildList = false;
		_curResInfoList.Clear();
		foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries)
		{
			// A recipe is kept only if it is available, is the recipe its first output points back
			// to (so each output appears at most once), and matches the selected tab's header
			// filter type when a filter is set; a null filterUI counts as no filter.
			if (recipe.IsAvailable() && recipe.outputTypes[0].recipe == recipe && (filterUI?.hasFilterSet != true || recipe.outputTypes[0].headerFilterType == filterUI.filterUnits[selectedFilterIndex].filterType))
				_curResInfoList.Add(recipe.outputTypes[0]);
		}
		_curResInfoList.Sort(_resInfoSorter);
		// E.g. with 10 pooled slots and 14 entries, 4 slots are created under content and their
		// callbacks are wired to this page.
		for (int i = _slotsPool.Count; i < _curResInfoList.Count; i++)
		{
			RecipeSlotUI slot = Instantiate(recipeSlotPrefab, content);
			slot.MakeCallbacks(this);
			_slotsPool.Add(slot);
		}
		_numSlotsUsed = _curResInfoList.Count;
		// Slots beyond _numSlotsUsed are deactivated and cleared; each shown slot gets its recipe,
		// resource and first output quantity.
		for (int i = 0; i < _slotsPool.Count; i++)
		{
			_slotsPool[i].gameObject.SetActive(i < _numSlotsUsed);
			if (i < _numSlotsUsed)
				_slotsPool[i].Set(_curResInfoList[i].recipe, _curResInfoList[i], _curResInfoList[i].recipe.outputQuantities[0]);
			else
				_slotsPool[i].Clear();
		}
		Debug.Log("[RecipePageUI] " + string.Join(", ", _curResInfoList.ConvertAll(info => info.displayName)));
		// Picks the first sorted entry when there is no current recipe or it is no longer
		// available; a current recipe that is merely filtered out stays current, and an empty list
		// changes nothing.
		if ((currentRecipeSO == null || !currentRecipeSO.IsAvailable()) && _numSlotsUsed > 0)
			SetCurrentRecipe(_slotsPool[0].recipeData);
	}

	public void ProcessInput()
	{
		if (currentRecipeSO == null)
			return;
		InputHandler input = InputHandler.instance;
		// Craft wins over CraftFive, which wins over CraftAll; CraftAll multiplies the maximum
		// producible count by the first output quantity, e.g. 3 × 2 = 6. With no button pressed
		// the amount is 0 and nothing is sent.
		int amount = input.Craft ? 1 : input.CraftFive ? 5 : input.CraftAll ? Player.instance.crafting.GetMaxNumProducableResources(currentRecipeSO.outputTypes[0]) * currentRecipeSO.outputQuantities[0] : 0;
		if (amount > 0)
			GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = currentRecipeSO.resultingItem, amount = amount });
	}

	public void FilterHighlightOn(TabFilterUI.FilterUnit filterUnit)
	{
		filterUnit.ToggleHighlight(true);
	}

	public void FilterHighlightOff(TabFilterUI.FilterUnit filterUnit)
	{
		filterUnit.ToggleHighlight(false);
	}

	public void FilterSelected(TabFilterUI.FilterUnit filterUnit)
	{
		// Reads the index from filterUI rather than from the unit, and defers the rebuild to the
		// next SoftRefresh.
		selectedFilterIndex = filterUI.selectedIndex;
		_needRebuildList = true;
	}
}
