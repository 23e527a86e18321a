using Rewired;
using Rewired.UI.ControlMapper;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#if MIRROR
using Mirror;
#endif

public class PauseMenu : UIMenu
{

	public enum PauseMenuOptions
	{
		Resume = 0,
		SaveGame = 1,
		LoadGame = 2,
		Controls = 3,
		Settings = 4,
		Respawn = 5,
		FriendsList = 6,
		MainMenu = 7,
		ExitGame = 8
	}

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
	[SerializeField] public DeleteSavePopup deleteSavePopup;
	[SerializeField] public List<CanvasGroup> loadSaveButtons;
	[SerializeField] public CanvasGroup pauseReminder;

	[Space(10)]
	[SerializeField] public CanvasGroup savesGroup;

	[SerializeField]
	public CanvasGroup settingsGroup;

	[SerializeField] public SettingsMenu _settingsMenu;
	[SerializeField] public FriendsMenu _friendsMenu;
	
	public SettingsMenu settingsMenu => _settingsMenu ? _settingsMenu : GetComponentInChildren<SettingsMenu>();
	
	[Space(10)]
	[SerializeField]
	public CanvasGroup controlsGroup;
	[SerializeField] public CanvasGroup mkbControlsCG;
	[SerializeField] public CanvasGroup controllerControlsCG;

	[Space(10), SerializeField]
	public CanvasGroup sidebarGroup;

	[Space(10)]
	[SerializeField]
	public MainMenuItem[] menuSelections;

	[Space(10), SerializeField]
	public TextMeshProUGUI versionNum;
	[SerializeField] public float scrollSpeed;

	[Header("Save Game Confirmation")]
	[SerializeField]
	public CanvasGroup saveConformCanvasGroup;
	[SerializeField] public TextMeshProUGUI saveConfirmText;

	[Space(10), SerializeField]
	public ConfirmQuitPopup confirmQuitSubmenu;
	
	[Header("Mouse-Specific UI")]
	[SerializeField]
	public CanvasGroup mouseCanvasGroup;
	[SerializeField] public CanvasGroup backButtonCG;
	public bool paused => _isOpen;

	[System.NonSerialized] public bool _isOpen;
	public bool subMenuOpen => settingsGroup.alpha == 1.0f || controlsGroup.alpha == 1.0f;
	public bool loading;
	public int menuSelectionIndex;
	public int saveFileSelectionIndex;
	public int slotSelectionIndex;
	public int slotDisplayed;
	public int preDeleteSlot;
	public int preDeleteSave;
	public List<SlotUI> slotEntries;
	public List<SaveDescriptionUI> saveEntries;
	public List<SaveState.SaveMetadata> allSaves;
	public SaveState.SaveMetadata mostRecentSave;
	public bool inSaveColumn;
	public float targetScrollPos;


	[System.NonSerialized] public bool slotsHasFocus;

	[System.NonSerialized] public bool settingsHasFocus;

	[System.NonSerialized] public bool controlsHasFocus;

	[System.NonSerialized] public bool codeEntryHasFocus;
	[System.NonSerialized] public bool friendsHasFocus;
	[System.NonSerialized] public uint lastSaveUpdateTime;

	public bool showingLoadSaveButtons;
	public bool joystickPushed;
	public float joystickStartTime;
	public float joystickLongWait;
	public float joystickShortWait;
	public bool joystickUseShortWait;
	public float joystickThreshold = 0.5f;
	public bool hideSelectionForMouse;
	public bool submenuJustClosed;
    public bool _controlRemappingJustClosed = false;

    public bool pauseJustOpened;
	public System.Collections.Generic.HashSet<int> indecesToskip;
	public bool logging;
	public InputHandler inputHandler => InputHandler.instance;
	
	public override void Start()
	{
		base.Start();

		ReInput.ControllerConnectedEvent += OnControllerStatusChanged;
		ReInput.ControllerDisconnectedEvent += OnControllerStatusChanged;
		
		indecesToskip = new HashSet<int>();
		
		RefreshHiddenButtons();
	}

	public void OnDestroy()
	{
		ReInput.ControllerConnectedEvent -= OnControllerStatusChanged;
		ReInput.ControllerDisconnectedEvent -= OnControllerStatusChanged;
	}

	private void OnControllerStatusChanged(ControllerStatusChangedEventArgs args)
	{
		HandleControllerChanged();
	}

	public void HandleControllerChanged()
	{
		if(_controlRemappingJustClosed && ReInput.controllers.joystickCount == 0) return;

		RefreshHiddenButtons();
		
		mouseCanvasGroup.gameObject.SetActive(ReInput.controllers.joystickCount <= 0);
		
		backButtonCG.alpha = ReInput.controllers.joystickCount <= 0 ? 1 : 0;
	}

	public void RefreshHiddenButtons()
	{
		for (int i = 0; i < menuSelections.Length; i++)
		{
			if (i == (int)PauseMenuOptions.Respawn)
			{
#if COOP
				if (NetworkServer.active)
				{
					menuSelections[i].canvasGroup.alpha = 1;
					menuSelections[i].canvasGroup.interactable = true;
				}
				else
				{
					menuSelections[i].canvasGroup.alpha = 0;
					menuSelections[i].canvasGroup.interactable = false;
				}
#endif
				menuSelections[i].gameObject.SetActive(true);
			}
			else if (i == (int)PauseMenuOptions.SaveGame)
			{
				menuSelections[i].gameObject.SetActive(true);
			}
			else if (indecesToskip.Contains(i))
			{
				menuSelections[i].gameObject.SetActive(false);
			}
			else
			{
				menuSelections[i].gameObject.SetActive(true);
			}
		}
	}
	
	public void UpdateSaves(bool force = false)
	{
		Debug.Log("Updating saves. Metadata play time: " + (uint)SaveState.GetMostRecentSave().playTime + ", last save time: " + lastSaveUpdateTime);
		
		if (lastSaveUpdateTime >= (uint)SaveState.GetMostRecentSave().playTime)
			return;
		
		lastSaveUpdateTime = (uint)SaveState.GetMostRecentSave().playTime;
		
		RectTransform rect = saveFileSelectionIndex < saveEntries.Count ? saveEntries[saveFileSelectionIndex].transform as RectTransform : null;
		if (force)
			HardRefreshSaves();
		else
			SoftRefresh();
		mostRecentSave = allSaves.First();
	}

	public void HighlightSaveFile(int index)
	{
		inSaveColumn = true;
		saveEntries[saveFileSelectionIndex].Deselect();
		saveFileSelectionIndex = index;
		saveEntries[saveFileSelectionIndex].Select();
	}

	public void HighlightSlot(int index, bool justHighlight = false)
	{
		if (slotSelectionIndex != index)
		{
			slotEntries[slotSelectionIndex].ToggleHighlight(false);
			slotEntries[index].ToggleHighlight(true);
			slotSelectionIndex = index;

			if (allSaves.Count > 1 && !justHighlight)
			{
				SelectSaveColumn();
				slotDisplayed = index;
				StartCoroutine("HighlightFirstSave");
			}
		}
	}

	public void SelectSaveColumn()
	{
		inSaveColumn = true;
		targetScrollPos = 0;
		saveFileSelectionIndex = 0;
		if (!(saveEntries.Count > 0))
			return;
		saveEntries.ForEach(m => m.Deselect());
		saveEntries[0].Select();
	}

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
		bool destroyStuff = false;
		if (saveEntries.Count > 0)
		{
			saveEntries.ForEach(m => m.Deselect ());
			destroyStuff = true;
		}
		if (slot == -1)
			slot = SaveState.loadedSlot;
		StartCoroutine("ListSaveFilesCoroutine", (!destroyStuff));
	}

	public void UpdateJoystick()
	{
		// Bypassing the FMOD TimelineDelay so the joystick is usable in menus while the game is "paused"
		long deltaTime = (long)(Time.realtimeSinceStartup * System.TimeSpan.TicksPerSecond);
		System.TimeSpan ts = new System.TimeSpan(deltaTime);

		float joyY = ReInput.players.GetPlayer(0).GetAxisRaw("Menu Move Vertical");
		
		if (Mathf.Abs(joyY) < joystickThreshold)
		{
			joystickPushed = false;
			joystickUseShortWait = false;
		}
		else if (!joystickPushed)
		{
			joystickStartTime = (float)ts.TotalSeconds;
			joystickPushed = true;
		}
		else if ((float)ts.TotalSeconds > joystickStartTime + joystickLongWait && !joystickUseShortWait)
		{
			joystickUseShortWait = true;
			joystickStartTime = (float)ts.TotalSeconds - joystickShortWait;
			
			if (joyY < 0)
				PopDownMenuSelection();
			else
				PopUpMenuSelection();
		}
		else if (joystickUseShortWait && (float)ts.TotalSeconds > joystickStartTime + joystickShortWait)
		{
			joystickStartTime = (float)ts.TotalSeconds - joystickShortWait;
			
			if (Mathf.Sign(joyY) < 0)
				PopDownMenuSelection();
			else
				PopUpMenuSelection();
		}
	}

	public void PopUpMenuSelection()
	{
		do
		{
			menuSelectionIndex = (menuSelectionIndex - 1 + menuSelections.Length) % menuSelections.Length;
		}
		while (indecesToskip.Contains(menuSelectionIndex));
	}

	public void PopDownMenuSelection()
	{
		do
		{
			menuSelectionIndex = (menuSelectionIndex + 1) % menuSelections.Length;
		}
		while (indecesToskip.Contains(menuSelectionIndex));
	}

	public void UpdateBack(bool show)
	{
		backButtonCG.alpha = show || ReInput.controllers.joystickCount <= 0 ? 1 : 0;
	}

	public void UpdateButtons()
	{
		if (loading)
		{
			foreach (CanvasGroup cg in loadSaveButtons)
			{
				cg.alpha = 0;
				cg.blocksRaycasts = false;
			}
			return;
		}
		if (savesGroup.alpha == 1f && saveEntries != null && allSaves != null && allSaves.Count > 0 && controlsHasFocus == false)
		{
			pauseReminder.alpha = 1f;
			if (hideSelectionForMouse)
			{
			}
			else if (inSaveColumn && savesGroup.GetComponent<RectMask2D>().padding.x < 0f)
			{
				float targetOffset = -((savesGroup.transform as RectTransform).rect.width * 0.2f) + 5f;
				(savesGroup.GetComponent<RectMask2D>()).padding = Vector4.Lerp(new Vector4(-targetOffset, 0f, 0, 0), new Vector4(targetOffset, 0, 0, 0), 0.5f);
			}
			else if (!inSaveColumn && slotSelectionIndex < slotEntries.Count && slotEntries[slotSelectionIndex].GetComponent<RectMask2D>().padding.x > 0f)
			{
				float targetOffset2 = (savesGroup.transform as RectTransform).rect.width * 0.2f;
				(savesGroup.GetComponent<RectMask2D>()).padding = Vector4.Lerp(new Vector4(targetOffset2, 0f, 0, 0), new Vector4(-targetOffset2, 0, 0, 0), 0.5f);
			}
			SaveState.SaveMetadata currentSaveFile = allSaves[saveFileSelectionIndex];
			string timestamp = (currentSaveFile.time == "empty") ? currentSaveFile.time : (currentSaveFile.time + currentSaveFile.worldName);
			return;
		}
		pauseReminder.alpha = 0f;
	}

	public void Open()
	{
		_isOpen = true;
		UIManager.instance.pauseMenu.gameObject.SetActive(true);
		UIManager.instance.pauseMenu.savesGroup.alpha = 1f;
		UIManager.instance.pauseMenu.settingsGroup.alpha = 0f;
		UIManager.instance.pauseMenu.controlsGroup.alpha = 0f;
		UIManager.instance.pauseMenu.confirmQuitSubmenu.Hide();
		UpdateSaves();
		SelectSaveColumn();
		pauseJustOpened = true;
		settingsMenu.InitSettingsUI();
		_isOpen = true;
	}

	public void Close()
	{
		_isOpen = false;
		UIManager.instance.pauseMenu.gameObject.SetActive(false);
		Time.timeScale = 1;
		Cursor.visible = false;
	}

	public void ConfirmSaveSelection()
	{
	}

	public void ConfirmMenuSelection()
	{
		switch (menuSelectionIndex)
		{
			case 0:
				UIManager.instance.CloseMenu(this);
				break;
			case 1:
				SaveState.AutoSave();
				break;
			case 2:
				break;
			case 3:
				OpenControlMapper();
				break;
			case 4:
				OpenSettings();
				break;
			case 5:
				break;
			case 6:
				_friendsMenu.Open(false);;
				break;
			case 7:
				if (confirmQuitSubmenu._isOpen)
					FlowManager.QuitToMainMenu(true);
				else
					confirmQuitSubmenu.Open();
				break;
			case 8:
				confirmQuitSubmenu.Open();
				break;
		}
	}

	public void CloseSavesMenu()
	{
		savesGroup.alpha = 0f;
		StartCoroutine(ConfirmSaveAnim(saveEntries[saveFileSelectionIndex].mySave.time));
	}

	public void CloseSubMenu()
	{
		submenuJustClosed = true;
		if (settingsHasFocus)
		{
			settingsMenu.Close();
			settingsHasFocus = false;
		}
		settingsGroup.alpha = 0f;
		controlsGroup.alpha = 0f;
		savesGroup.alpha = 1f;
	}

	public IEnumerator ConfirmSaveAnim(string timestamp)
	{
		yield return new WaitForSecondsRealtime(0.2f);

		if (SaveState.loadedTimestamp == timestamp)
		{
			saveConfirmText.text = "Current saved";
			saveConfirmText.alpha = 1;
		}
		else
		{
			saveConfirmText.text = "Current loaded";
			saveConfirmText.alpha = 1;
		}

		float lerpProgress = 0;

		while (lerpProgress < 1)
		{
			saveConformCanvasGroup.alpha = Mathf.Lerp(0, 1, lerpProgress);

			lerpProgress += Time.deltaTime;
			yield return null;
		}

		saveConfirmText.text = "";
	}

	public void OnControlMapperClosed()
	{
		_controlRemappingJustClosed = false;
		Update();
	}

	public void UpdateMouseEnter(int index)
	{
		menuSelectionIndex = index;
		hideSelectionForMouse = false;

		for (int i = 0; i < menuSelections.Length; i++)
		{
			if (i == index)
			{
				menuSelections[i].Select(true);
			}
			else
			{
				menuSelections[i].Select(false);
			}
		}
	}

	public void UpdateMouseExit(int index)
	{
		menuSelections[index].Select(false);
	}

	public void UpdateMenuSelection()
	{
		for (int i = 0; i < menuSelections.Length; i++)
		{
			if (i == menuSelectionIndex)
			{
				menuSelections[i].Select(true);
			}
			else
			{
				menuSelections[i].Select(false);
			}
		}
	}

	public void OpenControlMapper()
	{
		savesGroup.alpha = 0f;
		controlsGroup.alpha = 1f;
		controlsHasFocus = true;
		OnOpen();
		SoftRefresh();
		if (ReInput.controllers.joystickCount > 0)
		{
			controllerControlsCG.gameObject.SetActive(true);
			controllerControlsCG.alpha = 1f;
			mkbControlsCG.alpha = 0f;
		}
		else
		{
			controllerControlsCG.gameObject.SetActive(false);
			mkbControlsCG.gameObject.SetActive(true);
			mkbControlsCG.alpha = 1f;
			controllerControlsCG.alpha = 0f;
		}
    }

	public void OpenSavesList()
	{
		savesGroup.alpha = 1f;
		controlsGroup.alpha = 0f;
		controlsHasFocus = false;
		SoftRefresh();
	}

	public void OpenSettings()
	{
		savesGroup.alpha = 0f;
		settingsGroup.alpha = 1f;
		settingsHasFocus = true;
		settingsMenu.Open();
	}

	public override void ProcessInput()
	{
		if(hideSelectionForMouse) hideSelectionForMouse = false;
		
		if (codeEntryHasFocus && savesGroup.alpha == 1f)
		{
			OpenCodeEntry();
			return;
		}
		if (loading || subMenuOpen || submenuJustClosed || _controlRemappingJustClosed)
		{
			submenuJustClosed = false;
			return;
		}

		if(logging) Debug.Log("In pause menu OPEN input");

		inputHandler.UpdateControllers();
		bool menu_back = inputHandler.UICancel;
		bool menu_accept = inputHandler.UISubmit;
		var hor = inputHandler.UIPrimaryAxes.x;
		var vert = inputHandler.UIPrimaryAxes.y;
		bool menu_left = inputHandler.UIPrimaryAxes.x < -0.5f;
		bool menu_right = inputHandler.UIPrimaryAxes.x > 0.5f;
		bool menu_up = inputHandler.UIPrimaryAxes.y > 0.5f;
		bool menu_down = inputHandler.UIPrimaryAxes.y < -0.5f;
		Cursor.visible = false;

		if (menu_back)
		{
			PauseMenu.PauseMenuOptions menuSelection = (PauseMenu.PauseMenuOptions)menuSelectionIndex;
			
			if (menuSelection == PauseMenu.PauseMenuOptions.Respawn || 
			    menuSelection == PauseMenu.PauseMenuOptions.MainMenu || 
			    menuSelection == PauseMenu.PauseMenuOptions.Controls || 
			    menuSelection == PauseMenu.PauseMenuOptions.Settings || 
			    menuSelection == PauseMenu.PauseMenuOptions.LoadGame || 
			    menuSelection == PauseMenu.PauseMenuOptions.SaveGame)
			{
				menuSelectionIndex = 0;
				UpdateMenuSelection();
				menu_accept = false;
				menu_back = false;
				menu_left = false;
				menu_right = false;
				menu_up = false;
				menu_down = false;
				hor = 0f;
				vert = 0f;
				Cursor.visible = false;
			}
			else
			{
				if (saveEntriesViewportBounds.parent.gameObject.activeSelf)
				{
					saveEntriesViewportBounds.parent.gameObject.SetActive(false);
				}

				if (slotEntriesViewportBounds.parent.gameObject.activeSelf)
				{
					slotEntriesViewportBounds.parent.gameObject.SetActive(false);
				}
				
				Close();
			}
		}
		
		if (menu_up || vert > 0.5f)
		{
			PopUpMenuSelection();
			UpdateMenuSelection();
			Cursor.visible = false;
			hideSelectionForMouse = false;
		}
		else if (menu_down || vert < -0.5f)
		{
			PopDownMenuSelection();
			UpdateMenuSelection();
			Cursor.visible = false;
			hideSelectionForMouse = false;
		}
		
		else if ((menu_right || hor > 0.5f) && savesGroup.alpha == 1f)
		{
			SaveState.loadedSlot = saveEntries[saveFileSelectionIndex].mySave.slot;
			SaveState.loadedTimestamp = saveEntries[saveFileSelectionIndex].mySave.time;

			if (ReInput.controllers.joystickCount > 0)
			{
				foreach (UnityEngine.UI.Button child in UnityEngine.GameObject.Find("PauseMenu/SavesMenu/SlotsArea/SavedGames/SlotEntries").GetComponentsInChildren<UnityEngine.UI.Button>())
				{
					child.interactable = true;
				}
            }

			CloseSavesMenu();
		}
		else if (menu_accept)
		{
			ConfirmMenuSelection();
		}
		return;
	}

	public override void SoftRefresh()
	{
		if (savesGroup.alpha == 1 && saveEntries != null)
		{
			if (allSaves != null && allSaves.Count > 0)
			{
				inSaveColumn = true;
				saveEntries[saveFileSelectionIndex].Select();
			}
			else if (saveFileSelectionIndex < saveEntries.Count)
			{
				saveEntries[saveFileSelectionIndex].Deselect();
			}
		}
		else if (savesGroup.alpha == 1 && allSaves != null && allSaves.Count <= 0)
		{
			saveFileSelectionIndex = 9999;
		}
	}

	public void OpenCodeEntry()
	{
	}

	
	public void OpenConfirmDeleteSave(SaveState.SaveMetadata md)
	{
		deleteSavePopup.Open(md, HardRefreshSaves);
	}
	
	public void HardRefreshSaves()
	{
		ListSavesFromSlot(-1);
	}

	public void Update()
	{
		if (General.IsNull(UIManager.instance) || 
		    General.IsNull(Player.instance) || 
		    General.IsNull(Player.instance.fpcontroller)) return;

		if (Player.instance == null || Player.instance.fpcontroller == null)
		{
			Close();
		}
		if (loading)
		{
			sidebarGroup.alpha = 0;
			savesGroup.alpha = 0;
			return;
		}

		if (Player.instance != null && 
		    Player.instance.altPlayerInput != null)
		{
			ProcessInput();
		}
		
		if (saveEntries != null && saveEntries.Count > 0)
		{
			(xfmSaveEntries as RectTransform).localPosition = new Vector3((xfmSaveEntries as RectTransform).localPosition.x, Mathf.Lerp((xfmSaveEntries as RectTransform).localPosition.y, targetScrollPos, scrollSpeed), (xfmSaveEntries as RectTransform).localPosition.z);
		}
		
		if (slotEntries != null && slotEntries.Count > 0)
		{
			float lerpProc = slotEntries.Count > 15 ? Mathf.Min(1f, Mathf.Max(0f, (float)(slotSelectionIndex - 5) / (float)(slotEntries.Count - 15))) : 0f;

			(xfmSlotEntries as RectTransform).localPosition = new Vector3((xfmSlotEntries as RectTransform).localPosition.x, lerpProc * ((xfmSlotEntries as RectTransform).rect.height - (savesGroup.transform as RectTransform).rect.height)	, (xfmSlotEntries as RectTransform).localPosition.z);
		}
		if (_controlRemappingJustClosed)
		{
			return;
		}
		if (pauseJustOpened)
		{
			for (int childIndex = 0; childIndex < saveEntriesContentBounds.childCount; childIndex++)
			{
				if (childIndex == 0 && allSaves != null && allSaves.Count > 1)
				{
					saveEntries[childIndex].Select();
				}
				else
				{
					saveEntries[childIndex].Deselect();
				}
			}
			pauseJustOpened = false;
		}
		if (savesGroup.alpha == 1f)
		{
			UpdateBack(false);

			UpdateButtons();
			if (saveEntries.Count > 0)
			{
				if (allSaves.Count <= 0)
				{
					saveEntriesScrollbar.gameObject.SetActive(false);
				}
			}
			if (allSaves.Count > 0 && allSaves.Count > saveFileSelectionIndex)
			{
				saveFileSelectionIndex = hideSelectionForMouse ? 9999 : saveFileSelectionIndex;

				Controller lastActiveController = ReInput.controllers.GetLastActiveController();
				bool usingMouse = lastActiveController != null && lastActiveController.type == ControllerType.Mouse;
				
				if (inputHandler.UIPrimaryAxes.x < 0 && usingMouse)
				{
					EventSystem.current.SetSelectedGameObject(null);

					saveEntries[saveFileSelectionIndex].Deselect();
				}
				
				else if (saveFileSelectionIndex < allSaves.Count - 1 &&
				         ((inputHandler.UIPrimaryAxes.y < -0.05f && 
				           usingMouse) ||
				          inputHandler.UIPrimaryAxes.y < -0.5f))
				{
					if (Cursor.visible == false)
					{
						saveFileSelectionIndex++;
						SaveState.loadedSlot = saveEntries[saveFileSelectionIndex].mySave.slot;
						SaveState.loadedTimestamp = saveEntries[saveFileSelectionIndex].mySave.time;
					}
					UpdateSaves();
					saveEntries.ForEach(m => m.Deselect());
					saveEntries[saveFileSelectionIndex].Select();
				}
				else if (saveFileSelectionIndex != 0 &&
					(inputHandler.UIPrimaryAxes.y > 0.05f && usingMouse ||
					inputHandler.UIPrimaryAxes.y > 0.5f))
				{
					if (Cursor.visible == false)
					{
						saveFileSelectionIndex--;
						SaveState.loadedSlot = saveEntries[saveFileSelectionIndex].mySave.slot;
						SaveState.loadedTimestamp = saveEntries[saveFileSelectionIndex].mySave.time;
					}
					UpdateSaves();
					saveEntries.ForEach(m => m.Deselect());
					saveEntries[saveFileSelectionIndex].Select();
				}
				
			}
		}

	}

	/// <summary>The pause menu's view that the game scene held: its entries, the saves, settings and controls groups, the settings and friends menus and the quit popup.</summary>
	public static PauseMenu CreateView(Transform parent)
	{
		var menu = CreateMenuView<PauseMenu>(parent);
		menu.menuSelections = new MainMenuItem[(int)PauseMenuOptions.ExitGame + 1];
		for (int i = 0; i < menu.menuSelections.Length; i++)
		{
			var item = new GameObject(((PauseMenuOptions)i).ToString()).AddComponent<MainMenuItem>();
			item.transform.SetParent(menu.transform);
			item.selectionGroup = new GameObject("Selection").AddComponent<CanvasGroup>();
			item.selectionGroup.transform.SetParent(item.transform);
			item.grayedOutSelectionGroup = new GameObject("GrayedOut").AddComponent<CanvasGroup>();
			item.grayedOutSelectionGroup.transform.SetParent(item.transform);
			item.itemText = item.gameObject.AddComponent<TextMeshProUGUI>();
			item.itemText.text = ((PauseMenuOptions)i).ToString();
			menu.menuSelections[i] = item;
		}
		foreach (var name in new[] { "SavesGroup", "ControlsGroup", "SidebarGroup", "BackButton", "MouseGroup", "PauseReminder" })
		{
			var group = new GameObject(name).AddComponent<CanvasGroup>();
			group.transform.SetParent(menu.transform);
			group.alpha = 0f;
		}
		menu.savesGroup = menu.transform.Find("SavesGroup").GetComponent<CanvasGroup>();
		menu.controlsGroup = menu.transform.Find("ControlsGroup").GetComponent<CanvasGroup>();
		menu.sidebarGroup = menu.transform.Find("SidebarGroup").GetComponent<CanvasGroup>();
		menu.backButtonCG = menu.transform.Find("BackButton").GetComponent<CanvasGroup>();
		menu.mouseCanvasGroup = menu.transform.Find("MouseGroup").GetComponent<CanvasGroup>();
		menu.pauseReminder = menu.transform.Find("PauseReminder").GetComponent<CanvasGroup>();
		menu._settingsMenu = SettingsMenu.CreateView(menu.transform);
		menu.settingsGroup = menu._settingsMenu.gameObject.AddComponent<CanvasGroup>();
		menu.settingsGroup.alpha = 0f;
		menu._settingsMenu.InitSettingsUI();
		menu._friendsMenu = FriendsMenu.CreateView(menu.transform);
		menu.confirmQuitSubmenu = new GameObject("ConfirmQuitPopup").AddComponent<ConfirmQuitPopup>();
		menu.confirmQuitSubmenu.transform.SetParent(menu.transform);
		menu.confirmQuitSubmenu.myCanvasGroup = menu.confirmQuitSubmenu.gameObject.AddComponent<CanvasGroup>();
		return menu;
	}
}
