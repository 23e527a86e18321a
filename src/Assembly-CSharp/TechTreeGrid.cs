/*
 * Builds and drives a side-scrolling tech tree grid: Init picks which category containers are
 * visible, packs them side by side, pads them with inactive prefab copies up to five, and fills
 * the current category and its two neighbours with nodes. The navigation methods share one cursor
 * state: _lastCursor and _lastSelectedTier hold a tier index plus one (0 is the tier header row,
 * -1 is nothing), and _lastSelection holds the sibling index of the chosen node. Joystick and
 * confirm input go through NavigateCursorVertical/Horizontal and SelectNodeInCategoryTier to
 * HandleSelectionChange, which highlights nodes and pushes them to the sidebar. Most lookups find
 * the category's position in _visibleCategories and use that same position in tierUiList, so Init
 * must run before the other calls. Scrolling resets the vertical scrollbar, then eases it to a
 * target in the AutoScrollToTarget coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public partial class TechTreeGrid : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the eased scroll in AutoScrollToTarget; SelectNodeInCategoryTier also
	/// uses it as a multiplier on tierHeight when aiming past the last displayed tier.
	/// </summary>
	public const float AUTO_SCROLL_TIME = 0.35f;
    public TechTreeNode elementPrefab;

    public TechTreeCategoryContainer categoryPrefab;

    public RectTransform scrollXfm;

	[SerializeField]
	public float joyMoveSpeed;

	[Header("Scroll View")]
	[SerializeField]
	public RectTransform viewport;

	[SerializeField]
	public RectTransform scrollContent;

	[SerializeField]
	public UnityEngine.UI.Scrollbar scrollbarVert;

	[Space(10f)]
	[SerializeField]
	public float _tierHeight = 50f;
	[SerializeField]
	public float _tierPadding = 10f;
	[SerializeField]
	public float _categoryWidth = 50f;

	public float tierHeight
	{
		get
		{
			return _tierHeight;
		}
	}

	public float tierPadding
	{
		get
		{
			return _tierPadding;
		}
	}

	public float categoryWidth
	{
		get
		{
			return _categoryWidth;
		}
	}

	[Space(10f)]
	[SerializeField]
	public RectTransform _purchaseButtonXfm;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup _purchaseButtonCG;

	[SerializeField]
	public CanvasGroup _deactivateButtonCG;

	public RectTransform purchaseButtonXfm
	{
		get
		{
			return _purchaseButtonXfm;
		}
	}

	public CanvasGroup purchaseButtonCG
	{
		get
		{
			return _purchaseButtonCG;
		}
	}

	public CanvasGroup deactivateButtonCG
	{
		get
		{
			return _deactivateButtonCG;
		}
	}

	/// <summary>
	/// Indexed by container slot; Init replaces the hidden slots with fresh inactive prefab
	/// instances, so entries may change after Init.
	/// </summary>
	public TechTreeCategoryContainer[] categoryContainers;
	public TechTreeNode[] techTreeNodes;

	public Vector2Int[] tierIndices;

	public float _tierOffsetHeight;
	public float _categorySpacing;

	public float tierOffsetHeight
	{
		get
		{
			return _tierOffsetHeight;
		}
	}

	public float categorySpacing
	{
		get
		{
			return _categorySpacing;
		}
	}

	/// <summary>
	/// Read as a slot-to-category table: Init only tests whether an entry is 0, and RefreshState
	/// looks for the entry equal to the current category.
	/// </summary>
	public List<int> _categoryMapping;
	public List<Unlock> _techUnlocks = new List<Unlock>();
	public List<int> _visibleCategories; // : The Main idea here is to ensure that, when selcting one of the edges, there are less than 4 categories visible to avoid
										 // issues with the Contents clicking being overriden by the external Categories inner contents 

	public TechTreeUI _parentUi;
	/// <summary>
	/// Filled by Init in ascending container order from the active containers, the same order as
	/// _visibleCategories, so index i of both lists refers to the same container.
	/// </summary>
	public List<TechTreeTierUI> tierUiList;

	/// <summary>
	/// True when the cursor sits on the header row, because tier index -1 is stored as 0.
	/// </summary>
	public bool isSelectingTierHeader
	{
		get
		{
			return (this._lastSelectedTier == 0);
		}
	}

	public bool isCursorOverTierHeader
	{
		get
		{
			return (this._lastCursor == 0);
		}
	}

	public int maxDisplayedTier
	{
		get
		{
			return this._maxDisplayedTier;
		}
	}

	/// <summary>
	/// Tier index plus one for the row being navigated; SelectNodeInCategoryTier writes it as tier
	/// + 1, and -1 means no row yet.
	/// </summary>
	public int _lastSelectedTier = -1;
	public int _lastCursor = -1;

	/// <summary>
	/// Set by HandleConfirmSelection when it hands focus to a quick scroll button; while it is set,
	/// horizontal input changes category instead of moving between nodes.
	/// </summary>
	public bool _isNavigatingQuickBar;
	public int _cursorToReturnToFromQuickBar;

	public int _lastSelection = -1;
	public int _maxDisplayedTier;

	public Unlock.TechCategory curCategory
	{
		get
		{
			return this._curCategory;
		}
	}

	public Unlock.TechCategory prevCategory
	{
		get
		{
			return this._prevCategory;
		}
	}

	public Unlock.TechCategory nextCategory
	{
		get
		{
			return this._nextCategory;
		}
	}

	public Unlock.TechCategory _prevCategory;
	public Unlock.TechCategory _nextCategory;

	public Unlock.TechCategory _curCategory;

	/// <summary>
	/// Time of the last accepted stick move; HandleJoystickInput ignores input until 0.5 seconds
	/// have passed since it.
	/// </summary>
	public float _lastJoystickInputTick;

	/// <summary>
	/// Used as the tier count in the scroll math; with 4, a gap of one tier is 1/3 of the scrollbar
	/// range.
	/// </summary>
	public int numTiers = 4;

	/// <summary>
	/// Must run before every other method here, because it builds _visibleCategories and
	/// tierUiList, which all the later lookups index into.
	/// </summary>
	public void Init(TechTreeUI parent, List<TechTreeTierUI> parentTierUiList)
    {
		this._parentUi = parent;
		this.tierUiList = parentTierUiList;

		// Init the category containers, create the elements in all of the tiers and initialize them. They are
		// set up so that they are always initialized, but disabled until they need to be shown depending on the current category.
		// The amount of elements to be created is defined by the latest existing id in Unlock.Unlocks
		// Henceforth instead of storing categories separatelly, uses the starting ordered list of categories to "FORCE" them into a normal distribution
		// Mainly because "Director" is the LAST CATEGORY IN ASCENDING ORDER.
		this._categoryMapping = new List<int>() { 0, 2, 3, 4, 1 }; // Main mapping: 1st step of the equation : pre Core Report tech tree (except core completely) 
													               //                                                                            0 2 3 4 1 

		// Get the UI for the visible TechCategories
		this._visibleCategories = new List<int>();

		for (int containerIt = 0; containerIt < this.categoryContainers.Length; ++containerIt)
		{
			// Only slot 0 (mapping value 0) tests the CoreTech category; every other slot tests
			// the category whose enum value equals its slot index.
			if (HasUnlockedCategory((this._categoryMapping[containerIt] == 0) ? // Core Category has a single Unlock Category 
				                    Unlock.TechCategory.CoreTech : (Unlock.TechCategory)containerIt))
			{
				this.categoryContainers[containerIt].gameObject.SetActive(true);
				this._visibleCategories.Add(containerIt);
			}
			else
				this.categoryContainers[containerIt].gameObject.SetActive(false);
		}

		// The list passed in is discarded and rebuilt from the containers that ended up active.
		this.tierUiList = new List<TechTreeTierUI>();
		for (int containerIt = 0; containerIt < this.categoryContainers.Length; ++containerIt)
		{
			if (this.categoryContainers[containerIt].gameObject.activeInHierarchy)
			{
				this.tierUiList.Add(this.categoryContainers[containerIt].nodesXfm.GetComponent<TechTreeTierUI>());
			}
		}

		// Assign the visible categories  / Only continue if there are unlocked Categories, otherwise theres no need to assign them.
		if (this._visibleCategories.Count > 0)
		{
			this.tierIndices = new Vector2Int[this._visibleCategories.Count];

			// All containers are assumed to share the width of the first one, and that width
			// becomes the horizontal step between them.
			this._categorySpacing = this.categoryContainers[0].GetComponent<RectTransform>().rect.width;
			
			// This approach will render all of the activate Categories in close proximity to one another
			for (int catIt = 0; catIt < this._visibleCategories.Count; ++catIt)
				this.categoryContainers[this._visibleCategories[catIt]].GetComponent<RectTransform>().anchoredPosition = new Vector2(_categorySpacing * catIt, 0.0f); // Place each category in it's X position

            { 
				// Buffer Sizing for Category Containers. Ensures that the Visible Categories do not exceed a total number of 5 to be rendered at once.
				// If the current value is lower than 5, it will add empty Category Container objects (The ones already present, copies)
				int bufferSize = 5 - this._visibleCategories.Count;
				// The hidden slot indices; for example, with slots 0, 2 and 4 visible out of five,
				// this is [1, 3], bufferSize is 2, and new copies go to x = 3 and 4 times the
				// spacing, right after the visible ones.
				List<int> emptySlots = Enumerable.Range(0, this.categoryContainers.Length).Except(this._visibleCategories).ToList();
				for (int bufferIt = 0; bufferIt < bufferSize; ++bufferIt)
				{
					TechTreeCategoryContainer emptyCategory = GameObject.Instantiate<TechTreeCategoryContainer>(this.categoryPrefab, this.scrollContent);
					// The hidden slot's entry now points at the new inactive copy, so later
					// indexing of categoryContainers by that slot reaches the copy.
					this.categoryContainers[emptySlots[bufferIt]] = emptyCategory;

					emptyCategory.GetComponent<RectTransform>().anchoredPosition = new Vector2(_categorySpacing * (this._visibleCategories.Count + bufferIt), 0.0f);

					emptyCategory.gameObject.SetActive(false);
				}
            }
		}

		//Find centermost visible Category and show it
		if (this._visibleCategories.Count >= 3) // This logic assumes that there are at least 3 Visible Categories
		{
			int centeredActiveCategory = -1;
			for (int i = 0; i < _visibleCategories.Count; ++i)
			{
				if (this._visibleCategories[i] == (int)Unlock.TechCategory.Terraforming)
				{
					centeredActiveCategory = i;
					break;
				}
			}

			// Fallback position when Terraforming is not visible: 3 visible gives 1 + 1 = 2, 4
			// gives 2 + 0 = 2, and 5 gives 2 + 1 = 3.
			if (centeredActiveCategory < 0 || centeredActiveCategory >= _visibleCategories.Count)
				centeredActiveCategory = _visibleCategories.Count / 2 + _visibleCategories.Count % 2; // Add one if the amount of Visible categories is even.

			this._curCategory = (Unlock.TechCategory)this._visibleCategories[centeredActiveCategory];
			this.GetNeighboringCategories(this.curCategory, out this._prevCategory, out this._nextCategory);

			// Moving the container to the end of the sibling list draws it above the others and
			// makes it the first to receive clicks.
			this.categoryContainers[this._visibleCategories[centeredActiveCategory]].transform.SetAsLastSibling();

			// Move Content to center the selected Category
			scrollContent.anchoredPosition = new Vector2(-_categorySpacing * centeredActiveCategory, scrollContent.anchoredPosition.y);

			this.InitForCategoryHelper(this.curCategory, isPrimary: true);
			this.InitForCategoryHelper(this.prevCategory, isPrimary: false);
			this.InitForCategoryHelper(this.nextCategory, isPrimary: false);
		}
		else if (this._visibleCategories.Count > 0)
		{
			this._curCategory = (Unlock.TechCategory)this._visibleCategories[0];
			this.GetNeighboringCategories(this.curCategory, out this._prevCategory, out this._nextCategory);
			this.InitForCategoryHelper(this.curCategory, isPrimary: true);
			this.InitForCategoryHelper(this.nextCategory, isPrimary: false);
		}
		else // This logic assumes that there are only up to 2 Visible Categories, which shouldn't happen as there should be 5 Replaced & Active / Visible Categories as soon as the research centers are unlocked, no matter their broken tiers
		{
			Debug.Log("No Category for you! Please un-break your files!\n");
			this._curCategory = Unlock.TechCategory.Terraforming;
			this._prevCategory = Unlock.TechCategory.Construction;
			this._nextCategory = Unlock.TechCategory.Synthesis;
		}
	}

	/// <summary>
	/// Neighbours wrap around the visible list: with visible [0, 1, 3] and category 0, prev is 3
	/// and next is 1. A category that is not visible makes both neighbours Terraforming.
	/// </summary>
	public void GetNeighboringCategories(Unlock.TechCategory category, out Unlock.TechCategory prev, out Unlock.TechCategory next)
	{
		int _curVisibleIndex = this._visibleCategories.FindIndex(x => x == (int)category);
		if (_curVisibleIndex >= 0)
		{
			int _prevVisibleIndex = (_curVisibleIndex - 1 < 0) ? this._visibleCategories.Count - 1 : _curVisibleIndex - 1;
			int _nextVisibleIndex = (_curVisibleIndex == this._visibleCategories.Count - 1) ? 0 : _curVisibleIndex + 1;

			prev = (Unlock.TechCategory)this._visibleCategories[_prevVisibleIndex];
			next = (Unlock.TechCategory)this._visibleCategories[_nextVisibleIndex];
		}
		else // Error state, no Categories visible. Default to these ones. Higher likelyhood of being visible than the others.
		{
			Debug.LogWarning("No Category found, are you sure everything's fine? \n");
			prev  = Unlock.TechCategory.Terraforming; // : Core is guaranteed o be Unlocked, therefore it should be returned as default. 
			next  = Unlock.TechCategory.Terraforming; // : Core is guaranteed o be Unlocked, therefore it should be returned as default. 
		}
	}

	/// <summary>
	/// Linear scan of every defined unlock; true as soon as one unlock in the category has its
	/// required tier reached, false when none has or the list is empty.
	/// </summary>
	public bool HasUnlockedCategory(Unlock.TechCategory category)
    {
		for (int i=0; i<GameDefines.instance.unlocks.Count; i++)
        { 
			Unlock unlock = GameDefines.instance.unlocks[i];
			if (category == unlock.category)
            {
				if (TechTreeState.instance.HasTier(unlock.requiredTier))
					return true;
            }
        }
		return false;
	}

	/// <summary>
	/// Fills the category's tier UI with nodes, then calls Init on its container; the container is
	/// found through the category's position in _visibleCategories.
	/// </summary>
	public void InitForCategoryHelper(Unlock.TechCategory category, bool isPrimary)
    {
		if(category >= 0)
        {
			this.InitForCategory(category);
			this.categoryContainers[this._visibleCategories[_visibleCategories.FindIndex(x => x == (int)category)]].Init(category, this);
		}
    }

	/// <summary>
	/// Creates nodes only for unlocks in this category whose required tier is reached. The Exists
	/// check on unlockId makes repeated calls add only new unlocks, and tiers at or above the tier
	/// UI's numTiers are skipped.
	/// </summary>
	public void InitForCategory(Unlock.TechCategory category)
	{
		Transform tierTransform = this.categoryContainers[ this._visibleCategories[this._visibleCategories.FindIndex(x => x == (int)category)] ].nodesXfm;
		int numTiers = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)category)].numTiers;
		// tiers is indexed directly by tier index, so it relies on the TechTreeTierUI children
		// being found in tier order.
		TechTreeTierUI[] tiers = tierTransform.transform.GetComponentsInChildren<TechTreeTierUI>();
		int numUnlocks = GameDefines.instance.unlocks.Count;
		for (int i = 0; i < numUnlocks; i++)
		{
			Unlock unlock = GameDefines.instance.unlocks[i];
			if (unlock.category == category && TechTreeState.instance.HasTier(unlock.requiredTier))
			{
				int tier = unlock.requiredTier.ToIndex();
				if (tier < numTiers && !tiers[tier].nodes.Exists(node => node.unlockId == unlock.uniqueId))
				{
					tiers[tier].InstantiateElement(this, this.elementPrefab, unlock.uniqueId);
				}
			}
		}
	}

	/// <summary>
	/// Moves the cursor to the given tier of the current category and selects the first or last
	/// node there (isFirst). An empty tier beyond the category's tier count falls back one tier at
	/// a time; tier -1 puts the cursor on the header row.
	/// </summary>
	public void SelectNodeInCategoryTier(int tier, bool isFirst, bool autoScroll)
	{
		GameObject gameObject = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(tier, isFirst);
		// The old selection is cleared while _lastCursor still points at its tier, because
		// HandleSelectionChange finds the old node through _lastCursor.
		this.HandleSelectionChange(-1);
		this._lastSelectedTier = tier + 1;
		this.HandleCursorChange(tier + 1);
		if (gameObject)
		{
			this.HandleSelectionChange(gameObject.transform.GetSiblingIndex());
		}
		else if (tier >= this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numTiers)
		{
			this.SelectNodeInCategoryTier(tier - 1, isFirst, autoScroll);
			return;
		}
		// ResetScrollView sets _maxDisplayedTier back to 0 and the scrollbar to 0 before the
		// target is computed, so the scroll always starts from the top.
		if (autoScroll || this._maxDisplayedTier < tier)
		{
			this._maxDisplayedTier = Mathf.Max(tier, this._maxDisplayedTier);
			this.ResetScrollView();
			if (gameObject)
			{
				this.AutoScrollToPosition(null, gameObject.GetComponent<RectTransform>().position.y);
				return;
			}
			if (this._maxDisplayedTier < this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numTiers)
			{
				// When the tier has no node to scroll to, the target is taken from a node in the
				// next tier, offset by tierHeight and tierPadding.
				GameObject gameObject2 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(this._maxDisplayedTier + 1, false);
				if (gameObject2)
				{
					this.AutoScrollToPosition(null, gameObject2.GetComponent<RectTransform>().position.y + TechTreeGrid.AUTO_SCROLL_TIME * this.tierHeight + this.tierPadding);
				}
			}
		}
	}

	/// <summary>
	/// Consumes a queued unlock: its category becomes current and the queue is reset to -1 so that
	/// it applies only once. The loop then raises the container whose mapping entry equals the
	/// current category.
	/// </summary>
	public void RefreshState(Unlock selectedUnlock = null)
	{
		ResetScrollView();

		this._lastCursor = -1;
		this._lastSelection = -1;
		if (Unlock.QueuedUnlockID != -1)
		{
			this._curCategory = GameDefines.instance.unlocks[Unlock.QueuedUnlockID].category;// : Fixes weird scrolling on re-select
			Unlock.QueuedUnlockID = -1;
		}

		for (int i = 0; i < 5; ++i)
		{ 
			if (this._categoryMapping[i] == (int)_curCategory)
            {
				this.categoryContainers[this._categoryMapping[i]].transform.SetAsLastSibling();
				break;
			}
		}
	}

	/// <summary>
	/// Clears the cursor and selection without touching node highlights; callers clear highlights
	/// first with HandleSelectionChange(-1).
	/// </summary>
	public void DeselectCursor()
	{
		this._maxDisplayedTier = 0;
		this._lastCursor = -1;
		this._lastSelection = -1;
	}

	/// <summary>
	/// Setting the cursor to 0 (the header row) turns on the tier UI's copper button, and any other
	/// value turns it off.
	/// </summary>
	public void HandleCursorChange(int newCursor)
	{
		this._lastCursor = newCursor;
		this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].SetCopperButtonActive(this._lastCursor == 0, false);
	}

	/// <summary>
	/// Unhighlights the previously selected node and highlights the new one at (_lastCursor - 1,
	/// sibling index). Passing -1 only clears the current selection.
	/// </summary>
	public void HandleSelectionChange(int newSelection)
	{
		TechTreeNode techTreeNode = null;
		if (this._lastSelection != -1)
		{
			techTreeNode = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection);
			if (techTreeNode)
			{
				techTreeNode.RemoveAsSidebarSelection();
			}
		}
		this._lastSelection = newSelection;
		if (this._lastSelection != -1)
		{
			techTreeNode = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection);
			if (techTreeNode)
			{
				techTreeNode.ConfirmSelectionForSidebar();
			}
		}
	}

	/// <summary>
	/// The selection is cleared before the category switch because HandleSelectionChange resolves
	/// the node through curCategory; after the switch it would look in the wrong tier UI and leave
	/// the old node highlighted.
	/// </summary>
	public void HandleCategoryChange(bool goRight)
	{
		Unlock.TechCategory newCategory = goRight ? this.nextCategory : this.prevCategory;
		this.HandleSelectionChange(-1);
		this.DeselectCursor();
		this.ResetScrollView();
		this.HandleCategoryChange(newCategory);
		FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Scroll_LeftRight");
		if (this._parentUi)
        {
			this._parentUi.RefreshState();
        }
	}

	public void HandleCategoryChange(Unlock.TechCategory newCategory)
	{
		this._curCategory = newCategory;
		this.GetNeighboringCategories(this.curCategory, out this._prevCategory, out this._nextCategory);
		this.InitForCategoryHelper(this.curCategory, isPrimary: true);
		this.InitForCategoryHelper(this.prevCategory, isPrimary: false);
		this.InitForCategoryHelper(this.nextCategory, isPrimary: false);
		this.categoryContainers[this._visibleCategories[this._visibleCategories.FindIndex(x => x == (int)newCategory)]].transform.SetAsLastSibling();
	}

	/// <summary>
	/// Stamps treeCoord onto each node in the tier whose unlock is the given one; the tier UI is
	/// found through the unlock's own category, not the current one.
	/// </summary>
	public void SetEntry(Unlock unlock, int tier, Vector2Int treeCoord)
	{
		TechTreeTierUI tierUi = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)unlock.category)];
		for (int i = 0; i < tierUi.numElementsInTier(tier); i++)
		{
			TechTreeNode node = tierUi.GetNode(tier, i);
			if (node.myUnlock == unlock)
			{
				node.gridCoordinate = treeCoord;
			}
		}
	}

	/// <summary>
	/// Returns false only when no node is selected. On the header row or the quick bar, the input
	/// switches category instead.
	/// </summary>
	public bool NavigateCursorHorizontal(bool moveRight)
	{
		bool result = true;
		if (this._lastSelectedTier == 0 || this._isNavigatingQuickBar)
		{
			this.HandleCategoryChange(moveRight);
		}
		else if (this._lastSelection == -1)
		{
			result = false;
		}
		else
		{
			int num = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(this._lastSelectedTier - 1);
			if (num > 0)
			{
				// Wraps at both ends: with 4 nodes, moving right from 3 gives 4, which becomes 0,
				// and moving left from 0 gives -1, which becomes 3.
				int num2 = moveRight ? (this._lastSelection + 1) : (this._lastSelection - 1);
				if (num2 == num)
				{
					num2 = 0;
				}
				if (num2 == -1)
				{
					num2 = num - 1;
				}

				// SelectNodeInCategoryTier picks the first or last node, and the next call then
				// narrows the selection to the exact wrapped index.
				this.SelectNodeInCategoryTier(this._lastSelectedTier - 1, num2 == 0, true);
				this.HandleSelectionChange(num2);
				if (this._lastSelection != this._lastCursor)
				{
					FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Scroll1");
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Works out the tier range to land on when the current tier is empty. It returns false when
	/// the neighbouring tier in the direction of travel has no elements and the cursor is on a
	/// tier, and otherwise clamps both bounds to 0..4. For example, moving down from a populated
	/// tier 2 with tier 1 populated gives (2, 3) and true.
	/// </summary>
	public bool TryGetNextTierWithEntries(bool moveUp, out Vector2Int tierBounds)
	{
		int num = this._lastSelectedTier - 1;
		Vector2Int vector2Int = moveUp ? Vector2Int.zero : Vector2Int.one;
		if (this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(num) == 0)
		{
			vector2Int = (this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(moveUp ? Mathf.Clamp(num + vector2Int.x, 0, 4) : Mathf.Clamp(num - 1, 0, 4)) ? Vector2Int.zero : vector2Int);
		}
		tierBounds = new Vector2Int(num, num + vector2Int.x);
		if (!this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(moveUp ? Mathf.Clamp(num + 1, 0, 4) : Mathf.Clamp(num - 1, 0, 4)) && num != -1)
		{
			return false;
		}
		tierBounds.x = Mathf.Clamp(tierBounds.x, 0, 4);
		tierBounds.y = Mathf.Clamp(tierBounds.y, 0, 4);
		return true;
	}

	public bool NavigateCursorVertical(bool moveUp)
	{
		int num = this._lastSelectedTier - 1;
		// Target tier index clamped to 0..3; for example, moving up from tier 3 stays at 3.
		int num2 = moveUp ? Mathf.Clamp(num + 1, 0, 3) : Mathf.Clamp(num - 1, 0, 3);
		bool flag = false;
		Vector2Int vector2Int = default;
		// The checks short-circuit, so TryGetNextTierWithEntries runs only when a tier is selected
		// and the target tier has elements.
		if (num == -1 || !this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(num2) || (flag = this.TryGetNextTierWithEntries(moveUp, out vector2Int)))
		{
			int num3 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(num);
			bool flag2 = !this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(moveUp ? Mathf.Clamp(num + 1, 0, 3) : Mathf.Clamp(num - 1, 0, 3));
			int num4 = -1;
			// When the current tier has nodes and the neighbour is empty, num4 comes from a fixed
			// tier (1 going up, 0 going down) and _maxDisplayedTier is set to match. num4 only
			// decides whether the first node is picked.
			if (num3 > 0 && flag2)
			{
				if (moveUp)
				{
					GameObject gameObjectForSelect = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(1, true);
					_maxDisplayedTier = 1;
					if (gameObjectForSelect)
					{
						num4 = gameObjectForSelect.transform.GetSiblingIndex();
					}
				}
				else
				{
					GameObject gameObjectForSelect2 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(0, true);
					_maxDisplayedTier = 0;
					if (gameObjectForSelect2)
					{
						num4 = gameObjectForSelect2.transform.GetSiblingIndex();
					}
				}
			}
			else
			{
				num4 = (moveUp ? 0 : num3);
			}
			if (moveUp)
			{
				this.SelectNodeInCategoryTier(this._lastSelectedTier, num4 == 0, true);
			}
			else
			{
				// Moving down from tier index 0 passes -1, which sets both cursors to 0, the
				// header row, and turns on the copper button.
				this.SelectNodeInCategoryTier(this._lastSelectedTier - 2, num4 == 0, true);
			}
			if (this._lastSelection != this._lastCursor)
			{
				FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Scroll1");
			}
			// Returns true only when the move has left the cursor on the header row while the
			// quick bar is being navigated.
			return this._lastCursor == 0 && this._isNavigatingQuickBar;
		}
		if (flag)
		{
			FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Scroll1");
			if (vector2Int.y == vector2Int.x)
			{
				int num5 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(vector2Int.x - 1);
				bool flag3 = !this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(vector2Int.x + 1);
				int num6 = -1;
				if (num5 > 0 && flag3)
				{
					GameObject gameObjectForSelect3 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(vector2Int.x, true);
					_maxDisplayedTier = vector2Int.x;
					if (gameObjectForSelect3 != null)
					{
						num6 = gameObjectForSelect3.transform.GetSiblingIndex();
					}
				}
				else
				{
					num6 = 0;
				}
				this.SelectNodeInCategoryTier(vector2Int.x, num6 == 0, true);
			}
			else
			{
				int num5 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(vector2Int.x);
				bool flag3 = !this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(vector2Int.x + 1);
				int num6 = -1;
				if (num5 > 0 && flag3)
				{
					GameObject gameObjectForSelect4 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetGameObjectForSelect(vector2Int.x, true);
					_maxDisplayedTier = vector2Int.x;
					if (gameObjectForSelect4)
					{
						num6 = gameObjectForSelect4.transform.GetSiblingIndex();
					}
				}
				else
				{
					num6 = 0;
				}
				int num7 = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numElementsInTier(vector2Int.x - 1);
				this.SelectNodeInCategoryTier(vector2Int.x - 1, num6 == 0 && num7 != -1, true);
			}
			if (this._lastSelection != this._lastCursor)
			{
				FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Scroll1");
			}
			return this._lastCursor == 0 && this._isNavigatingQuickBar;
		}
		// Reached when a tier is selected, the target tier has elements and
		// TryGetNextTierWithEntries reported false; the selection does not change.
		return true;
	}

	public void HandleJoystickInput()
	{
		// Polls at most once every 0.5 seconds, and only while the parent UI exists and is
		// scrollable and Rewired has finished initialising.
		if (!this._parentUi || !Rewired.ReInput.isReady || !this._parentUi._isScrollable || this._lastJoystickInputTick + 0.50f >= Time.time)
		{
			return;
		}
		int playerId;
		if (!InputHandler.instance)
		{
			playerId = 0;
		}
		else
		{
			playerId = InputHandler.instance.input.id;
		}
		Rewired.Player player = ReInput.players.GetPlayer(playerId);
		if (player == null)
		{
			return;
		}
		Vector2 vector = new Vector2(player.GetAxisRaw(RewiredConsts.Action.UI_Horizontal_Primary), player.GetAxisRaw(RewiredConsts.Action.UI_Vertical_Primary));
		// Dead zone: a squared length of 0.0001 means a stick deflection under 0.01 is ignored.
		if (vector.sqrMagnitude <= 0.0001f)
		{
			return;
		}
		float num = Vector2.Dot(vector.normalized, Vector2.down);
		float num2 = Vector2.Dot(vector.normalized, Vector2.left);
		float num3 = Vector2.Dot(vector.normalized, Vector2.up);
		float num4 = Vector2.Dot(vector.normalized, Vector2.right);
		// Directions are tested in the order down, left, up, right, and the first positive dot
		// product wins. A diagonal such as (0.7, -0.7) gives 0.707 for down and is treated as
		// down, so down beats left and up beats right.
		if (num > 0f)
		{
			this._lastJoystickInputTick = Time.time;
			this.NavigateCursorVertical(false);
			this._parentUi.minimapInsideView?.DecrementSelectedTierAndUpdateView();
			return;
		}
		if (num2 > 0f)
		{
			this._lastJoystickInputTick = Time.time;
			// Pushing left when there is no selection returns true from horizontal navigation and
			// hands focus to the quick scroll bar; pushing right has no such fallback.
			if (this.NavigateCursorHorizontal(false) && !this._isNavigatingQuickBar)
			{
				this._parentUi.SelectQuickScrollBar();
			}
			return;
		}
		if (num3 > 0f)
		{
			this._lastJoystickInputTick = Time.time;
			this.NavigateCursorVertical(true);
			this._parentUi.minimapInsideView?.IncrementSelectedTierAndUpdateView();
			return;
		}
		if (num4 > 0f)
		{
			this._lastJoystickInputTick = Time.time;
			this.NavigateCursorHorizontal(true);
		}
	}

	/// <summary>
	/// Runs the purchase or respec action first, may move focus to a quick scroll button, and then
	/// toggles the hold-to-activate state of the node under the cursor: an activating node is
	/// cancelled, any other node is asked to start.
	/// </summary>
	public void HandleConfirmSelection(bool playSound = false)
	{
		this.HandlePurchaseAction();
		// The two values differ when selection and cursor have drifted apart, for example after a
		// node change that did not move the cursor row.
		if (this._lastSelectedTier != this._lastCursor)
		{
			int num = this._lastSelectedTier - 1;
			if (this.tierUiList[_visibleCategories.FindIndex(x => x == (int)this.curCategory)].HasAnyElements(num))
			{
				// A quick scroll button that is already selected is reselected with scrolling.
				// Otherwise, outside CoreTech, the first cached button that covers Tier1 takes
				// focus, and the cursor is remembered so focus can return to it.
				if (TechTreeQuickScrollButton.selectedButton != null && TechTreeQuickScrollButton.selectedButton.CanSelect())
				{
					TechTreeQuickScrollButton.selectedButton.SelectButton(true);
				}
				else if (this._curCategory != Unlock.TechCategory.CoreTech)
				{
					for (int qbutIt = 0; qbutIt < this._parentUi.cachedQuickScrollButtons.Count; ++qbutIt) // Changed to a more robust check through all Quick Buttons for availability
					{
						TechTreeQuickScrollButton availableCategory = this._parentUi.cachedQuickScrollButtons[qbutIt];

						if (availableCategory.DoesIncludeResearchTier(TechTreeState.ResearchTier.Tier1))
						{
							availableCategory.SelectButton(true);

							this._isNavigatingQuickBar = true;
							this._cursorToReturnToFromQuickBar = this._lastCursor;

							playSound = false;
							break;
						}
					}
				}
			}
		}
		int num2 = this._lastCursor - 1;
		int num3 = this._lastSelection;
		// The sibling index is tested twice; the node lookup needs a real tier index (cursor minus
		// one) inside the category's tier count.
		if (num2 >= 0 && num2 < this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].numTiers && num3 != -1 && this._lastSelection != -1)
		{
			TechTreeNode techTreeNode = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(num2, num3);
			if (techTreeNode)
			{
				if (techTreeNode.activating)
				{
					techTreeNode.CancelActivateDeactivate();
					return;
				}
				techTreeNode.TryStartActivateDeactivate();
			}
		}
	}

	/// <summary>
	/// Activates an inactive node that can be researched, or deactivates an active one, through the
	/// parent UI; both need Normal tech status. An unlock with schematic recipes also needs its
	/// first recipe to be known. When nothing is done to the node, a lit copper button in Normal
	/// status starts a Tier1 respec of the current category.
	/// </summary>
	public void HandlePurchaseAction()
	{
		TechTreeState.Status currentTechStatus = TechTreeState.instance.GetCurrentTechStatus();

		if (this._lastCursor > 0 && this._lastSelection >= 0)
		{
			Unlock node = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection).myUnlock;
			if (node != null)
			{
				bool isDeactivated = !TechTreeState.instance.IsUnlockActive(node.uniqueId);
				List<SchematicsRecipeData> unlockedSchematicUnlocks =
					node.GetUnlockState().unlockedRecipes.Count > 0 ? 
					node.GetUnlockState().unlockedRecipes : 
					null;

				bool flag = currentTechStatus == TechTreeState.Status.Normal && isDeactivated && TechTreeState.instance.CanResearchTech(node) && !TechTreeState.instance.IsUnlockActive(node.uniqueId) &&
					(unlockedSchematicUnlocks == null || this._parentUi.sidebarUI.DoesRecipeExists(unlockedSchematicUnlocks[0]));

				bool flag2 = currentTechStatus == TechTreeState.Status.Normal && !isDeactivated && TechTreeState.instance.IsUnlockActive(node.uniqueId);
				if (currentTechStatus == TechTreeState.Status.Normal && (flag || flag2) && this._parentUi != null)
				{
					this._parentUi.OnUnlockPurchaseAction(node.uniqueId);
					return;
				}
			}
		}
		if (currentTechStatus == TechTreeState.Status.Normal && 
			TechTreeState.instance.CanRespec(this.curCategory, 
			                                                     TechTreeState.ResearchTier.Tier1) && 
			this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].CopperButtonActive())
		{
			TechTreeState.instance.InitiateRespec(this.curCategory, TechTreeState.ResearchTier.Tier1, false);
			TechTreeState.instance.RefreshDataPostTechChange();
			this.RefreshActivateDeactivateButtons();
			FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Node_Force_Restart");
		}
	}

	/// <summary>
	/// Converts a target into a scrollbar value: the scrollbar's own value, mapped through 2 *
	/// numberOfSteps, has the gap to the target divided by numTiers - 1 subtracted from it. With
	/// numberOfSteps 5 and value 0 the base is (0 + 1) / 9, about 0.111.
	/// </summary>
	public void AutoScrollToPosition(ProdTerminalConfig prodTerminalConfig, float scrollTarget)
	{
		float num = this.actualScrollTarget - scrollTarget;
		float num2 = this.scrollbarVert.numberOfSteps * 2f;
		float num3 = (this.scrollbarVert.value * num2 + 1f) / (num2 - 1f);
		float value = 0f;
		if (prodTerminalConfig != null)
		{
			this._tierScrollPositions.TryGetValue((int)prodTerminalConfig.discoveryGrantedTier, out value);
		}
		float num4;
		// With every dictionary value left at its initial 0, this branch is taken for any tier
		// key, present or missing, so num4 equals the current value and the coroutine is asked to
		// centre.
		if (value == 0f)
		{
			num4 = this.scrollbarVert.value;
		}
		else
		{
			// A config with one tier subtracts 2 from numTiers, otherwise 3; with numTiers 4 a
			// single-tier config divides by 2 - 0.001.
			int num5 = prodTerminalConfig.tiers.Count == 1 ? 2 : 3;
			num4 = value / ((float)(this.numTiers - num5) - 0.001f);
		}
		float scrollTarget2 = num3 - num / (float)(this.numTiers - 1);
		base.StartCoroutine(this.AutoScrollToTarget(scrollTarget2, Mathf.Abs(num4 - this.scrollbarVert.value) < 0.01f));
	}

	/// <summary>
	/// newIndex is a slot position in _categoryMapping; an inactive container in that slot leaves
	/// everything except the scroll reset as it was.
	/// </summary>
	public void HandleAutoScroll(int newIndex)
	{
		ResetScrollView();

		if (this.categoryContainers[this._categoryMapping[newIndex]].gameObject.activeInHierarchy)
		{
			this._lastCursor = -1;
			this._lastSelection = -1;
			this._curCategory = this.categoryContainers[this._categoryMapping[newIndex]].myCategory;
			this.InitForCategoryHelper(this.curCategory, isPrimary: true);
			this.GetNeighboringCategories(this.curCategory, out this._prevCategory, out this._nextCategory);
			this.InitForCategoryHelper(this.prevCategory, isPrimary: false);
			this.InitForCategoryHelper(this.nextCategory, isPrimary: false);
			this.RefreshActivateDeactivateButtons();
			this.ResetScrollView();
		}
	}

	/// <summary>
	/// Eases the scrollbar from currentScrollOffset to the target over AUTO_SCROLL_TIME with the
	/// smoothstep curve 3t^2 - 2t^3, one step per end of frame. Centring adds half a tier; with
	/// numTiers 4 that is 0.5 / 3, about 0.167. autoScrolling is true only while the loop runs.
	/// </summary>
	public IEnumerator AutoScrollToTarget(float scrollTarget, bool center)
	{
		this.autoScrolling = true;
		this.scrollStartTime = Time.time;
		float elapsedTime = Time.time - this.scrollStartTime;
		if(center)
        {
			scrollTarget += 0.5f / (this.numTiers - 1); // Center.
		}
		while (elapsedTime < TechTreeGrid.AUTO_SCROLL_TIME)
		{
			elapsedTime = Time.time - this.scrollStartTime;
			float num = Mathf.Clamp01(elapsedTime / TechTreeGrid.AUTO_SCROLL_TIME);
			num = num * num * (3f - 2f * num);
			this.scrollbarVert.value = Mathf.Lerp(this.currentScrollOffset, scrollTarget, num);
			if (elapsedTime >= TechTreeGrid.AUTO_SCROLL_TIME)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		this.autoScrolling = false;
		yield break;
	}

	/// <summary>
	/// Puts _maxDisplayedTier, the scroll target, the scroll offset and the scrollbar back to 0, so
	/// the next AutoScrollToTarget starts its ease from the top.
	/// </summary>
	public void ResetScrollView()
	{
		this._maxDisplayedTier = 0;
		this.actualScrollTarget = 0.0f;
		this.currentScrollOffset = 0.0f;

		this.scrollbarVert.value = this.actualScrollTarget;
	}

	/// <summary>
	/// Fully opaque when the action is possible, dimmed to 0.4 when not; with no node selected both
	/// buttons are dimmed.
	/// </summary>
	public void RefreshActivateDeactivateButtons()
	{
		bool flag = false;
		bool flag2 = false;
		if (this._lastCursor > 0 && this._lastSelection >= 0)
		{
			Unlock node = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection).myUnlock;
			if (node != null)
			{
				if (TechTreeState.instance.CanResearchTech(node))
				{
					flag = true;
				}
				if (TechTreeState.instance.IsUnlockActive(node.uniqueId))
				{
					flag2 = true;
				}
			}
		}
		this.deactivateButtonCG.alpha = (flag2 ? 1f : 0.4f);
        this.purchaseButtonCG.alpha = (flag ? 1f : 0.4f);
	}

	/// <summary>
	/// The parent UI is refreshed only when TechTreeState accepts the research.
	/// </summary>
	public void StartPurchase()
	{
		if (this._lastCursor > 0 && this._lastSelection >= 0)
		{
			Unlock unlock = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection).myUnlock;
			if (unlock != null && TechTreeState.instance.TryResearchTech(unlock))
			{
				this._parentUi.RefreshState();
			}
		}
	}

	public void CancelPurchase()
	{
		if (this._lastCursor > 0 && this._lastSelection >= 0)
		{
			Unlock unlock = this.tierUiList[this._visibleCategories.FindIndex(x => x == (int)this.curCategory)].GetNode(this._lastCursor - 1, this._lastSelection).myUnlock;
			if (unlock != null && TechTreeState.instance.TryDeactivateTech(unlock.uniqueId))
			{
				this._parentUi.RefreshState();
				FMODUnity.RuntimeManager.PlayOneShot("event:/SFX_UI/Tech_Tree/Tech_Node_Cancel");
			}
		}
	}

	/// <summary>
	/// Scroll positions keyed by research tier value, read by AutoScrollToPosition through
	/// TryGetValue; a missing key such as 4 yields 0.
	/// </summary>
	public Dictionary<int, float> _tierScrollPositions = new Dictionary<int, float>
	{
		{
			0,
			0f
		},
		{
			1,
			0f
		},
		{
			2,
			0.0f
		},
		{
			3,
			0.0f
		},
		{
			5,
			0.0f
		}
	};
	/// <summary>
	/// Start point of the eased scroll; ResetScrollView sets it back to 0.
	/// </summary>
	public float currentScrollOffset;
	public bool autoScrolling;
	public float scrollStartTime;
	public float actualScrollTarget;
}
