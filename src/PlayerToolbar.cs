/*
 * Keeps the player's hotbars as a grid of rows, where each row is a list of resource slots with a
 * matching list of variation indices, and tracks which row and slot are selected. Each LateUpdate
 * builds the grid the first time, reads scroll, D-pad and hotbar keys to move the selection, then
 * clears any pending refresh. Two rows are in play at once: a primary row (_selectedToolbar) and a
 * secondary row (_secondaryToolbar), and activeToolbarIndex chooses between them using the primary
 * flag and edit mode. Slot writes go through SetToolbarKey, which toggles an item into or out of a
 * slot, and the whole grid is saved to and loaded from SaveState.ToolbarSettingsData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using GameAnalyticsSDK;
using Rewired;

public partial class PlayerToolbar : MonoBehaviour {
	public ToolbarUI ui;

	/// <summary>
	/// Number of rows. Init sets it to 4, and every row-index wrap or clamp uses the range 0 to
	/// _numToolbars - 1.
	/// </summary>
	public int _numToolbars;
	public int numToolbars {
		get { return _numToolbars; }
	}

	/// <summary>
	/// Slots per row, taken from SaveState.ToolbarSettingsData.MAX_CAPACITY when Init runs.
	/// </summary>
	public int _toolbarCapacity;

	public int toolbarCapacity {
		get { return _toolbarCapacity; }
	}

	/// <summary>
	/// Indexed as [row][slot], and a null entry is an empty slot. It stays null until Init runs.
	/// </summary>
	public List<List<ResourceInfo>> toolbars;
	/// <summary>
	/// Same shape as toolbars. Each entry holds the variation index for that slot, 0 by default,
	/// and is written by SetToolbarVariationIndex, SetResForCurrentToolbar and LoadToolbarData.
	/// </summary>
	public List<List<int>> toolbarVariationAssignments;

	/// <summary>
	/// Returns the live row list rather than a copy, so writes through it change the toolbar
	/// itself.
	/// </summary>
	public List<ResourceInfo> currentEquippedInfos (int index) {
		return toolbars[index];
	}

	public List<int> CurrentEquippedInfoVariations (int index) {
		return toolbarVariationAssignments[index];
	}

	public bool hasInit = false;
	public bool needsRefresh;

	public int _selectedToolbar;
	public int selectedToolbar {
		get {
			return _selectedToolbar;
		}
		set {
			_selectedToolbar = value;
		}
	}
	public int _secondaryToolbar;
	public int secondaryToolbar {
		get {
			return _secondaryToolbar;
		}
		set {
			_secondaryToolbar = value;
		}
	}

	/// <summary>
	/// In edit mode this always reads the primary row, so hotbar editing works on _selectedToolbar
	/// even while the secondary row is selected for play.
	/// </summary>
	public int activeToolbarIndex {
		get {
			return _primaryToolbarSelected || hotbarEditMode ? _selectedToolbar : _secondaryToolbar;
		}
	}

	public bool _primaryToolbarSelected;
	public bool primaryToolbarSelected {
		get {
			return _primaryToolbarSelected;
		}
	}

	public bool _primaryLocked;
	public bool primaryLocked {
		get {
			return _primaryLocked;
		}
	}
	public bool _secondaryLocked;
	public bool secondaryLocked {
		get {
			return _secondaryLocked;
		}
	}

	public int _selectedIndex;
	public int selectedIndex {
		get {
			return _selectedIndex;
		}
	}

	public bool _hotbarEditMode;
	public bool hotbarEditMode {
		get {
			return _hotbarEditMode;
		}
	}

	public bool _fromCraftingMenu;
	/// <summary>
	/// Slot and row of the drag source, recorded by SwapBuffer. In edit mode, SelectHotBarSlot also
	/// writes _prevToolbar instead of changing the primary row.
	/// </summary>
	public int _prevSlot;
	public int _prevToolbar;

	/// <summary>
	/// Item held by a drag in edit mode. SwapBuffer exchanges it and CancelDrag empties it.
	/// </summary>
	public ResourceInfo _buffer;

	public ResourceInfo buffer {
		get {
			return _buffer;
		}
	}

	/// <summary>
	/// Set by ClearRow and ToggleToolbarLock, and reset to false by every Select call.
	/// </summary>
	public bool clearedRow;
	public bool toggledLock;
	public bool wasToolMode;
	public bool wasBuildMode;

	public ResourceInfo selectedInfo {
		get {
			return GetResource(_selectedIndex);
		}
	}

	/// <summary>
	/// Reads the active row at _selectedIndex, so it always matches the slot that selectedInfo
	/// reads.
	/// </summary>
	public int selectedInfoVariation {
		get {
			return toolbarVariationAssignments[activeToolbarIndex][_selectedIndex];
		}
	}

	public EquippableResourceInfo selectedEquippableResource {
		get {
			if (selectedInfo != null && selectedInfo is EquippableResourceInfo) return (EquippableResourceInfo)selectedInfo;
			return null;
		}
	}

	public BuilderInfo selectedBuildableInfo {
		get {
			// Returns null unless GameData pick mode is on and the selected slot holds a
			// BuilderInfo.
			if (GameData.instance.pickMode == false) return null;
			var item = selectedInfo as BuilderInfo;
			if (item == null) return null;
			return item;
		}
	}

	/// <summary>
	/// This property is different from the selectedEquippableResource. The buildable can be either equippable (wall object for hammer) or non-equippable (resource for rod)
	/// </summary>
	public bool validBuildableSelected {
		get {
			return selectedInfo && selectedInfo is BuilderInfo;
		}
	}

	public ResourceInfo _hoveredResource;
	public ResourceInfo hoveredResource {
		get {
			return _hoveredResource;
		}
	}

	/// <summary>
	/// Decides whether an item may appear in the current row. The primary row and edit mode accept
	/// anything, and so do empty entries. The secondary row accepts only EquippableResourceInfo
	/// items, and rejects the one whose uniqueId matches the player's toolbarUnlockInfo while
	/// hasToolbarLock is set.
	/// </summary>
	public bool ToolbarFilter (ResourceInfo info) {
		if (_primaryToolbarSelected || hotbarEditMode) return true;

		if (info == null) return true;
		if (info is EquippableResourceInfo) {
			if (Player.instance != null && Player.instance.hasToolbarLock && Player.instance.toolbarUnlockInfo.uniqueId == info.uniqueId)
				return false; 
			return true;
		}
		return false;
	}

	/// <summary>
	/// The order matters. Init must build the grid before input reads it, ProcessInput and the
	/// hover refresh run before Refresh clears needsRefresh, and hotbar keys are handled after
	/// that. UpdateHUD does nothing.
	/// </summary>
	public void LateUpdate () {
		Init();
		ProcessInput();
		RefreshSelectedInfo();
		if (needsRefresh) Refresh();
		ProcessToolbarMovement();
		UpdateHUD();
	}

	/// <summary>
	/// Runs once, guarded by hasInit. It fills _numToolbars rows with _toolbarCapacity null slots
	/// and builds a matching grid of zero variations; for example, 4 rows with a capacity of 10
	/// would give 40 nulls.
	/// </summary>
	public void Init () {
		if (hasInit) return;
		_numToolbars = 4;
		_toolbarCapacity = SaveState.ToolbarSettingsData.MAX_CAPACITY;
		toolbars = new List<List<ResourceInfo>>();
		for (int i = 0; i < _numToolbars; i++) {
			toolbars.Add(new List<ResourceInfo>());
			for (int j = 0; j < _toolbarCapacity; j++) toolbars[i].Add(null);
		}

		toolbarVariationAssignments = new List<List<int>>();
		for (int i = 0; i < _numToolbars; i++) {
			toolbarVariationAssignments.Add(new List<int>());
			for (int j = 0; j < _toolbarCapacity; j++) toolbarVariationAssignments[i].Add(0);
		}

		hasInit = true;

	}

	public void RefreshSelectedInfo () {
		// Runs only while the UI reports the pointer over the toolbar and edit mode is off. The
		// last hovered resource is kept when no slot is hovered.
		if (ui != null && ui.toolbarHover && !hotbarEditMode) {
			if (ui.hovered != null) {
				_hoveredResource = ui.hovered.setResource;
			}
		}
	}

	public void UpdateHUD () {
	}

	/// <summary>
	/// Replaces every row with a fresh row of nulls at the current capacity.
	/// toolbarVariationAssignments is left unchanged.
	/// </summary>
	public void RefreshToolbars () {
		toolbars.Clear();
		for (int i = 0; i < _numToolbars; i++) toolbars.Add(new List<ResourceInfo>(new ResourceInfo[_toolbarCapacity]));
	}

	public bool _hidingShortcut;
	public bool hidingShortcut {
		get {
			return _hidingShortcut;
		}
	}

	public void ProcessInput () {
		// Only the player holding network authority handles input.
		if (!GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.networkedPlayer)) return;

		// With a keyboard, any scroll selects the primary row, and the Lower and Higher Toolbar
		// buttons pick the secondary or primary row. The buttons are checked after the scroll, so
		// they win when both happen in the same frame.
		if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
			if (Input.mouseScrollDelta.y != 0f) _primaryToolbarSelected = true;
			
			if (InputHandler.instance.input.GetButtonDown("Lower Toolbar")) {
				_primaryToolbarSelected = false;
			}
			if (InputHandler.instance.input.GetButtonDown("Higher Toolbar")) {
				_primaryToolbarSelected = true;
			}
		}
	
		// On the primary row, scrolling or pressing the D-pad down moves to the next slot and up
		// moves to the previous one. Select wraps the index past either end.
		if (!hotbarEditMode && _primaryToolbarSelected) {
			if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
				if (Input.mouseScrollDelta.y < 0f) Select(_selectedIndex+1);
				if (Input.mouseScrollDelta.y > 0f) Select(_selectedIndex-1);
			} else if (ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick) {
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") < 0f) Select(_selectedIndex+1);
				else if (InputHandler.instance.input.GetAxis("D-Pad Vertical") > 0f) Select(_selectedIndex-1);
			}
		}
		
		// On the secondary row these inputs instead step which row is secondary. WrapWithinRange
		// is called here without wrap, so the index clamps: from row 3 of 4, a step down stays at
		// 3.
		if (!hotbarEditMode && !_primaryToolbarSelected) {
			if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
				if (Input.mouseScrollDelta.y < 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar + 1, 0, _numToolbars - 1);
				if (Input.mouseScrollDelta.y > 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar - 1, 0, _numToolbars - 1);
			} else if (ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick) {
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") < 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar + 1, 0, _numToolbars - 1);
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") > 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar - 1, 0, _numToolbars - 1);
			}
		}
		
		// Hide Shortcut acts on the hovered resource. With Ctrl held, a MasterItemResourceInfo id
		// is toggled in adjustLootDropRatesA and removed from B when it is added; any other
		// resource is toggled in ui.blacklistedInfos and the UI refreshes. Without Ctrl, the same
		// toggle applies to list B instead, and other resource types are ignored.
		if (_hoveredResource != null && InputHandler.instance.input.GetButtonDown("Hide Shortcut")) {
			if (InputHandler.instance.input.GetAxis("Ctrl") > 0f) {
				if (_hoveredResource is MasterItemResourceInfo) {
					if (Player.instance.cheats.adjustLootDropRatesA.Contains(_hoveredResource.uniqueId)) Player.instance.cheats.adjustLootDropRatesA.RemoveAll(id => id == _hoveredResource.uniqueId);
					else {
						Player.instance.cheats.adjustLootDropRatesA.Add(_hoveredResource.uniqueId);
						Player.instance.cheats.adjustLootDropRatesB.RemoveAll(id => id == _hoveredResource.uniqueId);
					}


				} else {
					if (ui.blacklistedInfos.Contains(_hoveredResource.uniqueId)) ui.blacklistedInfos.Remove(_hoveredResource.uniqueId);
					else ui.blacklistedInfos.Add(_hoveredResource.uniqueId);

					ui.Refresh();
				}
			} else {
				if (_hoveredResource is MasterItemResourceInfo) {
					if (Player.instance.cheats.adjustLootDropRatesB.Contains(_hoveredResource.uniqueId)) Player.instance.cheats.adjustLootDropRatesB.RemoveAll(id => id == _hoveredResource.uniqueId);
					else {
						Player.instance.cheats.adjustLootDropRatesB.Add(_hoveredResource.uniqueId);
						Player.instance.cheats.adjustLootDropRatesA.RemoveAll(id => id == _hoveredResource.uniqueId);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each slot index, the primary or secondary hotbar key sets the row flag and then selects
	/// that slot. The cycle buttons step the active row with wrapping: with 4 rows, pressing up
	/// from row 0 gives WrapWithinRange(-1, 0, 3, true) = 3.
	/// </summary>
	public void ProcessToolbarMovement () {
		if (!GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.networkedPlayer)) return;

		for (int i = 0; i < _toolbarCapacity; i++) {
			if (InputHandler.instance.IsHotbarPressed(i, true)) {
				_primaryToolbarSelected = true;
				Select(i);
			} else if (InputHandler.instance.IsHotbarPressed(i, false)) {
				_primaryToolbarSelected = false;
				Select(i);
			}
		}

		if (InputHandler.instance.CycleToolbarUpPressed) SelectHotBarSlot(WrapWithinRange(activeToolbarIndex - 1, 0, _numToolbars - 1, true));
		if (InputHandler.instance.CycleToolbarDownPressed) SelectHotBarSlot(WrapWithinRange(activeToolbarIndex + 1, 0, _numToolbars - 1, true));
	}

	/// <summary>
	/// Returns true only for a joystick with no Throwable axis, no Use Circuits button and no D-pad
	/// input, and only outside menus, without a targeted machine and not in a pod. A keyboard or
	/// any other controller gets false.
	/// </summary>
	public bool CanScrollToolbar () {
		if (UIMenuManager.isInMenu) return false;
		GenericMachineInstanceRef crate = Player.instance.interaction.targetMachineRef;
		if (crate.IsValid()) return false;
		if (PlayerState.instance != null && PlayerState.instance.isInPod) return false;

		if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
			if (Input.mouseScrollDelta.y != 0f) return false;
		}

		if (ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick) {
			if (InputHandler.instance.input.GetAxis("Throwable") != 0.0f) return false;
			if (InputHandler.instance.input.GetButton("Use Circuits")) return false;
			if (InputHandler.instance.input.GetAxis("D-Pad Vertical") != 0f) return false;
			return true;
		}
		return false;
	}

	public void TogglePutAway () {
		// _timePutAway records when the toggle happened. CancelHidingShortcut sets it to -10
		// instead.
		_hidingShortcut = !hidingShortcut;
		_timePutAway = Time.time;
	}
	public void CancelHidingShortcut () {
		_hidingShortcut = false;
		_timePutAway = -10f;
	}

	/// <summary>
	/// A toolbar argument other than -1 first changes the row through SelectHotBarSlot. The slot
	/// index then wraps: with a capacity of 10, index 10 becomes 0 and -1 becomes 9. The result is
	/// copied into the static fields of WorldInteractionController.
	/// </summary>
	public void Select (int index, bool showArrow = false, int toolbar = -1) {
		if (toolbar != -1) SelectHotBarSlot(toolbar);
		_selectedIndex = WrapWithinRange(index, 0, _toolbarCapacity - 1, true);
		WorldInteractionController.hotbarIndex = _selectedIndex;
		WorldInteractionController.primaryHotbarActive = _primaryToolbarSelected;
		if (ui != null) ui.UpdateSelection(showArrow);

		clearedRow = false;
		toggledLock = false;
	}

	/// <summary>
	/// Clamps by default. With wrap set, it maps the value into [min, max] by modulo, adding range
	/// before the second modulo so negative values wrap too. For example, value -1 with min 0 and
	/// max 3 gives range 4 and (-1 % 4 + 4) % 4 = 3.
	/// </summary>
	public int WrapWithinRange (int value, int min, int max, bool wrap = false) {
		if (!wrap) return Mathf.Clamp(value, min, max);
		int range = max - min + 1;
		return min + ((value - min) % range + range) % range;
	}

	/// <summary>
	/// The lock flags take priority over the selected row: a locked primary row receives the index
	/// even when the secondary row is selected, followed by a locked secondary row. In edit mode,
	/// writes aimed at the primary row go to _prevToolbar instead of _selectedToolbar.
	/// </summary>
	public void SelectHotBarSlot (int index) {
		if (_primaryLocked) {
			if (hotbarEditMode) _prevToolbar = index;
			else _selectedToolbar = index;
		} else if (_secondaryLocked) {
			_secondaryToolbar = index;
		} else if (_primaryToolbarSelected) {
			if (hotbarEditMode) _prevToolbar = index;
			else _selectedToolbar = index;
		} else _secondaryToolbar = index;
	}

	public float _timePutAway;

	public ResourceInfo prevSelectedInfo;

	public void MarkForRefresh () {
		// LateUpdate consumes this flag by calling Refresh, which clears it.
		needsRefresh = true;
	}

	public void Refresh () {
		needsRefresh = false;
	}

	public void RefreshSelectedSlot () {
		// Uses the same row rule as activeToolbarIndex. When the slot's content differs from the
		// previous call and the previous item was equippable, that item's preview instance is
		// destroyed.
		var info = currentEquippedInfos(_primaryToolbarSelected || hotbarEditMode ? _selectedToolbar : _secondaryToolbar)[_selectedIndex];
		if (info != prevSelectedInfo) {
			if (prevSelectedInfo is EquippableResourceInfo) {
				var prev = (EquippableResourceInfo)prevSelectedInfo;
				if (prev.previewInstance) Destroy(prev.previewInstance);
			}
		}
		prevSelectedInfo = info;
	}

	public void SetToolbarVariationIndex(int toolbarIndex, int slotIndex, int variationIndex) {
		toolbarVariationAssignments[toolbarIndex][slotIndex] = variationIndex;
	}

	public void SetResForCurrentToolbar (int index, int resId, bool isPrimary) {
		// Writes the resource for resId into the given slot of the primary or secondary row. It
		// then finds a resource whose produces array contains it, falling back to the resource
		// itself, and stores the assigned id's position in that array as the slot's variation. If
		// the id is not found, the variation is left unchanged. For example, if R produces [A, B,
		// C], assigning C stores variation 2.
		List<ResourceInfo> selectedToolbar = toolbars[isPrimary ? _selectedToolbar : _secondaryToolbar];

		var resourceInfo = SaveState.GetResInfoFromId(resId);
		selectedToolbar[index] = resourceInfo;
		// If we are assigning a universal/derivative resInfo, make it the selectedInfoVariation
		var resInfoOriginal = GameDefines.instance.resources.Find(r => Array.IndexOf(r.produces, resourceInfo) >= 0) ?? resourceInfo;
		int originalIdx = Array.FindIndex(resInfoOriginal.produces, a => a.uniqueId == selectedToolbar[index].uniqueId);
		if (originalIdx != -1)
			toolbarVariationAssignments[isPrimary ? _selectedToolbar : _secondaryToolbar][index] = originalIdx;
	}

	public void SetToolbarKey (int index, ResourceInfo info, bool overrideLock = true) {
		// Picks the row from the primary flag alone; unlike activeToolbarIndex, edit mode is not
		// taken into account.
		SetToolbarKey(index, _primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar, info, overrideLock);
	}

	public void SetToolbarKey (int index, int toolbarIndex, ResourceInfo info, bool overrideLock = true) {
		// Acts only with network authority. When overrideLock is false, it also requires that no
		// forced lock applies and that the target row is not locked; the row counts as primary
		// when toolbarIndex equals _selectedToolbar. First, every equippable non-builder entry
		// with the same id, across all rows, gets equipped set to false.
		if (GameManager.IsTrueAndCheckNetworkAuthority(Player.instance.networkedPlayer) && (overrideLock || (!ForceLockToolbarChecker.ForcedLockWithPlayerRestriction() && (toolbarIndex == _selectedToolbar ? !_primaryLocked : !_secondaryLocked)))) {
			foreach (EquippableResourceInfo i in toolbars.SelectMany(j => j.Where(k => k is EquippableResourceInfo && !(k is BuilderInfo) && k.uniqueId == info.uniqueId))) {
				i.equipped = false;
			}
			// An id of 0 empties the slot. Otherwise the same id already in the slot is removed,
			// any other content is replaced, and an analytics design event is sent.
			if (info.uniqueId == 0) toolbars[toolbarIndex][index] = null;
			else {
				toolbars[toolbarIndex][index] = toolbars[toolbarIndex][index] == null || toolbars[toolbarIndex][index].uniqueId != info.uniqueId ? info : null;
				GameAnalytics.NewDesignEvent("Toolbar Changed", EquippableResourceInfo.GetGAToolProgressDict());
			}
		}
	}

	public EquippableResourceInfo GetEquippableResource (int index) {
		var info = GetResource(index);
		if (info == null) return null;
		if (info is EquippableResourceInfo) return (EquippableResourceInfo)info;
		return null;
	}

	public ResourceInfo GetResource (int index) {
		return toolbars[activeToolbarIndex][index];
	}


	public void TryEquipResource (ResourceInfo info) {
		// Returns early, unless the infinite crafting cheat is on, when in tutorial mode or when
		// in a pod at full health (health + 1 above the maximum).
		if (!Player.instance.cheats.infiniteCrafting && (GameManager.tutorialMode || (PlayerState.instance != null && PlayerState.instance.isInPod && Player.instance.health + 1 > Player.instance.GetMaxHp()))) return;

		// Builder items go into the first empty slot of the current row, and nothing happens when
		// that row is full.
		if (info is BuilderInfo && info.buildable) {
			int slot = GetFirstNullIndex();
			if (slot != -1) SetToolbarKey(slot, info);
			return;
		}

		// Equippable items toggle. If the item is absent from the current row, it goes into the
		// first empty slot; if present, SetToolbarKey on its slot clears it because the ids match.
		if (info is EquippableResourceInfo && info.equippable) {
			int index = GetInfoSetIndex(info);
			if (index == -1) {
				int slot = GetFirstNullIndex();
				if (slot != -1) SetToolbarKey(slot, info); //add to slot
			} else SetToolbarKey(index, info); //remove from toolbar
			return;
		}

		if (Player.instance.health <= 0f) return;

		// Any other item is crafted once, outside menus, if current tech allows, and is equipped
		// on success. Otherwise a craft restriction notice is shown.
		if (info.IsPlayerCraftable()) {
			if (!UIMenuManager.isInMenu) {
				if (Player.instance.crafting.CanCraftResourceWithCurrentTech(info)) {
					if (Player.instance.crafting.RecursiveCraft(info, 1)) Player.instance.OnEquipResource(info.uniqueId);
				} else GameApplication.instance.ShowNotification(UINotifications.DeviceWarning, "craftRestriction");
			}
		} else if (info is BuilderInfo) {
			Player.instance.full_UI.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Searches every row, not only the active one. A match is the same id, a slot item found in
	/// info's produces, or info found in a slot item's produces. The produces checks compare
	/// references, not ids.
	/// </summary>
	public bool HasResourceEquipped (ResourceInfo info) {
		var tier1Check = info.produces;
		foreach (var set in toolbars) {
			foreach (var item in set) {
				if (item == null) continue;
				if (item.uniqueId == info.uniqueId) return true;
				if (tier1Check != null && Array.IndexOf(tier1Check, item) >= 0) return true;
				var tier1CheckItem = item.produces;
				if (tier1CheckItem != null && Array.IndexOf(tier1CheckItem, info) >= 0) return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first slot whose id matches, in the row chosen by the primary flag, or -1 if
	/// none does.
	/// </summary>
	public int GetInfoSetIndex (ResourceInfo info) {
		int position = -1;
		int counter = 0;

		foreach (var resource in toolbars[_primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar]) {
			if (resource != null && resource.uniqueId == info.uniqueId) {
				position = counter;
				break;
			}

			counter++;
		}

		return position;
	}

	/// <summary>
	/// Same search as the overload above, but in the given row.
	/// </summary>
	public int GetInfoSetIndex (ResourceInfo info, int toolbarIndex) {
		int position = -1;
		int counter = 0;

		foreach (var resource in toolbars[toolbarIndex]) {
			if (resource != null && resource.uniqueId == info.uniqueId) {
				position = counter;
				break;
			}

			counter++;
		}

		return position;
	}

	/// <summary>
	/// Returns the first empty slot in the row chosen by the primary flag, or -1 when the row is
	/// full.
	/// </summary>
	public int GetFirstNullIndex () {
		int index = -1;
		for (int i = 0; i < currentEquippedInfos(_primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar).Count; ++i) {
			if (currentEquippedInfos(_primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar)[i] == null) {
				index = i;
				break;
			}
		}

		return index;
	}

	/// <summary>
	/// Scans rows in order and then slots in order, returning (row, slot) as x and y, or (-1, -1)
	/// when every slot is filled.
	/// </summary>
	public Vector2Int GetFirstNullIndexInAllToolbars () {
		for (int i = 0; i < toolbars.Count; i++) {
			for (int j = 0; j < toolbars[i].Count; j++) {
				if (toolbars[i][j] == null) {
					return new Vector2Int(i, j);
				}
			}
		}

		return new Vector2Int(-1, -1);
	}

	public SaveState.ToolbarSettingsData SaveToolbarData () {
		// Empty slots are saved as ResourceInfo.NONE. Each row's variation list is copied, so
		// later edits do not change the saved data.
		return new SaveState.ToolbarSettingsData {
			selectedToolbar = _selectedToolbar,
			selectedToolbarSlot = _selectedIndex,
			primaryToolbarSelected = _primaryToolbarSelected,
			secondaryToolbar = _secondaryToolbar,
			primaryToolbarLocked = _primaryLocked,
			secondaryToolbarLocked = _secondaryLocked,
			toolbars = toolbars.Select((set, i) => new SaveState.ToolbarSaveInfo {
				assignments = set.Select(res => res == null ? ResourceInfo.NONE : res.uniqueId).ToList(),
				assignmentsVariations = new List<int>(toolbarVariationAssignments[i])
			}).ToList()
		};
	}

	public bool IsDifferent (SaveState.ToolbarSettingsData saveData) {
		// Compares only the selected slot and the primary row; the secondary row, the flags and
		// the slot contents are ignored.
		return IsDifferentSelection(saveData.selectedToolbarSlot) || IsDifferentToolbar(saveData.selectedToolbar);
	}

	public bool IsDifferentSelection (int saveSelectedIndex) {
		return _selectedIndex != saveSelectedIndex;
	}

	public bool IsDifferentToolbar (int saveSelectedToolbarIndex) {
		return _selectedToolbar != saveSelectedToolbarIndex;
	}

	public void LoadToolbarData (SaveState.ToolbarSettingsData saveData) {
		// The selection and lock fields are applied even when saveData.toolbars is null.
		_selectedToolbar = saveData.selectedToolbar;
		_selectedIndex = saveData.selectedToolbarSlot;
		_primaryToolbarSelected = saveData.primaryToolbarSelected;
		_secondaryToolbar = saveData.secondaryToolbar;
		_primaryLocked = saveData.primaryToolbarLocked;
		_secondaryLocked = saveData.secondaryToolbarLocked;
		if (saveData.toolbars == null) return;
		Init();
		// Saved rows or slots beyond the current grid are skipped, and slots missing from the save
		// keep their current values. NONE becomes null, and a variation is read only where the
		// saved list is long enough.
		for (int i = 0; i < saveData.toolbars.Count && i < _numToolbars; i++) {
			for (int j = 0; j < saveData.toolbars[i].assignments.Count && j < _toolbarCapacity; j++) {
				int resId = saveData.toolbars[i].assignments[j];
				toolbars[i][j] = resId == ResourceInfo.NONE ? null : SaveState.GetResInfoFromId(resId);
				if (saveData.toolbars[i].assignmentsVariations != null && j < saveData.toolbars[i].assignmentsVariations.Count) toolbarVariationAssignments[i][j] = saveData.toolbars[i].assignmentsVariations[j];
			}
		}
		MarkForRefresh();
	}

	#region Input

	/// <summary>
	/// Empties every slot in the chosen row but leaves that row's variations unchanged.
	/// </summary>
	public void ClearRow (bool primary = true) {
		clearedRow = true;
		int toolbarIndex = primary ? _selectedToolbar : _secondaryToolbar;
		for (int i = 0; i < _toolbarCapacity; i++) toolbars[toolbarIndex][i] = null;
	}

	public void ToggleToolbarLock (bool primary) {
		if (primary) _primaryLocked = !_primaryLocked;
		else _secondaryLocked = !_secondaryLocked;
		toggledLock = true;
	}

	public void CancelDrag () {
		_buffer = null;
	}

	/// <summary>
	/// Returns the previously held item, stores the new one and records the source slot and row,
	/// where -1 means there is no source.
	/// </summary>
	public ResourceInfo SwapBuffer (ResourceInfo newBuffer, int slotRef = -1, int toolbarRef = -1) {
		ResourceInfo tempBuffer = _buffer;
		_buffer = newBuffer;

		_prevSlot = slotRef;
		_prevToolbar = toolbarRef;

		return tempBuffer;
	}

	public void ToggleHotbarMode (bool on, bool fromCraftingMenu = false) {
		_hotbarEditMode = on;
		_fromCraftingMenu = fromCraftingMenu;

		// Leaving edit mode drops any dragged item.
		if (!hotbarEditMode) CancelDrag();

		MarkForRefresh();
	}

	public void SetHoveredResource (ResourceInfo info) {
		_hoveredResource = info;
	}

	#endregion

}
