/*
 * Runs the main menu: a vertical list of options indexed by MainMenuOptions, keyboard and
 * controller navigation that jumps over hidden options, and submenus for saves, settings, credits,
 * friends, quitting and deleting a save. Start reads the current slot's saves, builds
 * indicesToSkip, wires every item's callbacks and highlights the first visible option. Each Update
 * sends input either to whichever submenu has focus or to menu navigation, and stops once loading
 * or leaving is set. Continue, New Game, loading a save and joining multiplayer hand off to
 * FlowManager and then destroy the menu through SetLeavingMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;

using GameAnalyticsSDK;

using Rewired.Integration.UnityUI;
using Steamworks;

using FMODUnity;
using FMOD.Studio;

public class MainMenuUI : MonoBehaviour
{
	public static MainMenuUI _instance;

	/// <summary>
	/// Builds a bare menu in code when no instance is registered. It makes one MainMenuItem per
	/// option from Continue to ExitGame, each with selection and grayed-out canvas groups and a
	/// label set to the option's name. It also adds the quit and delete-save popups and the
	/// settings, credits and friends views under the same root.
	/// </summary>
	public static MainMenuUI instance
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MainMenuUI").AddComponent<MainMenuUI>();
				// ExitGame is 7, so this sizes the array to 8 slots, one per option; NONE (-1) has
				// no slot.
				_instance.menuSelections = new MainMenuItem[(int)MainMenuOptions.ExitGame + 1];
				for (int i = 0; i < _instance.menuSelections.Length; i++)
				{
					var item = new GameObject(((MainMenuOptions)i).ToString()).AddComponent<MainMenuItem>();
					item.transform.SetParent(_instance.transform);
					item.selectionGroup = new GameObject("Selection").AddComponent<CanvasGroup>();
					item.selectionGroup.transform.SetParent(item.transform);
					item.grayedOutSelectionGroup = new GameObject("GrayedOut").AddComponent<CanvasGroup>();
					item.grayedOutSelectionGroup.transform.SetParent(item.transform);
					item.itemText = item.gameObject.AddComponent<TextMeshProUGUI>();
					item.itemText.text = ((MainMenuOptions)i).ToString();
					item.selectedColor = Color.white;
					item.unselectedColor = Color.gray;
					item.grayedOutColor = new Color(0.25f, 0.25f, 0.25f, 1f);
					_instance.menuSelections[i] = item;
				}
				_instance.confirmQuitSubmenu = new GameObject("ConfirmQuitPopup").AddComponent<ConfirmQuitPopup>();
				_instance.confirmQuitSubmenu.transform.SetParent(_instance.transform);
				_instance.confirmQuitSubmenu.myCanvasGroup = _instance.confirmQuitSubmenu.gameObject.AddComponent<CanvasGroup>();
				_instance.settingsMenu = SettingsMenu.CreateView(_instance.transform);
				_instance.settingsGroup = _instance.settingsMenu.gameObject.AddComponent<CanvasGroup>();
				// The settings view starts invisible; OpenSettingsList raises alpha to 1 and
				// CloseSubMenu sets it back to 0.
				_instance.settingsGroup.alpha = 0f;
				_instance.settingsMenu.InitSettingsUI();
				_instance.creditsMenu = CreditsMenu.CreateView(_instance.transform);
				_instance.friendsMenu = FriendsMenu.CreateView(_instance.transform);
				_instance.deleteSavePopup = new GameObject("DeleteSavePopup").AddComponent<DeleteSavePopup>();
				_instance.deleteSavePopup.transform.SetParent(_instance.transform);
				_instance.deleteSavePopup.myCanvasGroup = _instance.deleteSavePopup.gameObject.AddComponent<CanvasGroup>();
				_instance.deleteSavePopup.text = _instance.deleteSavePopup.gameObject.AddComponent<TextMeshProUGUI>();
			}
			return _instance;
		}
	}

	#region Inspector Assigned

	/// <summary>
	/// Declaration order matters: each value's integer is its index in menuSelections and in
	/// indicesToSkip, and NONE (-1) means no option is highlighted.
	/// </summary>
	public enum MainMenuOptions
	{
		Continue, NewGame, LoadGame, JoinMultiplayer, FriendsList, Settings, Credits, ExitGame, NONE = -1
	}
	public MainMenuOptions menuSelectionIndex = MainMenuOptions.Continue;
	[SerializeField] public SaveDescriptionUI saveEntryPrefab;
	[SerializeField] public RectTransform xfmSaveEntries;
	[SerializeField] public RectTransform saveEntriesContentBounds;
	[SerializeField] public RectTransform saveEntriesViewportBounds;
	[SerializeField] public Scrollbar saveEntriesScrollbar;
	[SerializeField] public ScrollRect saveEntriesScrollRect;
	[SerializeField] public SlotUI slotEntryPrefab;
	[SerializeField] public RectTransform xfmSlotEntries;
	[SerializeField] public RectTransform slotEntriesContentBounds;
	[SerializeField] public RectTransform slotEntriesViewportBounds;
	[SerializeField] public Scrollbar slotEntriesScrollbar;
	[SerializeField] public ScrollRect slotEntriesScrollRect;
	[SerializeField] public List<CanvasGroup> loadSaveButtons = null;
	[SerializeField] public DeleteSavePopup deleteSavePopup;
	[SerializeField] public LoadReplayPopup loadReplayPopup;

	[Space(10)]
	[SerializeField] public MainMenuItem[] menuSelections;

	[Space(10)]
	[SerializeField] public CanvasGroup savesGroup;

	[Space(10)]
	[SerializeField] public CanvasGroup settingsGroup;
	[SerializeField] public SettingsMenu settingsMenu;

	[Space(10)]
	[SerializeField] public CreditsMenu creditsMenu;

	[Space(10)]
	[SerializeField] public FriendsMenu friendsMenu;

	[Space(10)]
	[SerializeField] public ConfirmQuitPopup confirmQuitSubmenu;

    [Space(10)]
    [System.Obsolete]
    [SerializeField] public RectTransform discordButtonXFM;

    [Space(10)]
    [SerializeField] public TextMeshProUGUI versionNum;
	[SerializeField] public CanvasGroup alphaWatermark;

    [SerializeField] public float scrollSpeed;

	[Space(10)]
	[SerializeField] public CanvasGroup communityUpdatesGroup;
	[SerializeField] public TextMeshProUGUI patchNotesTMPro;
	[SerializeField] public TextAsset patchNotes;

	[Space(10)]
	[SerializeField] public TextMeshProUGUI copyrightText;
	[SerializeField] public int currentYear;

	[Space(10)]
	[SerializeField] public TextMeshProUGUI localizationWarning;

	[Header("Mouse-Specific UI")]
	[SerializeField] public CanvasGroup mouseCanvasGroup;
	[SerializeField] public RectTransform mouseCursor;
	[SerializeField] public GraphicRaycaster raycaster;
	[SerializeField] public MouseUICanvas.CursorData cursorData;
	[SerializeField] public CanvasGroup backButtonCG;

	[Space(10)]
	[SerializeField] public RectTransform topLevelRect;

	#endregion

	#region Private Fields

	#region Save State Browser Stuff

	/// <summary>
	/// Indexes allSaves and saveEntries alike; ListSavesFromSlot fills both in the same order, so
	/// one index names the same save in each.
	/// </summary>
	public int saveFileSelectionIndex = 0;
	public int slotSelectionIndex = 0;
	public int slotDisplayed = 0;

	public int preDeleteSlot = -1;
	public int preDeleteSave = -1;

	public List<SlotUI> slotEntries = new List<SlotUI>();
	public List<SaveDescriptionUI> saveEntries = new List<SaveDescriptionUI>();

	/// <summary>
	/// Null until Start runs; after that it is always a list, empty when the current slot has no
	/// timestamp.
	/// </summary>
	public List<SaveState.SaveMetadata> allSaves = null;

	public SaveState.SaveMetadata mostRecentSave = null;

	public bool inSaveColumn = false;

	public bool loading;

    /// <summary>
    /// Read from the popup's own open state rather than a flag here, so opening or hiding the popup
    /// is enough to change focus.
    /// </summary>
    public bool confirmQuitHasFocus
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return confirmQuitSubmenu != null && confirmQuitSubmenu._isOpen; }
    }
    /// <summary>
    /// True while any of the five focus states holds; it blocks main-menu navigation in UpdateInput
    /// and the item callbacks wired in Start.
    /// </summary>
    public bool subMenuOpen
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return slotsHasFocus || settingsHasFocus || friendsHasFocus || creditsHasFocus || confirmQuitHasFocus; }
    }

    public bool slotsHasFocus;

	public bool settingsHasFocus;

	public bool friendsHasFocus;

	public bool creditsHasFocus;

	/// <summary>
	/// Key-repeat state for UpdateJoystick: whether the stick is held, when the last step happened,
	/// and whether the faster repeat interval applies.
	/// </summary>
	public bool joystickPushed;
	public float joystickStartTime;
	public bool joystickUseShortWait;

	/// <summary>
	/// Set together with loading by SetLeavingMenu; either one stops Update and
	/// ConfirmMenuSelection.
	/// </summary>
	public bool _isLeavingMenu;
	public bool exitedSubmenuThisFrame;

	public bool _isLeavingControllerRemapping;

	public bool refreshedButtonGlyphs;
	#endregion

	#endregion

	#region Monobehaviors
	public void Start()
	{
		// A non-null timestamp for the current slot decides whether saves are listed; otherwise an
		// empty list keeps later Count checks valid.
		allSaves = SaveState.GetSlotTimestamp(SaveState.currentSlot) != null ? SaveState.GetAllSaves() : new List<SaveState.SaveMetadata>();
		mostRecentSave = allSaves.Count > 0 ? SaveState.GetMostRecentSave() : null;
		if (confirmQuitSubmenu != null)
		{
			confirmQuitSubmenu.Hide();
		}
		// Must run before the loop below, since each item's Init and callbacks read indicesToSkip.
		RefreshHiddenButtonState();
		for (int i = 0; i < menuSelections.Length; i++)
		{
			// Copied per iteration because the lambdas would otherwise all capture the single loop
			// variable i and see its final value.
			int index = i;
			// The first callback only moves the highlight to this item; the last one also confirms
			// it. Both do nothing if the item is hidden or a submenu has focus.
			menuSelections[i].Init(indicesToSkip.Contains(i), delegate
			{
				if (!indicesToSkip.Contains(index) && !subMenuOpen)
				{
					menuSelectionIndex = (MainMenuOptions)index;
					UpdateMenuSelection();
				}
			}, null, delegate
			{
				if (!indicesToSkip.Contains(index) && !subMenuOpen)
				{
					menuSelectionIndex = (MainMenuOptions)index;
					UpdateMenuSelection();
					ConfirmMenuSelection();
				}
			});
		}
		// Falls back to the first visible option when the stored one is NONE or hidden. Example:
		// with no saves, Continue (0) and LoadGame (2) are hidden, so NewGame (1) is chosen; the
		// loop stops as soon as menuSelectionIndex leaves NONE.
		if (menuSelectionIndex == MainMenuOptions.NONE || indicesToSkip.Contains((int)menuSelectionIndex))
		{
			menuSelectionIndex = MainMenuOptions.NONE;
			for (int i = 0; i < menuSelections.Length && menuSelectionIndex == MainMenuOptions.NONE; i++)
			{
				if (!indicesToSkip.Contains(i))
				{
					menuSelectionIndex = (MainMenuOptions)i;
				}
			}
		}
		UpdateMenuSelection();
	}

    public void OnDestroy()
    {

    }

	/// <summary>
	/// Rebuilds the hidden set from scratch on each call, so calling it again after the saves
	/// change also re-shows options. Continue needs a most recent save and LoadGame needs at least
	/// one save. JoinMultiplayer and FriendsList need FlowManager's multiplayer flag, and
	/// FriendsList, Settings and Credits also need their view. NewGame and ExitGame are never
	/// hidden here.
	/// </summary>
	public void RefreshHiddenButtonState()
	{
		indicesToSkip = new HashSet<int>();
		if (mostRecentSave == null)
		{
			indicesToSkip.Add((int)MainMenuOptions.Continue);
		}
		if (allSaves == null || allSaves.Count == 0)
		{
			indicesToSkip.Add((int)MainMenuOptions.LoadGame);
		}
		if (!FlowManager.instance.showMultiplayerMenus)
		{
			indicesToSkip.Add((int)MainMenuOptions.JoinMultiplayer);
		}
		if (friendsMenu == null || !FlowManager.instance.showMultiplayerMenus)
		{
			indicesToSkip.Add((int)MainMenuOptions.FriendsList);
		}
		if (settingsMenu == null)
		{
			indicesToSkip.Add((int)MainMenuOptions.Settings);
		}
		if (creditsMenu == null)
		{
			indicesToSkip.Add((int)MainMenuOptions.Credits);
		}
	}

	public void Update()
	{
		// Once SetLeavingMenu has run, no further input is read, even before the object is
		// destroyed.
		if (loading || _isLeavingMenu)
		{
			return;
		}
		UpdateInput();
	}

	public void LateUpdate()
	{

	}

	public void UpdateInput()
	{
		// Player 0's Rewired actions are combined with the raw Return and Escape keys, so either
		// source submits or cancels.
		var rewiredPlayer = Rewired.ReInput.players.GetPlayer(0);
		bool submit = rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_Submit) || Input.GetKeyDown(KeyCode.Return);
		bool cancel = rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_Cancel) || Input.GetKeyDown(KeyCode.Escape);
		// Submenu input is checked in priority order: the delete popup first, then quit
		// confirmation, then cancel closing everything, then save-list navigation. The early
		// return keeps the main list from moving underneath.
		if (subMenuOpen)
		{
			if (deleteSavePopup.open)
			{
				if (submit)
				{
					deleteSavePopup.DeleteSave();
				}
				else if (cancel)
				{
					deleteSavePopup.Close();
				}
			}
			else if (confirmQuitHasFocus && submit)
			{
				Exit();
			}
			else if (cancel)
			{
				CloseSubMenu();
			}
			else if (slotsHasFocus)
			{
				UpdateJoystick();
				if (submit)
				{
					ConfirmSaveSelection();
				}
				else if (Input.GetKeyDown(KeyCode.Delete) || rewiredPlayer.GetButtonDown(RewiredConsts.Action.UI_Shortcut_1))
				{
					// Opens deletion for the highlighted save; the Delete key or the first
					// shortcut action triggers it.
					OpenConfirmDeleteSave(allSaves[saveFileSelectionIndex]);
				}
			}
			return;
		}
		UpdateJoystick();
		if (submit)
		{
			ConfirmMenuSelection();
		}
	}

	public void UpdateJoystick()
	{
		// Arrow keys and W/S override the stick axis with full deflection, up being positive.
		float vertical = Rewired.ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.UI_Vertical_Primary);
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
		{
			vertical = 1f;
		}
		else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
		{
			vertical = -1f;
		}
		// Below half deflection the stick counts as released, which resets the repeat so the next
		// push moves at once.
		if (Mathf.Abs(vertical) < 0.5f)
		{
			joystickPushed = false;
			return;
		}
		// Repeat timing: the first push moves immediately, holding waits 0.45 s for the second
		// step, then steps every 0.1 s. Example: a push at t=0 moves; t=0.2 is ignored; t=0.45
		// moves and switches to the short wait; t=0.55 moves again.
		if (joystickPushed && Time.time - joystickStartTime < (joystickUseShortWait ? 0.1f : 0.45f))
		{
			return;
		}
		joystickUseShortWait = joystickPushed;
		joystickPushed = true;
		joystickStartTime = Time.time;
		// Up means a lower index, which is higher on the list.
		int step = vertical > 0f ? -1 : 1;
		if (slotsHasFocus)
		{
			// Clamped instead of wrapped, so the save list stops at its ends. Saves focus stays on
			// only while at least one save exists, because SelectSaveColumn closes it otherwise.
			HighlightSaveFile(Mathf.Clamp(saveFileSelectionIndex + step, 0, allSaves.Count - 1));
			return;
		}
		int index = (int)menuSelectionIndex;
		do
		{
			// Adding Length before the modulo keeps the result non-negative: from Continue (0)
			// with step -1 and 8 items, (0 - 1 + 8) % 8 = 7, ExitGame. The loop passes over hidden
			// options and halts if it gets back to the starting index.
			index = (index + step + menuSelections.Length) % menuSelections.Length;
		}
		while (indicesToSkip.Contains(index) && index != (int)menuSelectionIndex);
		menuSelectionIndex = (MainMenuOptions)index;
		UpdateMenuSelection();
	}

	public void UpdateButtons()
	{

	}

	public void SetLeavingMenu()
	{
		// Both flags are set before Destroy because destruction is deferred to the end of the
		// frame, and they stop Update and ConfirmMenuSelection from acting in the meantime.
		_isLeavingMenu = true;
		loading = true;
		Destroy(gameObject);
	}

	/// <summary>
	/// With leaveGame true, FlowManager loads the main menu first; in either case the component is
	/// re-enabled so Update runs again.
	/// </summary>
	public void Open(bool leaveGame)
	{
		if (leaveGame)
		{
			FlowManager.LoadMainMenu();
		}
		enabled = true;
	}

	public void CloseSavesMenu()
	{
		slotsHasFocus = false;
		ClearSaveEntries();
	}

	/// <summary>
	/// Closes every submenu whose focus flag is set rather than just the top one, clearing each
	/// flag so subMenuOpen turns false.
	/// </summary>
	public void CloseSubMenu()
	{
		if (confirmQuitHasFocus)
		{
			confirmQuitSubmenu.Hide();
		}
		if (settingsHasFocus)
		{
			settingsMenu.Close();
			settingsGroup.alpha = 0f;
			settingsHasFocus = false;
		}
		if (creditsHasFocus)
		{
			creditsMenu.Close();
			creditsHasFocus = false;
		}
		if (friendsHasFocus)
		{
			friendsMenu.Close();
			friendsHasFocus = false;
		}
		if (slotsHasFocus)
		{
			CloseSavesMenu();
		}
	}

	public void OnControlMapperClosed()
	{

	}

	public void HandleMainMenuCheats()
	{

	}

	#endregion

	#region Game Saves

	/// <summary>
	/// Only records the index and logs it; the index must be within allSaves.
	/// </summary>
	public void HighlightSaveFile(int index)
	{
		saveFileSelectionIndex = index;
		Debug.Log("[MainMenuUI] save " + allSaves[index].time + " selected");
	}

	public void HighlightSlot(int index, bool justHighlight = false)
	{

	}

	public void ConfirmSaveSelection()
	{
		// Uses saveEntries rather than allSaves, relying on the two lists being parallel.
		LoadSave(saveEntries[saveFileSelectionIndex].mySave);
	}

	/// <summary>
	/// A null result from LoadFileData logs the path and leaves the menu open; otherwise the loaded
	/// state goes to the other overload.
	/// </summary>
	public void LoadSave(SaveState.SaveMetadata saveMeta, string replay = null)
	{
		var save = SaveState.LoadFileData(saveMeta, replay);
		if (save == null)
		{
			Debug.LogError("[MainMenuUI] could not load " + saveMeta.absolutePath);
			return;
		}
		LoadSave(save);
	}

	public void LoadReplay(SaveState.SaveMetadata saveMeta, string replayToLoad)
	{
	}

	public void LoadSave(SaveState save)
	{
		// The null-conditional keeps a save without metadata from throwing here.
		Debug.Log("[MainMenuUI] loading " + save.metadata?.worldName);
		FlowManager.LoadSaveGame(save);
		SetLeavingMenu();
	}

	public void StartNewGame()
	{
		Debug.Log("[MainMenuUI] new game");
		FlowManager.StartNewGame();
		SetLeavingMenu();
	}

	public void JoinMultiplayerAsClient()
	{
		Debug.Log("[MainMenuUI] join multiplayer");
		FlowManager.JoinGameAsClient();
		SetLeavingMenu();
	}

	#endregion

	public void ConfirmMenuSelection()
	{
		// Hidden options cannot be confirmed even if highlighted, for example LoadGame after its
		// last save is deleted; NONE matches no case and does nothing.
		if (loading || _isLeavingMenu || indicesToSkip.Contains((int)menuSelectionIndex))
		{
			return;
		}
		switch (menuSelectionIndex)
		{
			case MainMenuOptions.Continue:
				LoadMostRecentSave();
				break;
			case MainMenuOptions.NewGame:
				StartNewGame();
				break;
			case MainMenuOptions.LoadGame:
				OpenSavesList();
				break;
			case MainMenuOptions.JoinMultiplayer:
				JoinMultiplayerAsClient();
				break;
			case MainMenuOptions.FriendsList:
				OpenFriendsList();
				break;
			case MainMenuOptions.Settings:
				OpenSettingsList();
				break;
			case MainMenuOptions.Credits:
				OpenCredits();
				break;
			case MainMenuOptions.ExitGame:
				OpenConfirmQuit();
				break;
		}
	}

	public void UpdateMenuSelection()
	{
		for (int i = 0; i < menuSelections.Length; i++)
		{
			// Exactly one item is selected, or none when the index is NONE.
			menuSelections[i].Select(i == (int)menuSelectionIndex);
		}
		Debug.Log("[MainMenuUI] " + menuSelectionIndex + " selected");
	}

	#region Popup Warning Message
	[Header("Alpha Save Warning")]
	[SerializeField, TextArea] public string warningMessage;
    [SerializeField] public CanvasGroup messageCG;
	[SerializeField] public TextMeshProUGUI messageTMPro;

	public bool showingWarningPopup = false;

	public void SetWarningMessage()
	{

	}

	public void DismissWarningMessage()
	{

	}
	#endregion

	#region Version Updates
	public void RefreshVersionNumber()
	{

	}

	public void RefreshCopyrightText()
	{

	}

	public void RefreshLocalization()
	{

	}
	#endregion

	#region Continue Most Recent Save

	/// <summary>
	/// Continue goes through the metadata overload of LoadSave with no replay.
	/// </summary>
	public void LoadMostRecentSave()
	{
		if (mostRecentSave != null)
		{
			LoadSave(mostRecentSave);
		}
	}

	#endregion

	#region New Game
	public void NewGame()
	{

	}
	#endregion

	#region Main Buttons

	/// <summary>
	/// Focus is set before listing so that SelectSaveColumn can drop it again right away when the
	/// slot has no saves.
	/// </summary>
	public void OpenSavesList()
	{
		slotsHasFocus = true;
		ListSavesFromSlot();
		SelectSaveColumn();
	}

	/// <summary>
	/// Built by RefreshHiddenButtonState during Start; navigation, confirmation and the item
	/// callbacks all read it and need it built first.
	/// </summary>
	public HashSet<int> indicesToSkip = null;
	public bool showingLoadSaveButtons = false;

	public void OpenCredits()
	{
		creditsHasFocus = true;
		creditsMenu.Open();
	}

	public void OpenSettingsList()
	{
		settingsHasFocus = true;
		settingsGroup.alpha = 1f;
		settingsMenu.Open();
	}

	public void OpenFriendsList()
	{
		friendsHasFocus = true;
		friendsMenu.Open(true);
	}

	public void OpenDiscord()
	{

	}

	/// <summary>
	/// No focus flag is set here; confirmQuitHasFocus follows the popup's own state.
	/// </summary>
	public void OpenConfirmQuit()
	{
		confirmQuitSubmenu.Open();
		Debug.Log("[MainMenuUI] quit the game?");
	}

	public void OpenConfirmDeleteSave(SaveState.SaveMetadata md)
	{
		// HardRefreshSaves is handed to the popup as its second argument.
		deleteSavePopup.Open(md, HardRefreshSaves);
		Debug.Log("[MainMenuUI] delete the save " + md.time + "?");
	}

	public void OpenLoadReplayData(SaveState.SaveMetadata md)
	{

	}

	#endregion

	#region Load Game Button

	/// <summary>
	/// Order matters: the saves list is rebuilt first, then the most recent save and the hidden set
	/// are derived from it. Last, the highlight resets to the first save, or the saves view closes
	/// if none remain. Example: deleting the only save empties allSaves, hides Continue and
	/// LoadGame and closes the list.
	/// </summary>
	public void HardRefreshSaves()
	{
		ListSavesFromSlot();
		mostRecentSave = allSaves.Count > 0 ? SaveState.GetMostRecentSave() : null;
		RefreshHiddenButtonState();
		SelectSaveColumn();
	}

	public void SelectSaveColumn()
	{
		if (allSaves.Count > 0)
		{
			HighlightSaveFile(0);
		}
		else
		{
			CloseSavesMenu();
		}
	}

	/// <summary>
	/// Destroys each entry's GameObject before clearing the list, so no entry objects are left
	/// behind.
	/// </summary>
	public void ClearSaveEntries()
	{
		foreach (SaveDescriptionUI desc in saveEntries)
		{
			Destroy(desc.gameObject);
		}
		saveEntries.Clear();
	}

	public void ListSavesFromSlot(int slot = -1)
	{
		ClearSaveEntries();
		// Same rule as Start for deciding whether the current slot has saves.
		allSaves = SaveState.GetSlotTimestamp(SaveState.currentSlot) != null ? SaveState.GetAllSaves() : new List<SaveState.SaveMetadata>();
		foreach (var save in allSaves)
		{
			// One entry per save, named after its file and parented to the menu, added in the same
			// order as allSaves.
			var entry = new GameObject(save.fileName).AddComponent<SaveDescriptionUI>();
			entry.transform.SetParent(transform);
			entry.mySave = save;
			saveEntries.Add(entry);
		}
		Debug.Log("[MainMenuUI] " + allSaves.Count + " saves");
	}

	#endregion

	#region Exit Game
	public void Exit()
	{
		// Application.Quit ends the player; in the Unity editor it has no effect.
		Application.Quit();
	}
	#endregion

	#region Event Handlers

	public void OnScreenSizeChanged()
	{

	}

	public void HandleControllerChanged()
	{

	}

	public void OnLocalizationWarningClicked()
	{

	}

	#endregion
}
