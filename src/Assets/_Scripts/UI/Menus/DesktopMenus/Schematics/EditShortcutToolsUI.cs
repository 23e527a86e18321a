using NaughtyAttributes;
using Rewired;
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class EditShortcutToolsUI : MonoBehaviour
{
    [SerializeField] public ShortcutMenuInventoryUI inventoryUI;

    [Space(10)]
    [SerializeField] public EditShortcutMenuUI      shortcutMenuUI;
    
    [Header("UI Refs")]
    [SerializeField] public GameObject            contentObj;
    [SerializeField] public TextMeshProUGUI       selectedInfoName;
    [SerializeField] public TextMeshProUGUI       selectedInfoDescription;
    [SerializeField] public TextMeshProUGUI       selectedInfoQuantity;
    [SerializeField] public Image                 selectedInfoIcon;

    [Space(10)]
    [SerializeField] public CanvasGroup           inspectorContentMask;
    [SerializeField] public CanvasGroup           inspectorNoResourceMask;

    public Vector2Int              _selectedCoords;
    public Vector2Int              selectedCoords      => _selectedCoords;
    public float                   leftJoystickStartTime;       // Used when the joystick is hovering
    public bool                    leftJoystickUseShortWait;    // Used to dictate which wait time to use 
    public Direction_4Way    lastLeftStickDirection;
    public float                   joystickLongWait;
    public float                   joystickShortWait;
    public float                   joystickThreshold;

    [NonSerialized]
    public bool                    hasFocus;
    public bool                    isOpen;
    public bool                    hadFocus;
    public bool                    isFirstFrameOpen;
    public int                     _tempSelectedIndex;

    public int                     selectedIndex       => _selectedCoords.x * tableDimensions.y + _selectedCoords.y;
    public ResourceStack           selectedStack       => Client.instance.EntityCount(PlayerSaveData.thePlayerData, (int)inventoryUI.shortcutSlots[selectedIndex].info.collider.data) > 0 ? new ResourceStack(inventoryUI.shortcutSlots[selectedIndex].info, Client.instance.EntityCount(PlayerSaveData.thePlayerData, (int)inventoryUI.shortcutSlots[selectedIndex].info.collider.data)) : null;

    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCoords(Vector2Int coords)
    {
        ClearTempSelection();
        _selectedCoords = Vector2Int.Min(tableDimensions - new Vector2Int(1,1), Vector2Int.Max(coords, new Vector2Int(0,0)));

        if (selectedStack != null)
            selectedStack.count = Client.instance.EntityCount(PlayerSaveData.thePlayerData, (int)selectedStack.info.collider.data);
    }

    #region Lifecycle

    public void Start()
    {
        // Refresh the HUD when cancel or submit is performed
        EventSystemManager.instance.inputModule.cancel.inputAction.actionsPerformed += shortcutMenuUI.UpdateHUD;
        EventSystemManager.instance.inputModule.submit.inputAction.actionsPerformed += shortcutMenuUI.UpdateHUD;
    }

    public void UpdateToolsMenu()
    {
        if (!hasFocus)
            return;

        UpdateInpsector();
        UpdateButtonSuggestions();

        if (isFirstFrameOpen)
        {
            Refresh(true);
            isFirstFrameOpen = false;
        }
    }

    public void UpdateInpsector()
    {
        inspectorContentMask.alpha    = inventoryUI.shortcutSlots[selectedIndex].containsResource ? 1 : 0;
        inspectorNoResourceMask.alpha = inventoryUI.shortcutSlots[selectedIndex].containsResource ? 0 : 1;
    }

    public void UpdateButtonSuggestions()
    {
        acceptPrompt.SetInactive();
        rejectPrompt.SetInactive();

        // Shortcut input path
        if (shortcutMenuUI.toolsHasFocus && !shortcutMenuUI.toolbarHasFocus)
        {
            acceptPrompt._target.sizeDelta.Set(150, 50);
            rejectPrompt._target.sizeDelta.Set(150, 50);
            acceptPrompt.SetInactive(true);
            rejectPrompt.SetInactive(true);

            // Target missing
            if (selectedStack == null && shortcutMenuUI.selectedIndex < 0)
            {
                acceptPrompt.SetActive(true);
                acceptPrompt.Set("Set Shortcut", ReInput.players.GetPlayer(0).GetButton("Confirm") 
                    ? StaticData.buttons.instance.buttonHighlighted_Shortcut
                    : StaticData.buttons.instance.buttonUnselected_Shortcut);
            }
            // Target set first time
            else if (selectedStack != null && shortcutMenuUI.selectedIndex >= 0)
            {
                if (selectedStack.info == null) return;
                if (shortcutMenuUI.toolbarSlots == null) return;
                if (Client.instance.previewManager == null) return;

                rejectPrompt.SetActive(true);
                rejectPrompt.Set("Cancel", ReInput.players.GetPlayer(0).GetButton("Cancel")
                    ? StaticData.buttons.instance.buttonHighlighted_Y
                    : StaticData.buttons.instance.buttonUnselected_Y);

                acceptPrompt.SetActive(true);
                acceptPrompt.Set(selectedStack.info.hasTagExact("Entity") || Client.instance.previewManager.objectPreviews[(int)selectedStack.info.collider.data] != null
                                 ? shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info == null
                                    || selectedStack.info.id != shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info.id
                                    ? "Set Shortcut" : "Swap Shortcut"
                                 : "Cant Shortcut Yet", 
                                 ReInput.players.GetPlayer(0).GetButton("Confirm") 
                                 ? StaticData.buttons.instance.buttonHighlighted_Shortcut
                                 : StaticData.buttons.instance.buttonUnselected_Shortcut);
            }
            else if (shortcutMenuUI.selectedIndex >= 0)
            {
                rejectPrompt.SetActive(true);
                rejectPrompt.Set("Exit Shortcut Bar", ReInput.players.GetPlayer(0).GetButton("Cancel") 
                    ? StaticData.buttons.instance.buttonHighlighted_Y 
                    : StaticData.buttons.instance.buttonUnselected_Y);
            }
            // Target set second time, displaces an existing slot
            else if (selectedStack != null && shortcutMenuUI.selectedIndex < 0)
            {
                rejectPrompt.SetActive(true);
                rejectPrompt.Set("Cancel", ReInput.players.GetPlayer(0).GetButton("Cancel") 
                    ? StaticData.buttons.instance.buttonHighlighted_Y 
                    : StaticData.buttons.instance.buttonUnselected_Y);

                acceptPrompt.SetActive(true);
                acceptPrompt.Set("Move Shortcut", ReInput.players.GetPlayer(0).GetButton("Confirm") 
                    ? StaticData.buttons.instance.buttonHighlighted_Shortcut 
                    : StaticData.buttons.instance.buttonUnselected_Shortcut);
            }
        }
    }

    #endregion
    #region Input
    
    public void ProcessInput()
    {
        if (inputIsLocked || !hasFocus || !isOpen)
            return;

        ProcessJoystick();
        ProcessButtonPresses();
    }

    public void ProcessJoystick()
    {
        // Time out the joystick input
        bool horizontalInputDetected = ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && 
                                       ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0;
        bool verticalInputDetected   = ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0 && 
                                       ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware")   != 0;
        
        if (horizontalInputDetected)
        {
            bool   stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == leftJoystickCurrentDirection;
            float modifier                                = Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Initialize the timer
                if (leftJoystickStartTime == 0) leftJoystickStartTime = ReInput.time.realtimeSinceStartup;
                float timeHeldDown = ReInput.time.realtimeSinceStartup - leftJoystickStartTime;

                // Gate based on wait times
                if (timeHeldDown >= selectedWaitTime)
                {

                    SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x + (int)Mathf.Round(modifier), 0, tableDimensions.x - 1), _selectedCoords.y));
                    SetCoords(filterUI.GreedyToggleMax(_selectedCoords));

                    leftJoystickUseShortWait = true;
                    lastLeftStickDirection   = Direction_4Way.Right;
                    leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
                }
            }
            else
            {
                SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x + (int)Mathf.Round(modifier), 0, tableDimensions.x - 1), _selectedCoords.y));
                SetCoords(filterUI.GreedyToggleMax(_selectedCoords));

                leftJoystickUseShortWait = true;
                lastLeftStickDirection   = Direction_4Way.Right;
                leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
            }

            lastLeftStickDirection       = Direction_4Way.Right;
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            lastLeftStickDirection       = Direction_4Way.None;
            leftJoystickStartTime        = 0;
        }


        if(verticalInputDetected)
        {
            bool   stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == leftJoystickCurrentDirection;
            float modifier                                = Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Initialize the timer
                if (leftJoystickStartTime == 0) leftJoystickStartTime = ReInput.time.realtimeSinceStartup;

                // Gate based on wait times
                float timeHeldDown = ReInput.time.realtimeSinceStartup - leftJoystickStartTime;
                if (timeHeldDown >= selectedWaitTime)
                {
                    SetCoords(new Vector2Int(_selectedCoords.x, Mathf.Clamp(_selectedCoords.y + (int)Mathf.Round(modifier), 0, tableDimensions.y - 1)));

                    leftJoystickUseShortWait = true;
                    lastLeftStickDirection   = Direction_4Way.Right;
                    leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
                }
            }
            else
            {
                SetCoords(new Vector2Int(_selectedCoords.x, Mathf.Clamp(_selectedCoords.y + (int)Mathf.Round(modifier), 0, tableDimensions.y - 1)));

                leftJoystickUseShortWait = true;
                lastLeftStickDirection   = Direction_4Way.Right;
                leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
            }

            lastLeftStickDirection = Direction_4Way.Left;
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            lastLeftStickDirection   = Direction_4Way.None;
            leftJoystickStartTime    = 0;
        }
    }

    public void ProcessButtonPresses()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && selectedStack != null && !shortcutMenuUI.toolbarHasFocus)
        {
            selectedStack.count = tempSelectedCount;
            inventoryUI.Set(selectedIndex, true);
            shortcutMenuUI.lastToolCoords = selectedCoords;
            ClearTempSelection();
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("Confirm") && shortcutMenuUI.selectedIndex >= 0)
        {
            // Set the selected output based on if the input is a target already (swap) or not (set)
            if (shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info == null)
                shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info = selectedInfo;
            else if (shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info != null)
            {
                ResourceInfo swapInfo                                          = shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info;
                shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].info = selectedInfo;
                SetCoords(new Vector2Int(Mathf.Clamp(Mathf.FloorToInt(EquipmentToolbelt.instance.IndexInPlayerData(swapInfo.id) / 6), 0, tableDimensions.x - 1), Mathf.Clamp(EquipmentToolbelt.instance.IndexInPlayerData(swapInfo.id)%6, 0, tableDimensions.y - 1)));
                SetCoords(filterUI.GreedyToggleMax(_selectedCoords));
            }

            shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].SoftRefresh();
            shortcutMenuUI.lastToolCoords = selectedCoords;
            ClearTempSelection();
        }
    }

    #endregion
    #region Utility

    public ResourceInfo tempSelectedInfo
    {
        get
        {
            return (_tempSelectedIndex >= 0 && _tempSelectedIndex < inventoryUI.shortcutSlots.Count)
                       ? inventoryUI.shortcutSlots[_tempSelectedIndex].info
                       : null;
        }
    }

    public void TryCreateShortcut()
    {
        shortcutMenuUI.tryPlaceInfo = tempSelectedInfo;
        shortcutMenuUI.lastToolCoords = selectedCoords;
    }

    public void ClearTempSelection()
    {
        for (int i = 0; i < inventoryUI.activeShortcutSlots.Count; ++i)
            inventoryUI.activeShortcutSlots[i].TurnOff(i == _tempSelectedIndex);
    }
    
    public void Refresh(bool hardRefresh = false)
    {
        if (!isOpen)
            return;

        _tempSelectedIndex = shortcutMenuUI.selectedCarouselIndex;

        Set();
    }


    public bool EquippableFilter(int resId)
    {
        return EquipmentToolbelt.instance.IsEquippable(resId);
    }

    #endregion
    #region Set
    
    public void Set()
    {
        if (inventoryUI != null)
        {
            inventoryUI.Set(selectedIndex, true);
        }

        if(shortcutMenuUI == null)
            return;

        if (shortcutMenuUI.toolbarSlots == null)
            return;

        if (shortcutMenuUI.toolbarSlots.Count == 0)
            return;

        if (Client.instance.questManager == null)
            return;
    }

    #endregion
    #region Open / Close
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open()
    {
        if (isOpen) return;

        hasFocus         = true;
        isOpen           = true;
        isFirstFrameOpen = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close()
    {
        if (!isOpen) return;

        hasFocus = false;
        isOpen   = false;
        hadFocus = false;
    }

    #endregion
}
