/*
 * Runs the tools page of the shortcut editor: a table of inventory slots in inventoryUI, where
 * _selectedCoords picks a slot and the player's inventory count for that slot's resource gives
 * selectedStack. Stick input moves the coordinates through SetCoords, which clamps them and clears
 * the temporary selection. Button input writes or swaps that resource into the toolbar slot chosen
 * on the parent EditShortcutMenuUI. UpdateToolsMenu runs only while the page has focus: it shows
 * the inspector panel and the accept and reject prompts, and on the first focused update after
 * Open it rebuilds every slot from the player's inventory stacks. Horizontal and vertical movement
 * share one direction, one timer and one short-wait flag.
 */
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

    [Space(10)]
    [SerializeField] public TabFilterUI           filterUI;
    [SerializeField] public ButtonPromptUI        acceptPrompt;
    [SerializeField] public ButtonPromptUI        rejectPrompt;

    /// <summary>
    /// SetCoords keeps x within tableDimensions.x and y within tableDimensions.y.
    /// </summary>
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
    /// <summary>
    /// Set by Open and cleared after the deferred hard refresh in UpdateToolsMenu.
    /// </summary>
    public bool                    isFirstFrameOpen;
    /// <summary>
    /// Copied from the parent menu's toolbar selectedIndex on each Refresh; ClearTempSelection
    /// flags the slot at this index.
    /// </summary>
    public int                     _tempSelectedIndex;
    /// <summary>
    /// The inventory count of the selected resource, captured by SetCoords when the selection is
    /// non-empty.
    /// </summary>
    public int                     tempSelectedCount;
    public bool                    inputIsLocked;

    /// <summary>
    /// Column-major index: in a 1-by-20 table, coordinates (0, 5) give 0 * 20 + 5 = 5.
    /// </summary>
    public int                     selectedIndex       => _selectedCoords.x * tableDimensions.y + _selectedCoords.y;
    /// <summary>
    /// Built anew on each read from the player's inventory; a resource with a count of 0 or less
    /// gives ResourceStack.EMPTY.
    /// </summary>
    public ResourceStack           selectedStack       => Player.instance.inventory.GetResourceCount(selectedInfo) > 0 ? new ResourceStack(selectedInfo, Player.instance.inventory.GetResourceCount(selectedInfo)) : ResourceStack.EMPTY;
    /// <summary>
    /// Indexes shortcutSlots directly, so the coordinates must map inside that list.
    /// </summary>
    public ResourceInfo            selectedInfo        => inventoryUI.shortcutSlots[selectedIndex].resourceType;
    public Vector2Int              tableDimensions     => inventoryUI.tableDimensions;

    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetCoords(Vector2Int coords)
    {
        // The temp selection is cleared before moving, so the old slot loses its selection.
        ClearTempSelection();
        // Each axis is clamped to [0, dimension - 1]: in a 1-by-20 table, (3, -1) becomes (0, 0)
        // and (0, 25) becomes (0, 19).
        _selectedCoords = Vector2Int.Min(tableDimensions - new Vector2Int(1,1), Vector2Int.Max(coords, new Vector2Int(0,0)));

        if (!selectedStack.isEmpty)
            tempSelectedCount = Player.instance.inventory.GetResourceCount(selectedStack.info);
    }

    #region Lifecycle

    public void Start()
    {
    }

    public void UpdateToolsMenu()
    {
        // A page without focus skips both drawing and the deferred refresh.
        if (!hasFocus)
            return;

        UpdateInpsector();
        UpdateButtonSuggestions();

        // The hard refresh waits for the first focused update after Open instead of running inside
        // Open itself.
        if (isFirstFrameOpen)
        {
            Refresh(true);
            isFirstFrameOpen = false;
        }
    }

    public void UpdateInpsector()
    {
        // One of the two panels is shown, depending on whether the selected slot has a resource
        // set.
        inspectorContentMask.alpha    = inventoryUI.shortcutSlots[selectedIndex].hasResourceSet ? 1 : 0;
        inspectorNoResourceMask.alpha = inventoryUI.shortcutSlots[selectedIndex].hasResourceSet ? 0 : 1;
    }

    public void UpdateButtonSuggestions()
    {
        // Both prompts are hidden first, so nothing is shown outside the path where the tools page
        // has focus.
        acceptPrompt.SetInactive();
        rejectPrompt.SetInactive();

        // Shortcut input path
        if (shortcutMenuUI.toolsHasFocus && !shortcutMenuUI.toolbarHasFocus)
        {
            // Prompts apply only while the tools page, not the toolbar, has focus. The four
            // branches below cover each pairing of an empty or filled selected stack with a chosen
            // toolbar slot or none, and each button image switches to its highlighted form while
            // that button is held.
            acceptPrompt._target.sizeDelta.Set(150, 50);
            rejectPrompt._target.sizeDelta.Set(150, 50);
            acceptPrompt.SetInactive(true);
            rejectPrompt.SetInactive(true);

            // Target missing
            if (selectedStack.isEmpty && shortcutMenuUI.selectedIndex < 0)
            {
                // Nothing to shortcut and no toolbar slot chosen: only the accept prompt is shown,
                // labelled Set Shortcut.
                acceptPrompt.SetActive(true);
                acceptPrompt.Set("Set Shortcut", ReInput.players.GetPlayer(0).GetButton("Confirm") 
                    ? StaticData.buttons.instance.buttonHighlighted_Shortcut
                    : StaticData.buttons.instance.buttonUnselected_Shortcut);
            }
            // Target set first time
            else if (!selectedStack.isEmpty && shortcutMenuUI.selectedIndex >= 0)
            {
                // With a filled stack and a chosen slot, a null resource or toolbar list stops
                // here before either prompt is activated.
                if (selectedStack.info == null) return;
                if (shortcutMenuUI.toolbarSlots == null) return;

                rejectPrompt.SetActive(true);
                rejectPrompt.Set("Cancel", ReInput.players.GetPlayer(0).GetButton("Cancel")
                    ? StaticData.buttons.instance.buttonHighlighted_Y
                    : StaticData.buttons.instance.buttonUnselected_Y);

                acceptPrompt.SetActive(true);
                // Equippable or buildable resources read Set Shortcut when the toolbar slot is
                // empty or holds a different uniqueId, and Swap Shortcut when it holds the same
                // one; other resources read Cant Shortcut Yet.
                acceptPrompt.Set(selectedStack.info.equippable || selectedStack.info.buildable
                                 ? shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].setResource == null
                                    || selectedStack.info.uniqueId != shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].setResource.uniqueId
                                    ? "Set Shortcut" : "Swap Shortcut"
                                 : "Cant Shortcut Yet", 
                                 ReInput.players.GetPlayer(0).GetButton("Confirm") 
                                 ? StaticData.buttons.instance.buttonHighlighted_Shortcut
                                 : StaticData.buttons.instance.buttonUnselected_Shortcut);
            }
            else if (shortcutMenuUI.selectedIndex >= 0)
            {
                // A toolbar slot is chosen but the stack is empty, so only the reject prompt is
                // shown, offering to leave the bar.
                rejectPrompt.SetActive(true);
                rejectPrompt.Set("Exit Shortcut Bar", ReInput.players.GetPlayer(0).GetButton("Cancel") 
                    ? StaticData.buttons.instance.buttonHighlighted_Y 
                    : StaticData.buttons.instance.buttonUnselected_Y);
            }
            // Target set second time, displaces an existing slot
            else if (!selectedStack.isEmpty && shortcutMenuUI.selectedIndex < 0)
            {
                // A filled stack with no toolbar slot chosen offers Cancel and Move Shortcut.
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
        // Input runs only while the page is open, focused and not locked.
        if (inputIsLocked || !hasFocus || !isOpen)
            return;

        ProcessJoystick();
        ProcessButtonPresses();
    }

    /// <summary>
    /// Horizontal pushes move x and then snap through the filter's GreedyToggleMax; vertical pushes
    /// move y by the axis sign. An axis counts only while the other reads exactly zero, and state
    /// resets only when both are zero, so a diagonal hold keeps the current timer.
    /// </summary>
    public void ProcessJoystick()
    {
        // Time out the joystick input
        bool horizontalInputDetected = ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && 
                                       ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0;
        bool verticalInputDetected   = ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0 && 
                                       ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware")   != 0;
        
        if (horizontalInputDetected)
        {
            // Both axes compare against the same stored direction, so changing axis mid-hold
            // counts as a fresh push whenever JoystickHelper reports a new direction.
            bool   stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == JoystickHelper.curDirection;
            float modifier                                = Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Initialize the timer
                if (leftJoystickStartTime == 0) leftJoystickStartTime = ReInput.time.realtimeSinceStartup;
                // The timer starts on the first held frame after a step, so a wait of 0.2 started
                // at 4.0 steps again on the first frame at or past 4.2.
                float timeHeldDown = ReInput.time.realtimeSinceStartup - leftJoystickStartTime;

                // Gate based on wait times
                if (timeHeldDown >= selectedWaitTime)
                {

                    // x moves by the stick sign within [0, width - 1]. The filter's
                    // GreedyToggleMax then turns those coordinates into the ones actually
                    // selected, which pass through SetCoords' clamp a second time.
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

            // After every horizontal frame, whether it stepped or not, the stored direction ends
            // up as JoystickHelper's current one.
            lastLeftStickDirection       = JoystickHelper.curDirection;
        }
        else if (!verticalInputDetected && ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            lastLeftStickDirection       = Direction_4Way.None;
            leftJoystickStartTime        = 0;
        }


        if(verticalInputDetected)
        {
            bool   stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == JoystickHelper.curDirection;
            // A positive vertical reading raises y by one and a negative one lowers it, clamped to
            // [0, height - 1].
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

            lastLeftStickDirection = JoystickHelper.curDirection;
        }
        else if (!horizontalInputDetected && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            lastLeftStickDirection   = Direction_4Way.None;
            leftJoystickStartTime    = 0;
        }
    }

    public void ProcessButtonPresses()
    {
        // Cancel with a filled stack, while the toolbar lacks focus, re-highlights the current
        // slot, records it as the page's return coordinates and clears the temp selection.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && !selectedStack.isEmpty && !shortcutMenuUI.toolbarHasFocus)
        {
            ResourceStack stack = selectedStack;
            stack.count = tempSelectedCount;
            inventoryUI.Set(selectedIndex, true);
            shortcutMenuUI.lastToolCoords = selectedCoords;
            ClearTempSelection();
        }

        // Confirm writes only when a toolbar slot is chosen and the selected resource is in stock
        // and is equippable or buildable.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Confirm") && shortcutMenuUI.selectedIndex >= 0
            && !selectedStack.isEmpty && (selectedStack.info.equippable || selectedStack.info.buildable))
        {
            // Set the selected output based on if the input is a target already (swap) or not (set)
            if (shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].setResource == null)
                shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex]._setResource = selectedInfo;
            else if (shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].setResource != null)
            {
                // An occupied toolbar slot takes the new resource, and the cursor jumps to the
                // inventory slot that holds the displaced one.
                ResourceInfo swapInfo                                          = shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].setResource;
                shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex]._setResource = selectedInfo;
                // Slot index n maps to x = n / 6 and y = n % 6, each then clamped to the table.
                // Index 13 gives (2, 1) before clamping, and a resource that is not found (-1)
                // gives (0, -1), which clamps to (0, 0).
                SetCoords(new Vector2Int(Mathf.Clamp(Mathf.FloorToInt(IndexInPlayerData(swapInfo.uniqueId) / 6), 0, tableDimensions.x - 1), Mathf.Clamp(IndexInPlayerData(swapInfo.uniqueId)%6, 0, tableDimensions.y - 1)));
                SetCoords(filterUI.GreedyToggleMax(_selectedCoords));
            }

            // Whether the slot was set or swapped, the toolbar slot redraws, the return
            // coordinates update and the temp selection clears.
            shortcutMenuUI.toolbarSlots[shortcutMenuUI.selectedIndex].Refresh();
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
            // Out-of-range indices, including the -1 the parent menu uses after a mouse move, give
            // null.
            return (_tempSelectedIndex >= 0 && _tempSelectedIndex < inventoryUI.shortcutSlots.Count)
                       ? inventoryUI.shortcutSlots[_tempSelectedIndex].resourceType
                       : null;
        }
    }

    /// <summary>
    /// Passes the temporary selection and the current coordinates to the parent menu.
    /// </summary>
    public void TryCreateShortcut()
    {
        shortcutMenuUI.tryPlaceInfo = tempSelectedInfo;
        shortcutMenuUI.lastToolCoords = selectedCoords;
    }

    public void ClearTempSelection()
    {
        // Every active slot is unselected, and the second flag is true only for the slot at
        // _tempSelectedIndex.
        for (int i = 0; i < inventoryUI.activeShortcutSlots.Count; ++i)
            inventoryUI.activeShortcutSlots[i].SetSelected(false, i == _tempSelectedIndex);
    }
    
    public void Refresh(bool hardRefresh = false)
    {
        if (!isOpen)
            return;

        _tempSelectedIndex = shortcutMenuUI.selectedIndex;
        // A hard refresh refills each slot from the player's inventory stack at the same index,
        // mapping ids to resources through SaveState; myStacks needs at least as many entries as
        // shortcutSlots.
        if (hardRefresh)
            for (int i = 0; i < inventoryUI.shortcutSlots.Count; i++)
                inventoryUI.SetSlot(i, SaveState.GetResInfoFromId(Player.instance.inventory.myInv.myStacks[i].id), Player.instance.inventory.myInv.myStacks[i].count);

        Set();
    }


    public int IndexInPlayerData(int resId)
    {
        // Returns -1 when no slot holds the id.
        return inventoryUI.shortcutSlots.FindIndex(slot => slot.curResourceId == resId);
    }

    public bool EquippableFilter(int resId)
    {
        return SaveState.GetResInfoFromId(resId).equippable;
    }

    #endregion
    #region Set
    
    public void Set()
    {
        if (inventoryUI != null)
        {
            // Selects and highlights only the slot at selectedIndex.
            inventoryUI.Set(selectedIndex, true);
        }

        if(shortcutMenuUI == null)
            return;

        if (shortcutMenuUI.toolbarSlots == null)
            return;

        if (shortcutMenuUI.toolbarSlots.Count == 0)
            return;

        if (PlayerQuestSystem.instance == null)
            return;
    }

    #endregion
    #region Open / Close
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open()
    {
        // Repeated opens are ignored; isFirstFrameOpen schedules the hard refresh for the next
        // focused update.
        if (isOpen) return;

        hasFocus         = true;
        isOpen           = true;
        isFirstFrameOpen = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close()
    {
        // Repeated closes are ignored, and isFirstFrameOpen is left unchanged.
        if (!isOpen) return;

        hasFocus = false;
        isOpen   = false;
        hadFocus = false;
    }

    #endregion
}
