/*
 * Coordinates the shortcut editor: a tools page and a buildings page, with toolsHasFocus saying
 * which one is active, plus a row of toolbar slots chosen by selectedIndex. ProcessInput handles
 * this menu's buttons first, then the tools page's own input, then the stick that walks the
 * toolbar while the buildings page has focus. Confirm copies the focused page's selection into
 * toolbarSlots[selectedIndex] and into the player's toolbar through SetToolbarKey; Cancel clears
 * selections or swaps pages through SwitchMenus. Opening hard-refreshes both pages and the
 * toolbar, closing returns focus to the tools page, and CreateView builds the whole hierarchy in
 * code.
 */
using NaughtyAttributes;
using Rewired;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vector2 = UnityEngine.Vector2;

public class EditShortcutMenuUI : UIMenu
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened menu is the one reached through it.
    /// </summary>
    public static EditShortcutMenuUI instance;

    [SerializeField] public EditShortcutToolsUI     _toolsMenu;
    [SerializeField] public EditShortcutBuildingsUI _buildingsMenu;
    [SerializeField] public CanvasGroup           toolsTitleBarMask;
    [SerializeField] public CanvasGroup           buildingsTitleBarMask;
    [SerializeField] public CanvasGroup           toolsMainMask;
    [SerializeField] public CanvasGroup           buildingsMainMask;
    
    [Header("Button Prompts")]
    [SerializeField] public ButtonPromptUI        setShortcutPrompt;
    [SerializeField] public ButtonPromptUI        swapShortcutPrompt;
    [SerializeField] public ButtonPromptUI        moveShortcutPrompt;
    [SerializeField] public ButtonPromptUI        eraseShortcutPrompt;
    [SerializeField] public ButtonPromptUI        editShortcutBarPrompt;

    [SerializeField] public ButtonPromptUI        shortcutMenuPrompt;
    [SerializeField] public ButtonPromptUI        cancelPrompt;
    [SerializeField] public ButtonPromptUI        exitMenuPrompt;

    [SerializeField] public List<ToolbarSlotUI> toolbarSlots;

    /// <summary>
    /// True while the tools page has focus and false while the buildings page does; SwitchMenus
    /// flips it and OnClose sets it back to true.
    /// </summary>
    public bool                  toolsHasFocus;
    public bool                  toolbarHasFocus;
    public bool                  toolbarHadFocus;
    /// <summary>
    /// The toolbar slot being edited. It becomes -1 after the mouse moves, which blocks every
    /// Confirm path that writes a shortcut.
    /// </summary>
    public int                   selectedIndex;
    [NonSerialized]
    public bool                  hitCancelThisFrame;
    public float                 leftJoystickStartTime;    // Used when the joystick is hovering
    public bool                  leftJoystickUseShortWait; // Used to dictate which wait time to use 
    public Direction_4Way  lastLeftStickDirection;
    public float                 joystickLongWait;
    public float                 joystickShortWait;
    public float                 joystickThreshold;

    /// <summary>
    /// Coordinates that SwitchMenus restores when returning to a page.
    /// </summary>
    public Vector2Int            lastBuildingCoords;
    public Vector2Int            lastToolCoords;
    /// <summary>
    /// The recipe last written from the buildings page; the pages' TryCreateShortcut also sets it.
    /// </summary>
    public ResourceInfo          tryPlaceInfo;
    public int                   tryMoveIndex;

    public EditShortcutToolsUI     toolsMenu                => _toolsMenu;
    public EditShortcutBuildingsUI buildingsMenu            => _buildingsMenu;
    public int                     selectedToolbarCapacity  => Player.instance.toolbar.toolbarCapacity;
    /// <summary>
    /// True when the tools page has a non-empty selected stack or the buildings page has any active
    /// recipe slot; UpdateHUD then shows the cancel prompt in place of the exit prompt.
    /// </summary>
    public bool                    useCancelInsteadOfExit   => !toolsMenu.selectedStack.isEmpty || !(buildingsMenu.activeRecipeSlots == null || buildingsMenu.activeRecipeSlots.Count <=0);
    /// <summary>
    /// Valid only while selectedIndex is an index into toolbarSlots.
    /// </summary>
    public ResourceInfo            selectedInfo             => toolbarSlots[selectedIndex].setResource;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
        base.Start();
        lastBuildingCoords = new Vector2Int(0, 0);
        // With x at 0, the tools page's selectedIndex works out to Count - 1, the last inventory
        // slot.
        lastToolCoords     = new Vector2Int(0, toolsMenu.inventoryUI.shortcutSlots.Count - 1);

        // Link the toolbar
        for (int i = 0; i < toolbarSlots.Count; ++i)
            Player.instance.toolbar.ui.toolbarSlots[i] = toolbarSlots[i];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHUD()
    {
        // Exactly one of the two prompts is shown, and only while this menu is active in the
        // hierarchy.
        if (useCancelInsteadOfExit)
        {
            cancelPrompt.gameObject.SetActive(gameObject.activeInHierarchy);
            exitMenuPrompt.gameObject.SetActive(false);
        }
        else
        {
            cancelPrompt.gameObject.SetActive(false);
            exitMenuPrompt.gameObject.SetActive(gameObject.activeInHierarchy);
        }

    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open()
    {
        OnOpen();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnOpen()
    {
        // The base opening runs first, then the object is activated and both pages and the toolbar
        // are rebuilt from scratch.
        base.OnOpen();
        // Open child menus
        gameObject.SetActive(true);
        // Each page skips its own Refresh while it is closed, so only a page that is currently
        // open actually rebuilds here.
        Refresh(true);

        hitCancelThisFrame = false;
        UpdateHUD();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close()
    {
        OnClose();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnClose(bool closeCarouselUI = true)
    {
        base.OnClose(closeCarouselUI);

        // Close child menus
        gameObject.SetActive(false);

        cancelPrompt.SetInactive();
        exitMenuPrompt.SetInactive();

        // Reset to tools on close
        toolsHasFocus = true;
        // Focus always returns to the tools page, so the next open starts there.
        toolsMenu.Open();
        buildingsMenu.Close();
        
        UpdateToolbarSelection();

        hitCancelThisFrame = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessInput()
    {
        // Buttons run before the tools page's input, so a Cancel that switches pages this frame
        // closes the tools page before it reads input.
        ProcessButtons();
        toolsMenu.ProcessInput();
        ProcessJoysticks();
    }

    public void ProcessButtons()
    {
        // Any mouse movement read through the legacy Input axes drops the toolbar selection.
        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            selectedIndex = -1;

        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && !(buildingsMenu.activeRecipeSlots == null || buildingsMenu.activeRecipeSlots.Count <=0))
            buildingsMenu.ClearTempSelection();

        // A non-empty tool selection is put back: the slot is re-highlighted, its coordinates are
        // kept and the temp selection is cleared. The stack stays non-empty, so the page-switch
        // check below does not also fire.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && (!toolsMenu.selectedStack.isEmpty))
        {
            ResourceStack selectedStack = toolsMenu.selectedStack;
            selectedStack.count = toolsMenu.tempSelectedCount;
            toolsMenu.inventoryUI.Set(toolsMenu.selectedIndex, true);
            lastToolCoords = toolsMenu.selectedCoords;
            toolsMenu.ClearTempSelection();
        }

        // With nothing selected on the tools page, Cancel hides both prompts and switches pages,
        // restoring that page's last coordinates. This check reads the tools page's selection even
        // while the buildings page has focus.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel") && (toolsMenu.selectedStack.isEmpty))
        {
            cancelPrompt.SetInactive();
            exitMenuPrompt.SetInactive();
            SwitchMenus(true);
        }

        if (ReInput.players.GetPlayer(0).GetButtonDown("Confirm") && selectedIndex >= 0)
        {
            // From the tools page, the selected inventory resource goes into the slot and into the
            // player's toolbar, and the tools page re-highlights.
            if (toolsHasFocus)
            {
                toolbarSlots[selectedIndex]._setResource = toolsMenu.selectedInfo;
                Player.instance.toolbar.SetToolbarKey(selectedIndex, toolsMenu.selectedInfo);
                toolsMenu.Set();
            }
            else if (!(buildingsMenu.activeRecipeSlots == null || buildingsMenu.activeRecipeSlots.Count <= 0) && buildingsMenu.activeRecipeSlots[buildingsMenu.schematicsData.Level0Tab(buildingsMenu.selectedFilterIndex).inventoryIndexAtCoord(buildingsMenu.selectedCoords)].resourceIcons[0].sprite != null)
            {
                // On the buildings page, the recipe under the current coordinates is written only
                // when the page has slots and that slot's first icon has a sprite. Its level0 and
                // level1 indices become the coordinates SwitchMenus returns to later.
                toolbarSlots[selectedIndex]._setResource = buildingsMenu.activeRecipeSlots[buildingsMenu.schematicsData.Level0Tab(buildingsMenu.selectedFilterIndex).inventoryIndexAtCoord(buildingsMenu.selectedCoords)].resourceType;
                Player.instance.toolbar.SetToolbarKey(selectedIndex, buildingsMenu.activeRecipeSlots[buildingsMenu.schematicsData.Level0Tab(buildingsMenu.selectedFilterIndex).inventoryIndexAtCoord(buildingsMenu.selectedCoords)].resourceType);
                tryPlaceInfo = buildingsMenu.activeRecipeSlots[buildingsMenu.schematicsData.Level0Tab(buildingsMenu.selectedFilterIndex).inventoryIndexAtCoord(buildingsMenu.selectedCoords)].resourceType;
                lastBuildingCoords = new Vector2Int(tryPlaceInfo.level0index, tryPlaceInfo.level1index);
                buildingsMenu.ClearTempSelection();
            }
        }
        // Closes the buildings page, then the whole menu through OnClose.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Open Shortcut Menu"))
        {
            buildingsMenu.Close();
            Close();
        }

        // Any highlighted recipe slot also toggles on Confirm, separately from the buildings
        // page's own ProcessButtonPresses.
        foreach (var group in buildingsMenu.activeRecipeGroups)
        foreach (var slot in group.recipeSlots)
        {
            if (slot == null || group == null)
                continue;

            if (slot.highlightedMask.alpha > 0)
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("Confirm")) slot.Toggle();
            }
        }
    }

    /// <summary>
    /// Moves selectedIndex along the toolbar with the horizontal stick, but only while the
    /// buildings page has focus. The first push steps at once; held repeats use joystickShortWait,
    /// because that first step sets the short-wait flag, which is cleared only when the horizontal
    /// axis reads zero.
    /// </summary>
    public void ProcessJoysticks()
    {
        // Time out the joystick input
        if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
        {
            bool  stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == JoystickHelper.curDirection;
            float modifier                               = Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Initialize the timer
                if (leftJoystickStartTime == 0) leftJoystickStartTime = ReInput.time.realtimeSinceStartup;

                // Gate based on wait times
                float timeHeldDown = ReInput.time.realtimeSinceStartup - leftJoystickStartTime;
                // The timer starts on the first held frame after a step, so a 0.15 second wait
                // started at 2.0 steps again on the first frame at or past 2.15.
                if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
                    if (timeHeldDown >= selectedWaitTime)
                    {
                        // The index is clamped to [0, capacity - 1], with an upper bound of 0 when
                        // capacity is 0. With capacity 8, index 7 stays 7 on a right push, and -1
                        // after a mouse move becomes 0 in either direction.
                        if (!toolsHasFocus)
                            selectedIndex = Mathf.Clamp(selectedIndex + (int)Mathf.Round(modifier), 0,
                                                        Mathf.Max(selectedToolbarCapacity - 1, 0));
                        leftJoystickUseShortWait = true;
                        lastLeftStickDirection   = JoystickHelper.curDirection;
                        leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
                    }
            }
            else
            {
                if (!toolsHasFocus)
                    selectedIndex = Mathf.Clamp(selectedIndex + (int)Mathf.Round(modifier), 0, Mathf.Max(selectedToolbarCapacity - 1, 0));

                leftJoystickUseShortWait = true;
                lastLeftStickDirection   = JoystickHelper.curDirection;
                leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
            }
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            lastLeftStickDirection   = Direction_4Way.None;
            leftJoystickStartTime    = 0;
        }
    }

    /// <summary>
    /// Marks only the slot at selectedIndex; with -1, no slot is marked.
    /// </summary>
    public void UpdateToolbarSelection()
    {
        for (int i = 0; i < toolbarSlots.Count; ++i)
            toolbarSlots[i].Set(selectedIndex == i);
    }

    /// <summary>
    /// Flips focus between the pages. With returnToLastCoord, going to buildings restores
    /// lastBuildingCoords and going to tools restores lastToolCoords; leaving buildings also clears
    /// its temp selection.
    /// </summary>
    public void SwitchMenus(bool returnToLastCoord = false)
    {
        if(toolsHasFocus)
        {
            toolsHasFocus = false;

            toolsMenu.Close();
            buildingsMenu.Open();
            if(returnToLastCoord)
                buildingsMenu.SetCoords(lastBuildingCoords);
        }
        else
        {
            toolsHasFocus = true;

            toolsMenu.Open();
            buildingsMenu.Close();
            buildingsMenu.ClearTempSelection();
            if(returnToLastCoord)
                toolsMenu.SetCoords(lastToolCoords);
        }
    }

    public void ToggleToolbarFocus(ResourceInfo targetInfo = null)
    {
        hitCancelThisFrame = false;
        // The two conditions are complements, so one branch always runs. From the tools page
        // without toolbar focus, the toolbar takes focus at slot 0 and the tools page closes;
        // otherwise focus returns to the tools page.
        if (toolsHasFocus && !toolbarHasFocus)
        {
            toolbarHadFocus = true;
            toolbarHasFocus = true;
            toolsMenu.Close();

            selectedIndex   = 0;

            // Slot 0 receives targetInfo, which may be null.
            toolbarSlots[0].Select(targetInfo);
            UpdateToolbarSelection();
            setShortcutPrompt.SetInactive();
            swapShortcutPrompt.SetInactive();
        }
        else if (!toolsHasFocus || toolbarHasFocus)
        {
            toolsHasFocus   = true;
            toolbarHasFocus = false;
            toolsMenu.Open();

            UpdateToolbarSelection();
            editShortcutBarPrompt.Set();
        }
    }


    #region Refreshers

    public void Refresh(bool hardRefresh = false)
    {
        // The buildings page may be absent; the tools page and the toolbar are refreshed
        // regardless.
        if (buildingsMenu != null)
            buildingsMenu.Refresh(hardRefresh);
        toolsMenu.Refresh(hardRefresh);
        RefreshToolbar();
    }

    public void RefreshToolbar()
    {
        // Uses the same marking as UpdateToolbarSelection.
        for (int i = 0; i < toolbarSlots.Count; ++i)
            toolbarSlots[i].Set(selectedIndex == i);
    }

    /// <summary>
    /// Redraws the toolbar and the set-shortcut prompt without rebuilding either page.
    /// </summary>
    public override void SoftRefresh()
    {
        RefreshToolbar();
        setShortcutPrompt.Set();
    }

    #endregion

    /// <summary>The shortcut menu's view that the game scene held, open until the first update after the load closes it: its toolbar slots, cancel and exit prompts, the tools page with a slot for each inventory slot in one column, and the buildings page with a filter tab for each schematics header.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static EditShortcutMenuUI CreateView(Transform parent)
    {
        var menu = CreatePart<EditShortcutMenuUI>(nameof(EditShortcutMenuUI), parent);
        // The menu root gets a CanvasGroup, and each prompt below gets its own.
        menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        // Local shorthand for CreatePart with the same name and parent arguments.
        T Part<T>(string name, Transform partParent) where T : Component => CreatePart<T>(name, partParent);
        foreach (var prompt in new[] { menu.cancelPrompt = Part<ButtonPromptUI>("Cancel", menu.transform), menu.exitMenuPrompt = Part<ButtonPromptUI>("ExitMenu", menu.transform) })
            prompt.canvasGroup = prompt.gameObject.AddComponent<CanvasGroup>();
        // Creates one toolbar slot per maximum toolbar capacity, each with an image, an index
        // label, and selected and arrow overlays.
        for (int i = 0; i < SaveState.ToolbarSettingsData.MAX_CAPACITY; i++)
        {
            var slot = Part<ToolbarSlotUI>("ToolbarSlot" + i, menu.transform);
            slot.resourceImage = slot.gameObject.AddComponent<Image>();
            // The icon and the index share one CanvasGroup, so fading either one fades both.
            slot.iconCanvasGroup = slot.indexCanvasGroup = slot.gameObject.AddComponent<CanvasGroup>();
            slot.toolbarIndex = Part<TextMeshProUGUI>("Index", slot.transform);
            slot.selectedCanvasGroup = Part<CanvasGroup>("Selected", slot.transform);
            slot.arrowCanvasGroup = Part<CanvasGroup>("Arrow", slot.transform);
            menu.toolbarSlots.Add(slot);
        }
        var tools = menu._toolsMenu = Part<EditShortcutToolsUI>("Tools", menu.transform);
        tools.shortcutMenuUI = menu;
        // The tools page has no filter tabs, and its inventory table is one column with a row per
        // inventory slot.
        tools.filterUI = new TabFilterUI { filterUnits = new() };
        tools.inventoryUI = new ShortcutMenuInventoryUI { shortcutSlots = new(), activeShortcutSlots = new(), _tableDimensions = new Vector2Int(1, InventoryConstants.NUM_INV_SLOTS) };
        for (int i = 0; i < InventoryConstants.NUM_INV_SLOTS; i++)
            tools.inventoryUI.shortcutSlots.Add(InventoryResourceSlotUI_ShortcutMenu.CreateView(tools.transform, "Slot" + i));
        var buildings = menu._buildingsMenu = Part<EditShortcutBuildingsUI>("Buildings", menu.transform);
        buildings.shortcutMenuUI = menu;
        // Each schematics header becomes a filter tab whose four masks are one CanvasGroup named
        // after the header title.
        buildings.filterUI = new TabFilterUI { filterUnits = GameDefines.instance.schematicsHeaderEntries.Select(header =>
        {
            var mask = Part<CanvasGroup>(header.title, buildings.transform);
            return new TabFilterUI.FilterUnit { filterType = header, selectedMask = mask, leftUnselectedMask = mask, rightUnselectedMask = mask, _highlight = mask };
        }).ToList() };
        return menu;
    }
}
