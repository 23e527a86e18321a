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
	#region Inspector Assigned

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
	[SerializeField] public SettingsManager settingsMenu;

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

	public int saveFileSelectionIndex = 0;
	public int slotSelectionIndex = 0;
	public int slotDisplayed = 0;

	public int preDeleteSlot = -1;
	public int preDeleteSave = -1;

	public List<SlotUI> slotEntries = new List<SlotUI>();
	public List<SaveDescriptionUI> saveEntries = new List<SaveDescriptionUI>();

	public List<SaveState.SaveMetadata> allSaves = null;

	public SaveState.SaveMetadata mostRecentSave = null;

	public bool inSaveColumn = false;

	public bool loading;

    public bool confirmQuitHasFocus
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return default(bool); }
    }
    public bool subMenuOpen
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return default(bool); }
    }

    public bool slotsHasFocus;

	public bool settingsHasFocus;

	public bool friendsHasFocus;

	public bool creditsHasFocus;

	public bool joystickPushed;
	public float joystickStartTime;
	public bool joystickUseShortWait;

	public bool _isLeavingMenu;
	public bool exitedSubmenuThisFrame;

	public bool _isLeavingControllerRemapping;

	public bool refreshedButtonGlyphs;
	#endregion

	#endregion

	#region Monobehaviors
	public void Start()
	{

	}

    public void OnDestroy()
    {

    }

	public void RefreshHiddenButtonState()
	{
		
	}

	public void Update()
	{

	}

	public void LateUpdate()
	{

	}

	public void UpdateInput()
	{

	}

	public void UpdateJoystick()
	{

	}

	public void UpdateButtons()
	{

	}

	public void SetLeavingMenu()
	{

	}

	public void CloseSavesMenu()
	{

	}

	public void CloseSubMenu()
	{

	}

	public void OnControlMapperClosed()
	{

	}

	public void HandleMainMenuCheats()
	{

	}

	#endregion

	#region Game Saves

	public void HighlightSaveFile(int index)
	{
		
	}

	public void HighlightSlot(int index, bool justHighlight = false)
	{

	}

	public void ConfirmSaveSelection()
	{

	}

	public void LoadSave(SaveState.SaveMetadata saveMeta, string replay = null)
	{

	}

	public void LoadReplay(SaveState.SaveMetadata saveMeta, string replayToLoad)
	{
	}

	public void LoadSave(SaveState save)
	{

	}

	public void StartNewGame()
	{

	}

	public void JoinMultiplayerAsClient()
	{

	}

	#endregion

	public void ConfirmMenuSelection()
	{

	}

	public void UpdateMenuSelection()
	{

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

	public void LoadMostRecentSave()
	{

	}

	#endregion

	#region New Game
	public void NewGame()
	{

	}
	#endregion

	#region Main Buttons

	public void OpenSavesList()
	{

	}

	public HashSet<int> indicesToSkip = null;
	public bool showingLoadSaveButtons = false;

	public void OpenCredits()
	{

	}

	public void OpenSettingsList()
	{

	}

	public void OpenFriendsList()
	{

	}

	public void OpenDiscord()
	{

	}

	public void OpenConfirmQuit()
	{

	}

	public void OpenConfirmDeleteSave(SaveState.SaveMetadata md)
	{

	}

	public void OpenLoadReplayData(SaveState.SaveMetadata md)
	{

	}

	#endregion

	#region Load Game Button

	public void HardRefreshSaves()
	{

	}

	public void SelectSaveColumn()
	{

	}

	public void ClearSaveEntries()
	{

	}

	public void ListSavesFromSlot(int slot = -1)
	{

	}

	#endregion

	#region Exit Game
	public void Exit()
	{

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
