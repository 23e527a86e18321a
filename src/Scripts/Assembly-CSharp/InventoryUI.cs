/*
 * Shows one inventory (the player's or a machine's) as a list of pooled slot views, read live
 * through the ref-returning `inventory` property. Setup calls (SetAsPlayerInventory, SetInventory,
 * SetAsEmpty, Open, OpenWrapper) record which machine and inventory index to read and size the
 * slot list with EnsureSlots. Refresh or RefreshWithFilter then maps each display position to an
 * inventory slot through indexLookup and GetAdjustedIndex, and writes resource, tint, cross and
 * count text into the slot through SetSlot. Selection, callbacks and tab updates go to
 * gridComponent, using slot indices offset by 100. Filter answers are memoised per resource id
 * until OnOpen clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InventoryUI
{
	/// <summary>
	/// Predicate on a resource id. A false result grays the slot in filtered refreshes and changes
	/// its place when filterInventory sorting runs.
	/// </summary>
	public delegate bool FilterFunction(int resid);

	/// <summary>
	/// Every slot view, in display order. EnsureSlots grows and shrinks this list, and refreshes
	/// write to it by display position.
	/// </summary>
	[SerializeField]
	public List<InventoryResourceSlotUI> slots;

	[NonSerialized]
	public InventoryGridUI gridComponent;

	/// <summary>
	/// Returns the capacity-limited subset when the last refresh filled activeSlots, and all slots
	/// otherwise, so an empty activeSlots means "no limit".
	/// </summary>
	public List<InventoryResourceSlotUI> inventorySlots
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (activeSlots.Count > 0)
			{
				return activeSlots;
			}
			return slots;
		}
	}

	/// <summary>
	/// Cleared at each refresh and refilled only when the machine's inventory is capacity-limited,
	/// so it holds either the first numSlots slots or nothing.
	/// </summary>
	public List<InventoryResourceSlotUI> activeSlots;

	/// <summary>
	/// Set by SetInventory and SetAsEmpty and cleared by Close. While it is false,
	/// RefreshWithFilter on a non-empty inventory logs a warning and returns.
	/// </summary>
	public bool _hasLiveReference;

	/// <summary>
	/// Left at default for the player's inventory. Whether IsValid holds on it decides if
	/// `inventory` returns a machine inventory or the player's.
	/// </summary>
	public GenericMachineInstanceRef _machineRef;

	/// <summary>
	/// Index of the machine inventory to show. The value -1 is resolved lazily on the first read of
	/// `inventory`.
	/// </summary>
	public int invIndex;

	/// <summary>
	/// A zero on either axis makes tableDimensions fall back to the UI page grid and makes
	/// targetSlotCount return 9. Both refresh methods reset this field and then set only x.
	/// </summary>
	public Vector2Int _tableDimensions;

	/// <summary>
	/// Filled by GetCachedFilterResult and cleared only in OnOpen, so answers stay cached even
	/// after _curFilterFunction changes.
	/// </summary>
	public Dictionary<int, bool> _cachedFilterResults = new Dictionary<int, bool>();

	public FilterFunction _curFilterFunction;

	/// <summary>
	/// Holds the MySortFunction delegate once, so repeated sorts reuse it.
	/// </summary>
	public Comparison<int> _mySortFunction;

	/// <summary>
	/// When true, SetSlot tints every slot it writes with the locked color, whatever the per-slot
	/// filter says.
	/// </summary>
	public bool _grayOutAll;

	/// <summary>
	/// Maps display position to inventory slot. RefreshWithFilter rebuilds it as 0..9999 in order,
	/// and SortIndicesWithFilter reorders it.
	/// </summary>
	public List<int> indexLookup;

	/// <summary>
	/// Either this flag or sortInventory sends Refresh down the RefreshWithFilter path.
	/// </summary>
	public bool filterInventory;

	public bool sortInventory;

	/// <summary>
	/// OnOpen installs this as the active filter when it is set.
	/// </summary>
	public FilterFunction customInventoryFilter;

	public InventorySortingPriority sortingPriority;

	/// <summary>
	/// When set, width and height come from this storage instead of tableDimensions.
	/// </summary>
	public StorageUser storage;

	public bool isSelected;

	/// <summary>
	/// Grid coordinate of the selection. selectionIndex converts it to and from a flat index.
	/// </summary>
	public Vector2Int selectedCoords;

	[NonSerialized]
	public UnityEngine.Events.UnityEvent onSelected = new UnityEngine.Events.UnityEvent();

	public bool controllable;

	/// <summary>
	/// Example: in a table 9 wide, coords (2,1) give 2 + 1*9 = 11. Coordinates off the table give
	/// -1.
	/// </summary>
	public int selectionIndex
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return GetIndex(selectedCoords);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			selectedCoords = GetCoordinates(value);
		}
	}

	/// <summary>
	/// Null when the index is out of range, including the -1 that an off-grid selection produces.
	/// </summary>
	public InventoryResourceSlotUI selectedSlot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return selectionIndex >= 0 && selectionIndex < slots.Count ? slots[selectionIndex] : null;
		}
	}

	/// <summary>
	/// Falls back to ResourceStack.EMPTY when no slot is selected.
	/// </summary>
	public ResourceStack selectedStack
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return selectedSlot != null ? selectedSlot.itemStack : ResourceStack.EMPTY;
		}
	}

	public int width
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return storage != null ? storage.width : tableDimensions.x;
		}
	}

	public int height
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return storage != null ? storage.height : tableDimensions.y;
		}
	}

	/// <summary>
	/// Builds a new [x, y] array on each read and fills it row by row, with both axes clamped to at
	/// least 1. Slots beyond w*h are left out. Example: with w = 4, slot 6 lands at [2,1].
	/// </summary>
	public InventoryResourceSlotUI[,] itemSlots
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			int w = Mathf.Max(1, width);
			InventoryResourceSlotUI[,] result = new InventoryResourceSlotUI[w, Mathf.Max(1, height)];
			int count = Mathf.Min(slots.Count, w * result.GetLength(1));
			for (int i = 0; i < count; i++)
			{
				result[i % w, i / w] = slots[i];
			}
			return result;
		}
	}

	public bool grayOutAll
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _grayOutAll;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_grayOutAll = value;
			// Repaints right away with a soft refresh, so the new tint shows without another call.
			Refresh(false);
		}
	}

	/// <summary>
	/// Uses the UI page's column and row counts whenever either stored axis is zero.
	/// </summary>
	public Vector2Int tableDimensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_tableDimensions.x == 0 || _tableDimensions.y == 0)
			{
				Vector2Int result = default(Vector2Int);
				result.x = UIPage.main.inventoryGridColumns;
				result.y = UIPage.main.inventoryGridRows;
				return result;
			}
			return _tableDimensions;
		}
	}

	/// <summary>
	/// Returns a ref, so callers see the live inventory struct rather than a copy. Reading it can
	/// also write invIndex.
	/// </summary>
	public ref Inventory inventory
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_machineRef.IsValid())
			{
				// Resolves -1 only once: to the processor's invNum when the parent is a
				// ResourceProcessor, and to 0 otherwise.
				if (invIndex == -1)
				{
					if ((bool)_machineRef.parent && _machineRef.parent is ResourceProcessor processor)
					{
						invIndex = processor.invNum;
					}
					else
					{
						invIndex = 0;
					}
				}
				return ref _machineRef.GetInventory(invIndex);
			}
			// With no valid machine, this falls through to the player's own inventory.
			return ref Player.instance.inventory.myInv;
		}
	}

	/// <summary>
	/// Example: stored 3x4 gives 12. A zero on either axis gives 9.
	/// </summary>
	public int targetSlotCount
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			Vector2Int dims = _tableDimensions;
			if (dims.x == 0 || dims.y == 0)
			{
				return 9;
			}
			return _tableDimensions.x * _tableDimensions.y;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAsPlayerInventory(bool doRefresh = true)
	{
		_machineRef = default;
		Clear();
		EnsureSlots(UIPage.main.inventoryGridColumns * UIPage.main.inventoryGridRows);
		if (doRefresh)
		{
			Refresh();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init(Player player)
	{
		SetAsPlayerInventory();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetInventory(in Inventory inventory, GenericMachineInstanceRef machineRef, int inventoryIndex, bool doRefresh = true)
	{
		EnsureSlots(inventory.numSlots);
		_hasLiveReference = true;
		_machineRef = machineRef;
		invIndex = inventoryIndex;
		gridComponent.curMachine = machineRef;
		if (doRefresh)
		{
			Refresh();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAsEmpty(GenericMachineInstanceRef machineRef, int inventoryIndex, bool doRefresh = true)
	{
		Inventory.nullInventory = default;
		_hasLiveReference = true;
		_machineRef = machineRef;
		invIndex = inventoryIndex;
		if (doRefresh)
		{
			Refresh();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasInventory()
	{
		return _machineRef.IsValid();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetAdjustedIndex(int i)
	{
		if (_machineRef.inputIndicesLookup.Count == 0)
		{
			return indexLookup[i];
		}
		if (inventory.isInputInventory)
		{
			return _machineRef.inputIndicesLookup[indexLookup[i]];
		}
		return _machineRef.outputIndicesLookup[indexLookup[i]];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public InventoryResourceSlotUI GetSlot(int index)
	{
		if (index >= 0 && index < slots.Count)
		{
			return slots[index];
		}
		Debug.LogError($"No slot for {index}");
		return null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector2Int GetCoordinates(int index)
	{
		if (tableDimensions.x != 0)
		{
			return new Vector2Int(index % tableDimensions.x, index / tableDimensions.x);
		}
		return default(Vector2Int);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetIndex(Vector2Int coords)
	{
		if (coords.x < 0 || coords.y < 0 || coords.x >= tableDimensions.x || coords.y >= tableDimensions.y)
		{
			return -1;
		}
		return coords.x + coords.y * tableDimensions.x;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool NoFilter(int resid)
	{
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void EnsureSlots(int count)
	{
		for (int i = slots.Count; i < count; i++)
		{
			// Example on a 9x4 table with i = 10: posX = 1*52 = 52, rows = 1, posY = 4*0.5 - 1 =
			// 1. The position is then (52 - 110, 52 - 26) = (-58, 26).
			double posX = i % tableDimensions.x * 52;
			Vector2Int dims = tableDimensions;
			int rows = i / dims.x;
			dims = tableDimensions;
			double posY = (float)dims.y * 0.5f - (float)rows;
			Vector3 position = new Vector3((float)(posX - 110.0), (float)(posY * 52.0 - 26.0), 0f);
			slots.Add(RectTransformPool.Get(gridComponent.slotPrefab, (BaseResourceGridUI)gridComponent, autoScale: false, position, false));
		}
		for (int i = slots.Count; i > count; i--)
		{
			InventoryResourceSlotUI invSlot = slots[i - 1];
			slots.Remove(invSlot);
			// invSlot is a per-iteration local, so each delayed return gets its own slot.
			Action actionToDo = delegate
			{
				PoolMonitor.ReturnToPool(invSlot, (BaseResourceGridUI)gridComponent);
			};
			GameManager.instance.ActionAfterDelay(0.1f, actionToDo);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Refresh(bool hardRefresh = false, int machineIndex = -1)
	{
		if (filterInventory || sortInventory)
		{
			RefreshWithFilter(hardRefresh);
			return;
		}
		if (machineIndex == -1)
		{
			machineIndex = invIndex;
		}
		activeSlots.Clear();
		// The ref is taken once, so every read below sees the same struct.
		ref Inventory reference = ref inventory;
		bool limitToCapacity = false;
		_tableDimensions = default(Vector2Int);
		if (_machineRef.IsValid())
		{
			IndustryMachine parent = _machineRef.parent;
			// Sizes the list so the highest mapped slot has a view. Example: numSlots 3 with
			// GetAdjustedIndex(2) = 6 gives 7 slots.
			EnsureSlots(GetAdjustedIndex(reference.numSlots - 1) + 1);
			limitToCapacity = parent is ResourceProcessor;
			_tableDimensions.x = parent ? parent.inventoryTableWidth : 0;
		}
		else
		{
			limitToCapacity = !reference.isEmpty && _machineRef.IsValid();
		}
		// The width is clamped to at least 1. Because y was reset to 0 above, tableDimensions and
		// targetSlotCount use their fallbacks from here on.
		_tableDimensions.x = Mathf.Max(1, _tableDimensions.x);
		// A hard refresh also sizes the list to targetSlotCount, which is 9 here because y is 0.
		if (hardRefresh && !reference.isEmpty)
		{
			EnsureSlots(targetSlotCount);
		}
		if (!reference.isEmpty)
		{
			for (int i = 0; i < slots.Count; i++)
			{
				int adjustedIndex = GetAdjustedIndex(i);
				// A mapped index past numSlots reads as id 0, the empty resource.
				int resId = ((reference.numSlots > adjustedIndex) ? reference.myStacks[adjustedIndex].id : 0);
				// A resource whose sprite is the null image is shown as the empty resource (id 0).
				ResourceInfo info = ((resId > 0 && SaveState.GetResInfoFromId(resId).rawSprite == UiMapping.main.nullImage) ? SaveState.GetResInfoFromId(0) : SaveState.GetResInfoFromId(resId));
				// The cap starts at GetMax. When the stack exists, its lockedSize replaces the
				// cap, falling back to maxStack when lockedSize is 0. A non-zero lockedSize also
				// selects the palette's locked sprite and colors.
				double maxCount = reference.GetMax(adjustedIndex);
				int lockedSprite = 0;
				Vector3[] lockedColors = null;
				if (reference.myStacks.Length > adjustedIndex)
				{
					maxCount = reference.myStacks[adjustedIndex].lockedSize;
					if (maxCount == 0.0)
					{
						lockedSprite = 0;
						maxCount = reference.myStacks[adjustedIndex].maxStack;
					}
					else
					{
						lockedSprite = UIPalette.main.lockedSlotSprite;
						lockedColors = UIPalette.main.lockedSlotColors;
					}
				}
				// Grays the slot when a bound machine forbids changes to its inventory.
				SetSlot(i, info, resId, _machineRef.IsValid() && !_machineRef.GetCommonInfo().canModifyInventory, xOut: false);
				// Count text: "" for empty. For output inventories or a zero cap, the count is
				// shown, replaced by the cap for an infinite matching resource or id 0. An input
				// inventory with a matching infinite or empty resource shows the cap, in
				// parentheses when the stack is locked. Any other input shows "count/cap", e.g.
				// "5/20".
				if (info == SaveState.GetResInfoFromId(0))
				{
					slots[i].count = "";
				}
				else if (!reference.isInputInventory || maxCount == 0.0)
				{
					slots[i].count = GameManager.ConvertBigNumbersToString(reference.myStacks[adjustedIndex].count);
					if ((reference.hasInifiniteReource && reference.resInfo == info) || resId == 0)
					{
						slots[i].count = GameManager.ConvertBigNumbersToString(maxCount);
					}
				}
				else if ((resId == 0 || reference.hasInifiniteReource) && reference.resInfo == info)
				{
					if (reference.myStacks.Length > i && reference.myStacks[i].lockedSize != 0.0)
					{
						slots[i].count = "(" + GameManager.ConvertBigNumbersToString(maxCount) + ")";
					}
					else
					{
						slots[i].count = GameManager.ConvertBigNumbersToString(maxCount);
					}
				}
				else
				{
					slots[i].count = GameManager.ConvertBigNumbersToString(reference.myStacks[adjustedIndex].count) + "/" + GameManager.ConvertBigNumbersToString(maxCount);
				}
				// Locked slots draw on the UI_Outline sorting layer and the rest on UI.
				if (lockedSprite != 0)
				{
					slots[i].SetSpriteRendererColors(lockedSprite, lockedColors);
					slots[i].spriteRenderer.sortingLayerName = "UI_Outline";
				}
				else
				{
					slots[i].spriteRenderer.sortingLayerName = "UI";
				}
			}
		}
		else
		{
			for (int j = 0; j < slots.Count; j++)
			{
				// Empty-inventory branch: it reads ids through indexLookup only, not the machine's
				// index lists.
				int slotIndex = indexLookup[j];
				int resId = ((reference.numSlots > slotIndex && reference.numSlots != 0) ? reference.myStacks[slotIndex].id : 0);
				ResourceInfo slotInfo = SaveState.GetResInfoFromId(resId);
				// Without a machine this yields (false, -1), so no cross is drawn and armor
				// becomes -0.01.
				var (slotBlocked, maxXOut) = (_machineRef.IsValid() ? reference.GetSlotInfo(slotIndex) : (false, -1));
				bool xOut = maxXOut != -1;
				bool blocked = slotBlocked;
				// The cross appears only when the slot is both blocked and has a limit.
				SetSlot(j, slotInfo, resId, grayedOut: false, xOut && blocked);
				slots[j].armor = (float)maxXOut / 100f;
			}
		}
		// Only processors set this flag, and then activeSlots keeps the first numSlots slots, so
		// inventorySlots reports the real capacity.
		if (limitToCapacity)
		{
			for (int k = 0; k < slots.Count; k++)
			{
				InventoryResourceSlotUI inventoryResourceSlotUI = slots[k];
				if (k < reference.numSlots)
				{
					activeSlots.Add(inventoryResourceSlotUI);
				}
			}
		}
		gridComponent.UpdateActiveTab();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshWithFilter(bool hardRefresh = true, FilterFunction filterFunction = null, bool filterSlots = false, int machineIndex = -1, bool sortSlots = true)
	{
		if (machineIndex == -1)
		{
			machineIndex = invIndex;
		}
		ref Inventory reference = ref inventory;
		if (!reference.isEmpty)
		{
			activeSlots.Clear();
			if (!_hasLiveReference)
			{
				Debug.LogWarning("Refreshing an imbued Inventory UI without a reference will not do anything. Player first!");
				return;
			}
			_tableDimensions = default(Vector2Int);
			bool limitToCapacity = false;
			if (_machineRef.IsValid())
			{
				// Finds a processor directly, through a ResourceMachine's resourceProcessor, and
				// once more if that processor's parent is itself a ResourceMachine.
				IndustryMachine parent = _machineRef.parent;
				ResourceProcessor resourceProcessor = parent as ResourceProcessor;
				if (parent is ResourceMachine)
				{
					resourceProcessor = ((ResourceMachine)parent).resourceProcessor;
				}
				if ((bool)resourceProcessor && resourceProcessor.parent is ResourceMachine)
				{
					resourceProcessor = ((ResourceMachine)resourceProcessor.parent).resourceProcessor;
				}
				limitToCapacity = (bool)resourceProcessor;
				if ((bool)resourceProcessor)
				{
					_tableDimensions.x = resourceProcessor.inventoryTableWidth;
				}
				else if (reference.numSlots != 0)
				{
					int adjustedIndex = GetAdjustedIndex(0);
					int reservedSize = ((reference.myStacks.Length > adjustedIndex) ? reference.myStacks[adjustedIndex].reservedSize : 0);
					EnsureSlots(reservedSize);
				}
			}
			_tableDimensions.x = Mathf.Max(1, _tableDimensions.x);
			// A null filter means NoFilter. Cached answers from GetCachedFilterResult are not
			// cleared here.
			if (filterFunction != null)
			{
				_curFilterFunction = filterFunction;
			}
			else
			{
				_curFilterFunction = NoFilter;
			}
			if (hardRefresh && !reference.isEmpty)
			{
				EnsureSlots(targetSlotCount);
			}
			// An identity map over 10000 positions, so any slot index below 10000 maps to itself
			// before sorting.
			indexLookup = new List<int>(Enumerable.Range(0, 10000));
			if (filterInventory || sortInventory)
			{
				SortIndicesWithFilter();
			}
			for (int i = 0; i < slots.Count; i++)
			{
				// Re-enables the canvas first, because an earlier refresh may have hidden this
				// slot.
				slots[i].canvas.enabled = true;
				int adjustedIndex = GetAdjustedIndex(i);
				int resId = ((reference.numSlots > adjustedIndex && reference.numSlots != 0) ? reference.myStacks[adjustedIndex].id : 0);
				ResourceInfo info = SaveState.GetResInfoFromId(resId);
				double maxCount = reference.GetMax(adjustedIndex);
				int lockedSprite = 0;
				// The slot is shown only if the machine has no index lists, or if the mapped index
				// is in the list for this inventory's direction. Hidden slots still get their
				// count text updated below.
				if (_machineRef.inputIndicesLookup.Count == 0 || (reference.isInputInventory && _machineRef.inputIndicesLookup.Contains(adjustedIndex)) || (!reference.isInputInventory && _machineRef.outputIndicesLookup.Contains(adjustedIndex)))
				{
					// Grayed only when filterSlots is on and the filter rejects the resource.
					SetSlot(i, info, resId, filterSlots && !_curFilterFunction(resId));
				}
				else
				{
					slots[i].canvas.enabled = false;
				}
				// An infinite matching resource shows stack 0's count. Otherwise the slot shows
				// its own stack, or 0 past the end of the array.
				int shownCount = ((reference.hasInifiniteReource && reference.resInfo == info) ? reference.myStacks[0].count : ((reference.myStacks.Length > adjustedIndex) ? reference.myStacks[adjustedIndex].count : 0));
				if (info == SaveState.GetResInfoFromId(0))
				{
					slots[i].count = "";
				}
				else if (!reference.isInputInventory)
				{
					slots[i].count = GameManager.ConvertBigNumbersToString(shownCount);
				}
				else if ((shownCount == 0 && !reference.hasInifiniteReource) || reference.resInfo != info)
				{
					if (reference.myStacks.Length <= i || !(reference.myStacks[i].lockedSize > 0.0))
					{
						slots[i].count = GameManager.ConvertBigNumbersToString(shownCount) + "/" + GameManager.ConvertBigNumbersToString(maxCount);
					}
					else
					{
						slots[i].count = "(" + GameManager.ConvertBigNumbersToString(maxCount) + ")";
					}
				}
				else
				{
					slots[i].count = GameManager.ConvertBigNumbersToString(shownCount);
				}
				// lockedSprite is never set in this method, so every slot ends on the UI layer.
				if (lockedSprite != 0)
				{
					slots[i].SetSpriteRendererColors(lockedSprite);
					slots[i].spriteRenderer.sortingLayerName = "UI_Outline";
				}
				else
				{
					slots[i].spriteRenderer.sortingLayerName = "UI";
				}
			}
			if (limitToCapacity)
			{
				for (int j = 0; j < slots.Count; j++)
				{
					InventoryResourceSlotUI inventoryResourceSlotUI = slots[j];
					if (j < reference.numSlots)
					{
						activeSlots.Add(inventoryResourceSlotUI);
					}
				}
			}
			gridComponent.UpdateActiveTab();
			return;
		}
		// Empty-inventory path: it rebinds the ref local to the processor's inventory for its
		// invNum and continues only when that inventory has content.
		if (_machineRef.IsValid() && _machineRef.parent is ResourceProcessor)
		{
			ResourceProcessor processor = (ResourceProcessor)_machineRef.parent;
			reference = ref processor.GetInventoryForInvIndex(processor.invNum);
			if (!!reference.isEmpty)
			{
				return;
			}
			_tableDimensions.x = processor.inventoryTableWidth;
			if (_curFilterFunction == null)
			{
				_curFilterFunction = NoFilter;
			}
			// _tableDimensions is not reset on this path, so targetSlotCount uses the values
			// currently stored.
			EnsureSlots(targetSlotCount);
			indexLookup = new List<int>(Enumerable.Range(0, 10000));
			// Sorts without checking the flags. When neither flag is set, MySortFunction keeps
			// index order.
			SortIndicesWithFilter();
			for (int k = 0; k < slots.Count; k++)
			{
				int adjustedIndex = GetAdjustedIndex(k);
				int slotResId = ((reference.numSlots > adjustedIndex) ? reference.myStacks[adjustedIndex].id : 0);
				ResourceInfo slotInfo = SaveState.GetResInfoFromId(slotResId);
				double slotMax = reference.GetMax(adjustedIndex);
				int slotSprite = 0;
				// Grays the slot whenever the filter rejects it, with no filterSlots check on this
				// path.
				SetSlot(k, slotInfo, slotResId, !_curFilterFunction(slotResId));
				slots[k].SetSpriteRendererColors(slotSprite);
				slots[k].spriteRenderer.sortingLayerName = "UI";
				slots[k].spriteImage.color = Color.white;
				// An infinite matching resource or an empty slot shows only the cap. Others show
				// "count/cap".
				if ((reference.hasInifiniteReource && reference.resInfo == slotInfo) || slotResId == 0)
				{
					slots[k].count = GameManager.ConvertBigNumbersToString(slotMax);
					continue;
				}
				slots[k].count = GameManager.ConvertBigNumbersToString(reference.myStacks[adjustedIndex].count) + "/" + GameManager.ConvertBigNumbersToString(slotMax);
			}
			return;
		}
		// Fallback: nine slots, blanked the same way Clear does.
		EnsureSlots(9);
		for (int n = 0; n < slots.Count; n++)
		{
			InventoryResourceSlotUI inventoryResourceSlotUI = slots[n];
			inventoryResourceSlotUI.count = "";
			inventoryResourceSlotUI._resourceType = SaveState.GetResInfoFromId(0);
			inventoryResourceSlotUI._resourceQuantity = 0;
			inventoryResourceSlotUI.spriteRenderer.sortingLayerName = "UI";
			inventoryResourceSlotUI.spriteImage.color = Color.white;
		}
		gridComponent.UpdateActiveTab();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void SetSlot(int index, ResourceInfo info, int count, bool grayedOut = false, bool xOut = false)
	{
		if (index >= 0 && index < slots.Count)
		{
			slots[index]._resourceType = info;
			slots[index]._resourceQuantity = count;
			slots[index].isEquipped = gridComponent.IsEquipped(index);
			if (grayedOut || _grayOutAll)
			{
				slots[index].spriteImage.color = UIPalette.main.lockedResourceSlotColor;
			}
			else
			{
				slots[index].spriteImage.color = Color.white;
			}
			// The cross sprite is set only for xOut and is otherwise cleared to null.
			slots[index].cross.sprite = ((!xOut) ? null : TerminalManager.instance.GetXSpr());
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Clear()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			InventoryResourceSlotUI inventoryResourceSlotUI = slots[i];
			inventoryResourceSlotUI.count = "";
			inventoryResourceSlotUI._resourceType = SaveState.GetResInfoFromId(0);
			inventoryResourceSlotUI._resourceQuantity = 0;
			inventoryResourceSlotUI.spriteRenderer.sortingLayerName = "UI";
			inventoryResourceSlotUI.spriteImage.color = Color.white;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Set(int selectedIndex, bool highlight = false)
	{
		gridComponent.Set(selectedIndex + 100, highlight);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void AddToActiveSlots(int index)
	{
		gridComponent.AddToActiveSlots(index);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ClearActiveSlots()
	{
		gridComponent.ClearActiveSlots();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LimitSlotsTo(int numSlots)
	{
		activeSlots = activeSlots.GetRange(0, numSlots);
		gridComponent.UpdateActiveTab();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SortIndicesWithFilter()
	{
		List<int> list = indexLookup;
		if (_mySortFunction == null)
		{
			_mySortFunction = MySortFunction;
		}
		list.Sort(_mySortFunction);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int MySortFunction(int slotNum1, int slotNum2)
	{
		ref Inventory reference = ref inventory;
		if (sortInventory && reference.hasOnlyOneResource)
		{
			Vector2Int tableDimensions = this.tableDimensions;
			// Example on a 9x4 table: 10 / 9 + (10 % 9) * 4 = 1 + 4 = 5.
			slotNum1 = slotNum1 / tableDimensions.x + slotNum1 % tableDimensions.x * tableDimensions.y;
			slotNum2 = slotNum2 / tableDimensions.x + slotNum2 % tableDimensions.x * tableDimensions.y;
		}
		if (!filterInventory)
		{
			return slotNum1 - slotNum2;
		}
		// Positions past numSlots read as id 0. Single-resource inventories compare the
		// inventory's resInfo instead.
		int resId1 = ((reference.numSlots > slotNum1 && reference.numSlots != 0) ? reference.myStacks[slotNum1].id : 0);
		ResourceInfo resourceInfo = (reference.hasOnlyOneResource ? reference.resInfo : SaveState.GetResInfoFromId(resId1));
		int resId2 = ((reference.numSlots > slotNum2 && reference.numSlots != 0) ? reference.myStacks[slotNum2].id : 0);
		ResourceInfo resourceInfo2 = (reference.hasOnlyOneResource ? reference.resInfo : SaveState.GetResInfoFromId(resId2));
		// An infinite resource takes both counts from stack 0.
		int count1 = (reference.hasInifiniteReource ? reference.myStacks[0].count : ((reference.myStacks.Length > slotNum1) ? reference.myStacks[slotNum1].count : 0));
		int count2 = (reference.hasInifiniteReource ? reference.myStacks[0].count : ((reference.myStacks.Length > slotNum2) ? reference.myStacks[slotNum2].count : 0));
		bool passes1 = GetCachedFilterResult(resourceInfo.uniqueId);
		bool passes2 = GetCachedFilterResult(resourceInfo2.uniqueId);
		Func<bool, int> func = delegate(bool isSlotFilledWithRes)
		{
			if (!isSlotFilledWithRes)
			{
				return slotNum1 - slotNum2;
			}
			return slotNum1 - slotNum2;
		};
		// When both fail the filter, or a multi-resource inventory has the same resource in both,
		// stocked slots go before empty ones (±1000000). Ties fall back to index order.
		if ((!passes1 && !passes2) || (resourceInfo.uniqueId == resourceInfo2.uniqueId && !reference.hasOnlyOneResource))
		{
			bool hasCount1 = count1 >= 1;
			bool hasCount2 = count2 >= 1;
			if ((hasCount1 || hasCount2) && !reference.hasOnlyOneResource)
			{
				if (!hasCount1)
				{
					return 1000000;
				}
				if (!hasCount2)
				{
					return -1000000;
				}
			}
			return slotNum1 - slotNum2;
		}
		// When only one passes, a weighted difference is returned. Example: with slot1 failing,
		// slot1 = 3 and slot2 = 5 give 10 - 3 = 7, so slot 1 sorts later.
		if (!passes1)
		{
			return slotNum2 * 2 - slotNum1;
		}
		if (!passes2)
		{
			return slotNum1 * 2 - slotNum2;
		}
		return func(resourceInfo.uniqueId == resourceInfo2.uniqueId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAndExecuteSortCommand(string command)
	{
		sortInventory = !string.IsNullOrEmpty(command);
		GeneralSimManager.instance.SendMessageToServerFromClient(new SortInventoryAction { actionType = NetworkAction.NetworkActionType.Sort, info = new SortInventoryInfo() });
		Refresh();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool GetCachedFilterResult(int resId)
	{
		if (!_cachedFilterResults.TryGetValue(resId, out var value))
		{
			value = _curFilterFunction(resId);
			_cachedFilterResults.Add(resId, value);
		}
		return value;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshFilteredSlots()
	{
		for (int i = 0; i < slots.Count; i++)
		{
			ResourceInfo slotInfo = slots[i]._resourceType;
			int id = slotInfo.uniqueId;
			if (!GetCachedFilterResult(id))
			{
				slots[i].spriteImage.color = UIPalette.main.lockedResourceSlotColor;
				slots[i].spriteImage.sprite = slotInfo.rawSprite;
				slots[i].spriteRenderer.sortingLayerName = "UI";
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetButtonText(string amount)
	{
		string result = "Stock";
		if (ShouldXOutStack(out var index))
		{
			result = "Unstock";
		}
		else if (slots != null && index >= 0 && index < slots.Count && slots[index] != null && slots[index].isEquipped)
		{
			result = "Equipped";
		}
		return result + " " + amount;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public string GetButtonText(int amount)
	{
		return GetButtonText(GameManager.ConvertBigNumbersToString(amount));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetSlotCallback(int index)
	{
		if (slots.Count <= index || index == -1)
		{
			if (index != -1)
			{
				Debug.LogWarning($"Attempted to set a slot not in inventory with GMM inventory {_machineRef.typeIndex}-{_machineRef.instanceId}");
			}
		}
		else if (_machineRef.parent is Miner && !_machineRef.parent.invested)
		{
			UIPage.main.investButton.gameObject.SetActive(true);
			UIPage.main.investButton.onClick.RemoveAllListeners();
			IndustryMachine imm = _machineRef.parent;
			UIPage.main.investButton.onClick.AddListener(delegate
			{
				imm.Invest();
			});
		}
		else if (_machineRef.parent is Miner && _machineRef.parent.invested)
		{
			UIPage.main.investButton.gameObject.SetActive(false);
		}
		gridComponent.SetSlotCallback(index + 100, delegate
		{
			GameManager.instance.ShowInfoOnGridItem(index);
		}, delegate
		{
			GameManager.instance.ShowInfoOnGridItem(index);
		});
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPlayerSlotCallbacks()
	{
		// slotIndex is a fresh local for each iteration, so each closure keeps its own value.
		for (int index = 0; index < slots.Count; index++)
		{
			int slotIndex = index;
			gridComponent.SetSlotCallback(index + 100, delegate
			{
				GameManager.instance.ShowInfoOnGridItem(slotIndex);
			}, delegate
			{
				GameManager.instance.ShowInfoOnGridItem(slotIndex);
			});
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMachineSlotCallbacks(GenericMachineInstanceRef targetMachine, int inventoryIndex)
	{
		for (int _i = 0; _i < slots.Count; _i++)
		{
			int index = _i;
			if ((targetMachine.GetCommonInfo().protectionStatus & ProtectionStatus.Protected) == 0 && targetMachine.parent is Miner && !targetMachine.parent.invested)
			{
				UIPage.main.investButton.gameObject.SetActive(true);
				targetMachine.parent.investButton = UIPage.main.investButton;
				UIPage.main.investButton.onClick.RemoveAllListeners();
				IndustryMachine imm = targetMachine.parent;
				Action action = delegate
				{
					imm.Invest();
					targetMachine.SendMachineUpdateEvent();
				};
				gridComponent.SetSlotCallback(_i + 100, delegate
				{
					GameManager.instance.ShowInfoOnGridItem(index);
					UIPage.main.investButton.onClick.RemoveAllListeners();
					UIPage.main.investButton.onClick.AddListener(action.Invoke);
				}, delegate
				{
					GameManager.instance.ShowInfoOnGridItem(index);
				});
			}
			else
			{
				gridComponent.SetSlotCallback(_i + 100, delegate
				{
					UIPage.main.investButton.gameObject.SetActive(false);
					GameManager.instance.ShowInfoOnGridItem(index, targetMachine, inventoryIndex);
				}, delegate
				{
					UIPage.main.investButton.gameObject.SetActive(false);
					GameManager.instance.ShowInfoOnGridItem(index, targetMachine, inventoryIndex);
				});
			}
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
	public bool ShouldXOutStack(out int index, int machineIndex = -1)
	{
		if (machineIndex == -1)
		{
			machineIndex = invIndex;
		}
		ref Inventory reference = ref inventory;
		index = gridComponent.lastHoverIndex - 100;
		if (!reference.isEmpty && reference.numSlots > index && index >= 0)
		{
			int resourceId = reference.myStacks[index].id;
			return _machineRef.IsStockInfo(resourceId);
		}
		return false;
	}

	public bool needsRefreshAfterNetworkOpData;

	public bool backdropIsFocused;

	public bool useCachedInventorySize;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MouseOverCallback(int slotIndex, bool isEntering)
	{
		gridComponent.lastHoverIndex = isEntering ? slotIndex + 100 : -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Open(StorageUser newStorage)
	{
		storage = newStorage;
		SetInventory(in newStorage.inventory, newStorage.machineRef, newStorage.inventoryIndex, false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OpenWrapper(StorageUser newStorage)
	{
		storage = newStorage;
		SetAsPlayerInventory(false);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void onGainedFocus()
	{
		isSelected = true;
		onSelected.Invoke();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void onLostFocus()
	{
		isSelected = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnOpen()
	{
		isSelected = false;
		selectedCoords = default(Vector2Int);
		_cachedFilterResults.Clear();
		if (customInventoryFilter != null)
		{
			_curFilterFunction = customInventoryFilter;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Close()
	{
		storage = null;
		isSelected = false;
		_hasLiveReference = false;
		_machineRef = default;
	}

	/// <summary>An inventory's view as the menus' prefabs held it: its slots (as many as the machine's inventory has), their index lookup and its grid.</summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static InventoryUI CreateView(Transform parent, string name, int count)
	{
		// indexLookup starts as the identity map, so GetAdjustedIndex works before the first
		// filtered refresh.
		var inventory = new InventoryUI { slots = new List<InventoryResourceSlotUI>(), activeSlots = new List<InventoryResourceSlotUI>(), indexLookup = new List<int>(Enumerable.Range(0, 10000)) };
		for (int i = 0; i < count; i++) inventory.slots.Add(InventoryResourceSlotUI.CreateView(parent, name + i));
		// The grid is created inactive, linked back through ui, and given its own slot prefab for
		// EnsureSlots.
		inventory.gridComponent = new GameObject(name + "Grid").AddComponent<InventoryGridUI>();
		inventory.gridComponent.gameObject.SetActive(false);
		inventory.gridComponent.transform.SetParent(parent);
		inventory.gridComponent.ui = inventory;
		inventory.gridComponent.slotPrefab = InventoryResourceSlotUI.CreateView(parent, name + "Slot");
		return inventory;
	}
}
