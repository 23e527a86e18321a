using System;
using System.Collections.Generic;
using UnityEngine;
using UI;
using UnityEngine.EventSystems;
using System.Linq;
using GameAnalyticsSDK;
using Rewired;

public partial class PlayerToolbar : MonoBehaviour {
	public ToolbarUI ui;

	public int _numToolbars;
	public int numToolbars {
		get { return _numToolbars; }
	}

	public int _toolbarCapacity;

	public int toolbarCapacity {
		get { return _toolbarCapacity; }
	}

	public List<List<ResourceInfo>> toolbars;
	public List<List<int>> toolbarVariationAssignments;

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
	public int _prevSlot;
	public int _prevToolbar;

	public ResourceInfo _buffer;

	public ResourceInfo buffer {
		get {
			return _buffer;
		}
	}

	public bool clearedRow;
	public bool toggledLock;
	public bool wasToolMode;
	public bool wasBuildMode;

	public ResourceInfo selectedInfo {
		get {
			return GetResource(_selectedIndex);
		}
	}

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

	public bool ToolbarFilter (ResourceInfo info) {
		if (_primaryToolbarSelected || hotbarEditMode) return true;

		if (info == null) return true;
		if (info is EquippableResourceInfo) {
			if (Player.instance != null && Player.instance.hasToolbarLock && Player.instance.toolbarUnlockInfo.id == info.uniqueId)
				return false; 
			return true;
		}
		return false;
	}

	public void LateUpdate () {
		Init();
		ProcessInput();
		RefreshSelectedInfo();
		if (needsRefresh) Refresh();
		ProcessToolbarMovement();
		UpdateHUD();
	}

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
		if (ui != null && ui.isUp && ui.mode == ToolbarUI.Mode.Select) {
			if (ui.hovered != null) {
				_hoveredResource = ui.hovered.info;
			}
		}
	}

	public void UpdateHUD () {
	}

	public void RefreshToolbars () {
		toolbars.Clear();
		for (int i = 0; i < _numToolbars; i++) toolbars.Add(new List<ResourceInfo>());
	}

	public bool _hidingShortcut;
	public bool hidingShortcut {
		get {
			return false;
		}
	}

	public void ProcessInput () {
		if (Player.HasOtherPlayerAuthority()) return;

		if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
			if (Input.mouseScrollDelta.y != 0f) _primaryToolbarSelected = true;
			
			if (InputHandler.instance.input.GetButtonDown("Lower Toolbar")) {
				_primaryToolbarSelected = false;
			}
			if (InputHandler.instance.input.GetButtonDown("Higher Toolbar")) {
				_primaryToolbarSelected = true;
			}
		}
	
		if (!hotbarEditMode && _primaryToolbarSelected) {
			if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
				if (Input.mouseScrollDelta.y < 0f) Select(_selectedIndex+1);
				if (Input.mouseScrollDelta.y > 0f) Select(_selectedIndex-1);
			} else if (ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick) {
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") < 0f) Select(_selectedIndex+1);
				else if (InputHandler.instance.input.GetAxis("D-Pad Vertical") > 0f) Select(_selectedIndex-1);
			}
		}
		
		if (!hotbarEditMode && !_primaryToolbarSelected) {
			if (ReInput.controllers.GetLastActiveController() != null && ReInput.controllers.GetLastActiveController().type == ControllerType.Keyboard) {
				if (Input.mouseScrollDelta.y < 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar + 1, 0, _numToolbars - 1);
				if (Input.mouseScrollDelta.y > 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar - 1, 0, _numToolbars - 1);
			} else if (ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick) {
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") < 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar + 1, 0, _numToolbars - 1);
				if (InputHandler.instance.input.GetAxis("D-Pad Vertical") > 0f) _secondaryToolbar = WrapWithinRange(_secondaryToolbar - 1, 0, _numToolbars - 1);
			}
		}
		
		if (_hoveredResource != null && InputHandler.instance.input.GetButtonDown("Hide Shortcut")) {
			if (InputHandler.instance.input.GetAxis("Ctrl") > 0f) {
				if (_hoveredResource is MasterItemResourceInfo) {
					if (DevConsole.instance.adjustLootDropRatesA.Contains(_hoveredResource.uniqueId)) DevConsole.instance.adjustLootDropRatesA.RemoveValueAll(_hoveredResource.uniqueId);
					else {
						DevConsole.instance.adjustLootDropRatesA.Add(_hoveredResource.uniqueId);
						DevConsole.instance.adjustLootDropRatesB.RemoveValueAll(_hoveredResource.uniqueId);
					}


				} else {
					if (ResourceDisplay.main.blacklistedInfos.Contains(_hoveredResource.shortcutIndex)) ResourceDisplay.main.blacklistedInfos.Remove(_hoveredResource.shortcutIndex);
					else ResourceDisplay.main.blacklistedInfos.Add(_hoveredResource.shortcutIndex);

					ResourceDisplay.main.Refresh();
				}
			} else {
				if (_hoveredResource is MasterItemResourceInfo) {
					if (DevConsole.instance.adjustLootDropRatesB.Contains(_hoveredResource.uniqueId)) DevConsole.instance.adjustLootDropRatesB.RemoveValueAll(_hoveredResource.uniqueId);
					else {
						DevConsole.instance.adjustLootDropRatesB.Add(_hoveredResource.uniqueId);
						DevConsole.instance.adjustLootDropRatesA.RemoveValueAll(_hoveredResource.uniqueId);
					}
				}
			}
		}
	}

	public bool CanScrollToolbar () {
		if (CraftingMenu.main.open) return false;
		Crate crate = Crate.GetClosestCrateInRange(Player.instance);
		if (InventoryManager.main.opened) return false;
		if (crate) return false;
		if (Player.inPost) return false;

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
		_hidingShortcut = !hidingShortcut;
		_timePutAway = Time.time;
	}
	public void CancelHidingShortcut () {
		_hidingShortcut = false;
		_timePutAway = -10f;
	}

	public void Select (int index, bool showArrow = false, int toolbar = -1) {
		if (toolbar != -1) SelectHotBarSlot(toolbar);
		_selectedIndex = WrapWithinRange(index, 0, _toolbarCapacity - 1, true);

		clearedRow = false;
		toggledLock = false;
	}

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
		needsRefresh = true;
	}

	public void Refresh () {
		needsRefresh = false;
	}

	public void RefreshSelectedSlot () {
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
		List<ResourceInfo> selectedToolbar = toolbars[isPrimary ? _selectedToolbar : _secondaryToolbar];

		var resourceInfo = SaveState.GetResInfoFromId(resId);
		selectedToolbar[index] = resourceInfo;
		// If we are assigning a universal/derivative resInfo, make it the selectedInfoVariation
		var resInfoOriginal = SaveState.GetResInfoFromId(resourceInfo.Info().originalVariant.Info().id);
		int originalIdx = resInfoOriginal.outits.FindIndex(a => a.res.Info().id == selectedToolbar[index].Info().id);
		if (originalIdx != -1)
			toolbarVariationAssignments[isPrimary ? _selectedToolbar : _secondaryToolbar][index] = originalIdx;
	}

	public void SetToolbarKey (int index, ResourceInfo info, bool overrideLock = true) {
		SetToolbarKey(index, _primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar, info, overrideLock);
	}

	public void SetToolbarKey (int index, int toolbarIndex, ResourceInfo info, bool overrideLock = true) {
		if (Player.HasAuthority() && (overrideLock || (!ForceLockToolbarChecker.ForcedLockWithPlayerRestriction() && (toolbarIndex == _selectedToolbar ? !_primaryLocked : !_secondaryLocked)))) {
			foreach (var i in toolbars.SelectMany(j => j.Where(k => k is EquippableResourceInfo && !(k is BlueprintResourceInfo) && k.uniqueId == info.uniqueId))) {
				i.equipped = false;
			}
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
		return toolbars[_primaryToolbarSelected ? _selectedToolbar : _secondaryToolbar][index];
	}


	public void TryEquipResource (ResourceInfo info) {
		if (!Player.instance.ignoreInventoryLimit && (Player.instance.tutorialMode || (Player.inPost && Player.instance.hp + 1 > Player.instance.GetMaxHp()))) return;

		if (info is CraftableResourceInfo && info.Info().autoQueue != -1) {
			int slot = GetFirstNullIndex();
			if (slot != -1) SetToolbarKey(slot, info);
			return;
		}

		if (info is EquippableResourceInfo && info.Info().autoQueue != -1) {
			int index = GetInfoSetIndex(info);
			if (index == -1) {
				int slot = GetFirstNullIndex();
				if (slot != -1) SetToolbarKey(slot, info); //add to slot
			} else SetToolbarKey(index, info); //remove from toolbar
			return;
		}

		if (Player.instance.health <= 0f) return;

		if (((EquippableResourceInfo)info).Info().offerManager == LootSpawner.Reward.Source.None) {
			if (!InventoryManager.main.storage.AllContainers().Any(inv => inv.open) && !CraftingMenu.main.open) {
				if (UnlockWorkbenchProgress.me.attachedWorkbench != null || CraftAtWorkbench.VerifyCraftRest(info as CraftableResourceInfo)) {
					if (InventoryManager.main.UpdateOrder(info, true) > 0) Player.instance.OnEquipResource(info.uniqueId);
				} else Player.instance.SendNotify("craftRestriction");
			}
		} else if (info is BlueprintResourceInfo) {
			HandheldSingleton.instance.ToggleInventory(true);
		}
	}

	public bool HasResourceEquipped (ResourceInfo info) {
		var tier1Check = info as Tier1ModifiedResourceInfo;
		foreach (var set in toolbars) {
			foreach (var item in set) {
				if (item == null) continue;
				if (item.uniqueId == info.uniqueId) return true;
				if (tier1Check != null && item.uniqueId == tier1Check.originalVariant.id) return true;
				var tier1CheckItem = item as Tier1ModifiedResourceInfo;
				if (tier1CheckItem != null && tier1CheckItem.universal == info.universal) return true;
			}
		}
		return false;
	}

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
		return new SaveState.ToolbarSettingsData {
			selectedToolbarLoad = _selectedToolbar,
			selectedIndex = _selectedIndex,
			primaryToolbarSelected = _primaryToolbarSelected
		};
	}

	public bool IsDifferent (SaveState.ToolbarSettingsData saveData) {
		return IsDifferentSelection(saveData.selectedIndex) || IsDifferentToolbar(saveData.selectedToolbarLoad);
	}

	public bool IsDifferentSelection (int saveSelectedIndex) {
		return _selectedIndex != saveSelectedIndex;
	}

	public bool IsDifferentToolbar (int saveSelectedToolbarIndex) {
		return _selectedToolbar != saveSelectedToolbarIndex;
	}

	public void LoadToolbarData (SaveState.ToolbarSettingsData saveData) {
		_selectedToolbar = saveData.selectedToolbarLoad;
		_selectedIndex = saveData.selectedIndex;
		_primaryToolbarSelected = saveData.primaryToolbarSelected;
	}

	#region Input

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

		if (!hotbarEditMode) CancelDrag();

		MarkForRefresh();
	}

	public void SetHoveredResource (ResourceInfo info) {
		_hoveredResource = info;
	}

	#endregion

}
