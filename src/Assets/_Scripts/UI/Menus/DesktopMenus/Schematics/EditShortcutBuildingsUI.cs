/*
 * Drives the buildings page of the shortcut editor. The current schematics tab
 * (selectedFilterIndex) is shown as one recipe group per level1 header, each filled with a recipe
 * slot for every level2 entry, and both kinds of widget are kept in stacks for reuse. Refresh
 * rebuilds that layout, and Set highlights the slot at _selectedCoords, which SetCoords changes
 * from D-pad, stick and filter-tab input. UpdateBuildingsMenu, which runs only while the page has
 * focus, scrolls the view, fills the inspector from the selected slot and refreshes the tab
 * prompt. The parent EditShortcutMenuUI reads activeRecipeSlots and the selected coordinates to
 * write a building into a toolbar slot, and Open and Close gate both the update and input paths.
 */
using NaughtyAttributes;
using Rewired;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class EditShortcutBuildingsUI : MonoBehaviour
{
    #region Inspector
    [SerializeField] public TabFilterUI           filterUI;
    [SerializeField] public GameObject            contentObj;
    
    [Space(10)]
    [SerializeField] public RecipeSlotUI_ShortcutMenu recipeSlotPrefab;
    [SerializeField] public RecipeGroupUI             recipeGroupPrefab;
    [Space(10)]
    [SerializeField] public RectTransform inactiveSlotsParent;
    [SerializeField] public RectTransform recipeGroupsParent;

    [Space(10)]
    [SerializeField] public RectTransform viewport;
    [SerializeField] public RectTransform content;
    [SerializeField] public Scrollbar     scrollbar;

    [Space(10)]
    [SerializeField] public EditShortcutMenuUI shortcutMenuUI;

    [Space(10)]
    [SerializeField] public ButtonPromptUI changeTabsPrompt;


    [Space(10)]
    [Header("Inspector")]
    [SerializeField] public CanvasGroup           inspectorContentMask;
    [SerializeField] public CanvasGroup           inspectorNoRecipeMask;
    [SerializeField] public TextMeshProUGUI       resourceName;
    [SerializeField] public TextMeshProUGUI       resourceDescription;
    [SerializeField] public Image                 resourceIcon;

    #endregion
    // Internal
    public Stack<RecipeSlotUI_ShortcutMenu> inactiveRecipeSlots;
    /// <summary>
    /// Slots in the order Refresh created them, one per level2 entry including raw ingredients;
    /// list indices from inventoryIndexAtCoord look slots up here.
    /// </summary>
    public List<RecipeSlotUI_ShortcutMenu>  activeRecipeSlots;
    /// <summary>
    /// Pooled groups waiting for reuse by GetNewRecipeGroup; RecipeGroupHardClear refills it.
    /// </summary>
    public Stack<RecipeGroupUI>             inactiveRecipeGroups;
    /// <summary>
    /// A set, so adding the same group twice keeps only one entry.
    /// </summary>
    public HashSet<RecipeGroupUI>           activeRecipeGroups;


    public float                 leftJoystickStartTime;    // Used when the joystick is hovering
    public float                 rightJoystickStartTime;   // Used when the joystick is hovering
    public bool                  leftJoystickUseShortWait; // Used to dictate which wait time to use 
    /// <summary>
    /// Direction of the last step that moved the selection; comparing it with
    /// JoystickHelper.curDirection tells a fresh push apart from a hold.
    /// </summary>
    public Direction_4Way lastLeftStickDirection;
    public Direction_4Way lastRightStickDirection;
    /// <summary>
    /// Repeat delays in seconds of real time; the long one applies while leftJoystickUseShortWait
    /// is false.
    /// </summary>
    public float                 joystickLongWait;
    public float                 joystickShortWait;
    public float                 joystickThreshold;


    /// <summary>
    /// Which level0 tab of GameDefines the page shows; every derived property below reads it, and
    /// ClearAll resets it to 0.
    /// </summary>
    public int                     selectedFilterIndex;
    public Vector2Int              _selectedCoords;

    /// <summary>
    /// Not serialized, so it starts false until Open sets it.
    /// </summary>
    [NonSerialized]
    public bool                    hasFocus;
    public bool                    isOpen;
    public bool                    hadFocus;
    /// <summary>
    /// Copied from the parent menu's toolbar selectedIndex on each Refresh; tempSelectedInfo treats
    /// any value outside activeRecipeSlots as no selection.
    /// </summary>
    public int                     _tempSelectedIndex;
    public bool                    inputIsLocked;

    public Vector2Int              selectedCoords => _selectedCoords;
    public GameDefines             schematicsData => GameDefines.instance;
    /// <summary>
    /// Width is the tab's wideness and height its number of level1 headers; both are read from
    /// GameDefines again on every access.
    /// </summary>
    public Vector2Int              tableDimensions => new Vector2Int(schematicsData.Level0Tab(selectedFilterIndex).wideness, schematicsData.Level0Tab(selectedFilterIndex).level1s.Count);
    /// <summary>
    /// Column-major index: with a height of 3, coordinates (2, 1) give 2 * 3 + 1 = 7.
    /// </summary>
    public int                     selectedIndex => _selectedCoords.x * tableDimensions.y + _selectedCoords.y;
    public ResourceInfo selectedRecipe => schematicsData.Level0Tab(selectedFilterIndex).GetInfoAtCoord(selectedCoords);

    public void Start()
    {
        // These collections must exist before Refresh or any clear runs, because those methods use
        // them without null checks.
        inactiveRecipeSlots   = new Stack<RecipeSlotUI_ShortcutMenu>();
        activeRecipeSlots     = new List<RecipeSlotUI_ShortcutMenu>();
        inactiveRecipeGroups  = new Stack<RecipeGroupUI>();
        activeRecipeGroups    = new HashSet<RecipeGroupUI>();
    }

    public void UpdateBuildingsMenu()
    {
        // Nothing is updated while another page has focus.
        if (!hasFocus)
            return;

        UpdateScrollviewPosition();
        // The inspector reads activeRecipeSlots, so it expects Refresh to have built the current
        // tab.
        UpdateInspector();
        UpdateButtonSuggestions();
    }

    public void UpdateScrollviewPosition()
    {
        // This method leaves tabs wider than five columns where they are.
        if (schematicsData.Level0Tab(selectedFilterIndex).wideness > 5)
            return;

        // Should almost never be with an extent of 5 columns
        Vector2 viewportSizeAdj = new Vector2(0, viewport.rect.size.y);
        Vector2 contentSizeAdj  = new Vector2(0, schematicsData.Level0Tab(selectedFilterIndex).wideness * 160);
        // Content height is 160 units per column of wideness, and only the y axis scrolls. With
        // wideness 4, a viewport 400 high and the scrollbar at 0.5, the content moves to y = 0.5 *
        // (640 - 400) = 120.
        Vector2 scrollPosn      = scrollbar.value * (contentSizeAdj - viewportSizeAdj);

        // A NaN scrollbar value would carry into the position, so the content falls back to zero
        // instead.
        if (float.IsNaN(scrollbar.value))
            scrollPosn = Vector2.zero;

        content.anchoredPosition3D = scrollPosn;
    }

    public void UpdateInspector()
    {
        // Exactly one of the two masks is visible: the no-recipe panel for a tab with no headers,
        // and the content panel otherwise.
        inspectorNoRecipeMask.alpha = (schematicsData.Level0Tab(selectedFilterIndex).level1s.Count <= 0 ? 1 : 0);
        inspectorContentMask.alpha  = (schematicsData.Level0Tab(selectedFilterIndex).level1s.Count > 0  ? 1 : 0);

        // Returning here keeps an empty tab from indexing activeRecipeSlots.
        if (schematicsData.Level0Tab(selectedFilterIndex).level1s.Count <= 0)
            return;

        // The tab turns the coordinates into an index into activeRecipeSlots, which holds the
        // matching slot only if Refresh last built this same tab.
        RecipeSlotUI_ShortcutMenu targetSlot = activeRecipeSlots[schematicsData.Level0Tab(selectedFilterIndex).inventoryIndexAtCoord(selectedCoords)];

        resourceName.text        = targetSlot.resourceType.name;
        resourceDescription.text = targetSlot.resourceType.description;
        // The first entry of resourceIcons is the one SetRecipeSlot fills with the recipe sprite.
        resourceIcon.sprite      = targetSlot.resourceIcons[0].sprite;
    }

    public void UpdateButtonSuggestions()
    {
        changeTabsPrompt.Set();
    }

    /// <summary>
    /// Stores the coordinates, passes coords.x to the filter's Set, unselects every slot, then
    /// selects the slot now at the coordinates.
    /// </summary>
    public void SetCoords(Vector2Int coords)
    {
        _selectedCoords = coords;
        filterUI.Set(coords.x);
        ClearTempSelection();
        Set();
    }

    #region Input

    public void ProcessInput()
    {
        // Input runs only while the page is open, focused and not locked. D-pad left and right
        // move across filter tabs through the greedy toggles, which return the coordinates to jump
        // to.
        if (inputIsLocked || !hasFocus || !isOpen)
            return;

        if (ReInput.players.GetPlayer(0).GetButtonDown("DPad Left"))
            SetCoords(filterUI.GreedyToggleLeft());

        if (ReInput.players.GetPlayer(0).GetButtonDown("DPad Right"))
            SetCoords(filterUI.GreedyToggleRight());

        // This button closes the whole shortcut menu, not only this page.
        if (ReInput.players.GetPlayer(0).GetButtonDown("Open Shortcut Menu"))
            shortcutMenuUI.OnClose();

        ProcessJoystick();
        ProcessButtonPresses();
    }

    /// <summary>
    /// The horizontal stick steps across filter tabs and the vertical stick steps the x coordinate.
    /// An axis counts only while the other reads exactly zero, and a push in a new direction acts
    /// at once while a held push repeats after a wait.
    /// </summary>
    public void ProcessJoystick()
    {
        // Time out the joystick input
        if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
        {
            // A direction that differs from the one stored at the last step counts as a new push.
            bool stillHoldingJoystickInCurrentDirection = lastLeftStickDirection == JoystickHelper.curDirection;
            float modifier                              = Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                // The timer starts on the first held frame after a step, so a 0.3 second wait
                // started at 5.0 fires on the first frame at or past 5.3.
                if(leftJoystickStartTime == 0)
                    leftJoystickStartTime = ReInput.time.realtimeSinceStartup;
                // The vertical block below clears leftJoystickUseShortWait on every frame the
                // vertical axis is zero, so during a purely horizontal hold the flag reads false
                // here and repeats use joystickLongWait.
                float timeHeldDown        = ReInput.time.realtimeSinceStartup - leftJoystickStartTime;

                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Gate based on wait times
                if(ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") != 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
                    if(timeHeldDown >= selectedWaitTime)
                    {
                        if (modifier > 0)
                            SetCoords(filterUI.GreedyToggleRight());
                        else
                            SetCoords(filterUI.GreedyToggleLeft());
                        leftJoystickUseShortWait = true;
                        lastLeftStickDirection   = JoystickHelper.curDirection;
                        leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
                    }
            }
            else
            {
                // A fresh push steps immediately, without waiting.
                if (modifier > 0)
                    SetCoords(filterUI.GreedyToggleRight());
                else
                    SetCoords(filterUI.GreedyToggleLeft());
                
                leftJoystickUseShortWait = true;
                lastLeftStickDirection   = JoystickHelper.curDirection;
                leftJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
            }
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait = false;
            // Releasing the horizontal axis forgets the direction and the timer, so the next push
            // acts at once.
            lastLeftStickDirection   = Direction_4Way.None;
            leftJoystickStartTime    = 0;
        }


        // Time out the joystick input
        if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") != 0)
        {
            // Set selected based on where highlight went to
            bool stillHoldingJoystickInCurrentDirection = lastRightStickDirection == JoystickHelper.curDirection;
            // The sign is negated, so a positive vertical reading takes the else branch and raises
            // x by one, while a negative reading lowers it; both are clamped to [0, wideness - 1].
            float modifier                              = -Mathf.Sign(ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware"));

            if (stillHoldingJoystickInCurrentDirection)
            {
                if (rightJoystickStartTime == 0)
                    rightJoystickStartTime = ReInput.time.realtimeSinceStartup;
                // The wait chosen below reads leftJoystickUseShortWait, which the horizontal reset
                // above clears on every frame the horizontal axis is zero, so vertical repeats
                // also use joystickLongWait.
                float timeHeldDown        = ReInput.time.realtimeSinceStartup - rightJoystickStartTime;

                // Set the correct wait time
                float selectedWaitTime = leftJoystickUseShortWait ? joystickShortWait : joystickLongWait;

                // Gate based on wait times
                if (ReInput.players.GetPlayer(0).GetAxis("Move Horizontal RawHardware") == 0 && ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") != 0)
                    if (timeHeldDown >= selectedWaitTime)
                    {
                        if (modifier > 0)
                            SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x - 1, 0, tableDimensions.x - 1), _selectedCoords.y));
                        else
                            SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x + 1, 0, tableDimensions.x - 1), _selectedCoords.y));
                        rightJoystickStartTime    = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
                        leftJoystickUseShortWait  = true;
                        lastRightStickDirection   = JoystickHelper.curDirection;
                    }
            }
            else
            {
                if (modifier > 0)
                    SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x - 1,  0, tableDimensions.x - 1), _selectedCoords.y));
                else
                    SetCoords(new Vector2Int(Mathf.Clamp(_selectedCoords.x + 1, 0, tableDimensions.x - 1), _selectedCoords.y));
                
                leftJoystickUseShortWait = true;
                lastRightStickDirection   = JoystickHelper.curDirection;
                rightJoystickStartTime  = 0; // Yes, this should be here, basically we just throw the start time out once we count an input, Hold condition is at the top of this
            }
        }
        else if (ReInput.players.GetPlayer(0).GetAxis("Move Vertical RawHardware") == 0)
        {
            // Reset wait time toggle
            leftJoystickUseShortWait  = false;
            // Releasing the vertical axis clears the vertical direction and timer, and it also
            // clears the shared short-wait flag.
            lastRightStickDirection   = Direction_4Way.None;
            rightJoystickStartTime    = 0;
        }
    }

    public void ProcessButtonPresses()
    {
        // Only a slot whose highlight mask is visible reacts: Confirm toggles it and Cancel
        // unselects it.
        foreach (var rr in activeRecipeGroups)
            foreach (var slot in rr.recipeSlots)
            {
                if (slot.highlightedMask.alpha > 0)
                {
                    if (ReInput.players.GetPlayer(0).GetButtonDown("Confirm")) { slot.Toggle(); break; }
                    if (ReInput.players.GetPlayer(0).GetButtonDown("Cancel"))  { slot.SetSelected(false); break; }
                }
            }
    }
    #endregion
    #region Tools

    public ResourceInfo tempSelectedInfo
    {
        // Out-of-range values such as -1 give null rather than throwing.
        get { return (_tempSelectedIndex >= 0 && _tempSelectedIndex < activeRecipeSlots.Count) ? activeRecipeSlots[_tempSelectedIndex].resourceType : null; }
    }

    /// <summary>
    /// Hands the temporarily selected recipe and the current coordinates to the parent menu.
    /// </summary>
    public void TryCreateShortcut()
    {
        shortcutMenuUI.tryPlaceInfo     = tempSelectedInfo;
        shortcutMenuUI.lastBuildingCoords = selectedCoords;
    }

    public void ClearTempSelection()
    {
        // Unselects every active slot, passing true as the second argument to each.
        foreach (var slot in activeRecipeSlots)
            slot.SetSelected(false, true);
    }

    #endregion
    #region Utility

    public void SetRecipeSlot(RecipeSlotUI_ShortcutMenu newSlot, ResourceInfo info, RecipeGroupUI group)
    {
        // Raw ingredients are left unconfigured and are not added to the group, but
        // GetNewRecipeSlot still records them in activeRecipeSlots.
        if (!info.isRawIngredient)
        {
            // The coordinates come from the recipe's level0 and level1 indices, the same pair the
            // parent menu stores as lastBuildingCoords.
            newSlot.coords         = new Vector2Int(info.level0index, info.level1index);
            newSlot.resourceIcons[0].sprite = info.sprite;
            newSlot.targetHeader   = group;
            newSlot._resourceType  = info;
            group.recipeSlots.Add(newSlot);
        }
    }

    public RecipeSlotUI_ShortcutMenu GetNewRecipeSlot(ResourceInfo info, RecipeGroupUI group)
    {
        // A pooled slot is reused with its current parent; otherwise a new slot is instantiated
        // under the group's grid parent.
        RecipeSlotUI_ShortcutMenu newSlot = inactiveRecipeSlots.Count > 0
                                          ? inactiveRecipeSlots.Pop()
                                          : Instantiate(recipeSlotPrefab, group.gridParent).GetComponent<RecipeSlotUI_ShortcutMenu>();

        SetRecipeSlot(newSlot, info, group);
        activeRecipeSlots.Add(newSlot);

        return newSlot;
    }

    public RecipeGroupUI GetNewRecipeGroup(SchematicsSubHeader header)
    {
        // A pooled group is set up again for the header; otherwise a new one is instantiated under
        // recipeGroupsParent.
        RecipeGroupUI newGroup = inactiveRecipeGroups.Count > 0
                               ? inactiveRecipeGroups.Pop().SetupGroup(header)
                               : Instantiate(recipeGroupPrefab, recipeGroupsParent).GetComponent<RecipeGroupUI>().SetupGroup(header);

        // Moving each group to the last sibling keeps the groups in the order Refresh visits the
        // headers.
        newGroup.transform.SetAsLastSibling();
        activeRecipeGroups.Add(newGroup);

        return newGroup;
    }

    #endregion
    #region Selection
    
    /// <summary>
    /// Rebuilds the current tab. Slots go back to the pool, and on a hard refresh the groups do
    /// too; then a group is created per level1 header and a slot per level2 entry, and the selected
    /// slot is highlighted. Nothing happens while the page is closed.
    /// </summary>
    public void Refresh(bool hardRefresh = false)
    {
        if (!isOpen)
            return;

        // Records which toolbar slot the parent menu has selected, which may be -1.
        _tempSelectedIndex = shortcutMenuUI.selectedIndex;
        // A soft refresh returns only the slots to the pool, so the previous groups stay in
        // activeRecipeGroups.
        if (hardRefresh)
            RecipeGroupHardClear();
        else
            RecipeSlotSoftClear(activeRecipeSlots);

        foreach (SchematicsSubHeader sh in schematicsData.Level0Tab(selectedFilterIndex).level1s)
        {
            RecipeGroupUI displayGroup = GetNewRecipeGroup(sh);

            foreach (ResourceInfo recipeInfo in sh.level2s)
            {
                GetNewRecipeSlot(recipeInfo, displayGroup);
            }

            // Slot positions are laid out with twice the prefab slot's width.
            displayGroup.RefreshSlotPositions(recipeSlotPrefab.rect.sizeDelta.x * 2);
        }

        Set();
    }

    public void Set()
    {
        // Only the slot whose list index matches the coordinates is selected, and only that slot
        // gets true for the second flag.
        int selectedSlot = schematicsData.Level0Tab(selectedFilterIndex).inventoryIndexAtCoord(selectedCoords);
        for (int i = 0; i < activeRecipeSlots.Count; ++i)
            activeRecipeSlots[i].SetSelected(i == selectedSlot, i == selectedSlot);
    }

    public void RecipeGroupHardClear()
    {
        // Clear the groups
        foreach (var pp in activeRecipeGroups)
        {
            // Destroyed entries are skipped, but they are still dropped when the lists are
            // cleared.
            if (pp != null)
            {
                pp.ClearAll();
                // Pooled groups stay under recipeGroupsParent, while pooled slots move to
                // inactiveSlotsParent.
                pp.transform.SetParent(recipeGroupsParent);
                inactiveRecipeGroups.Push(pp);
            }
        }
        activeRecipeGroups.Clear();

        // Clear the slots
        foreach (var uu in activeRecipeSlots)
        {
            if (uu != null)
            {
                uu.transform.SetParent(inactiveSlotsParent);
                uu.SetSelected(false);
                inactiveRecipeSlots.Push(uu);
            }
        }
        activeRecipeSlots.Clear();
    }

    public void RecipeSlotSoftClear(List<RecipeSlotUI_ShortcutMenu> slotsToClear)
    {
        // Clear the slots
        for(int i = slotsToClear.Count - 1; i >= 0; --i)
        {

            // Walking backwards lets RemoveAt drop the current entry without shifting entries not
            // yet visited; null entries are removed without being pooled.
            if(slotsToClear[i] != null)
            {
                slotsToClear[i].transform.SetParent(inactiveSlotsParent);
                slotsToClear[i].SetSelected(false);
                // Detaching the slot from its group stops that group's recipeSlots from listing a
                // pooled slot.
                if (slotsToClear[i].targetHeader != null)
                    slotsToClear[i].targetHeader.recipeSlots.Remove(slotsToClear[i]);
                inactiveRecipeSlots.Push(slotsToClear[i]);
            }
            slotsToClear.RemoveAt(i);
        }
    }

    /// <summary>
    /// Returns every group and slot to the pools and goes back to the first tab.
    /// </summary>
    public void ClearAll()
    {
        RecipeGroupHardClear();
        selectedFilterIndex = 0;
    }

    #endregion
    #region Open / Close

    public void Open()
    {
        // Repeated calls are ignored. Open only sets flags, so the contents come from a later
        // Refresh.
        if (isOpen) return;

        hasFocus = true;
        isOpen   = true;
    }

    public void Close()
    {
        if (!isOpen) return;

        hasFocus = false;
        isOpen   = false;
        hadFocus = false;
    }

    #endregion
}
