/*
 * Drives the combined inventory-and-crafting carousel menu. Three focus flags (inventory, toolbar,
 * crafting) decide which page supplies the selected resource, and refreshing and input are handed
 * on to the inventory page and the recipe page. The focus setters call SoftRefresh only when a
 * flag actually changes. RefreshMouseOverStatus sets the flags without refreshing, and
 * ProcessInput clears them on every pass. Refresh combines the flags with the active input device
 * to show, hide and relabel the button prompts. CreateView builds a bare instance with both pages,
 * one inventory slot per player stack and a hidden recipe slot prefab.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Rewired;

using UnityEngine;

using NaughtyAttributes;


/// <summary>
/// Applied to root carousel tool "Crafting".
/// Controls all the logic of the Crafting tool's UI.
/// </summary>
public class InventoryAndCraftingUI : CarouselMenu
{
    /// <summary>
    /// Assigned in Awake; if more than one instance wakes, the last one to do so is kept.
    /// </summary>
    public static InventoryAndCraftingUI instance;

    public void Awake() {
        instance = this;
    }

    [SerializeField] public InventoryPageUI _inventoryPage;
    [SerializeField] public RecipePageUI _recipePage;

    public RectTransform[] additionalTopLevelRects;

    [Header("Button Prompts")]

    [SerializeField] public List<ButtonPromptUI> allButtonPrompts;
    [SerializeField] public ButtonPromptUI assignToHotbarPrompt;

    [Space(10)]
    public bool inventoryHasFocus;
    public InventoryUI playerInvUI;
    public InventoryUI storageInvUI;

    public bool hotbarEdit;

    public GraphicRaycaster raycasterForCrafting;
    public GraphicRaycaster raycasterForInventory;

    public CanvasGroup bpHoldResource;
    public CanvasGroup bpInventoryHover;
    public CanvasGroup bpCraftingHover;
    public CanvasGroup bpToolbarHold;
    public CanvasGroup bpToolbarHover;

    [Header("Toolbar Button Prompts")]
    public ButtonPromptUI bpAssignTo;
    public ButtonPromptUI bpSwapWith;
    public ButtonPromptUI bpChangePrimaryToolbar;
    public ButtonPromptUI bpChangeSecondaryToolbar;

    [Space(10)]
    public CanvasGroup bgBlurCG;
    
    /// <summary>
    /// Snapshot taken in ProcessInput of whatever selectedInfo and selectedInfoIndex resolved to.
    /// RegisterMenu and the shortcut key path restore the inventory selection from the index.
    /// </summary>
    public ResourceInfo _lastSelectedInfo;
    public int _lastSelectedInfoIndex;
    /// <summary>
    /// Focus flags that selectedInfo checks in the order inventory, toolbar, crafting, so when more
    /// than one is set the earlier one wins.
    /// </summary>
    public bool _isOverToolbar;
    public bool _isOverInventory;
    public bool _isOverCrafting;
    public bool _isHoldingResStack;
    public bool _isHoldingAnything;
    public bool _isHoveringOverInventory;
    public int _lastScreenHeight;
    public int _lastScreenWidth;
    public bool menuJustOpened;
    public Vector2Int lastRecipeCoords;
    public Vector2Int lastInventoryCoords;

    public InventoryPageUI inventoryPage => _inventoryPage;
    public RecipePageUI recipePage => _recipePage;

    /// <summary>
    /// With hotbarEdit on this is the full inventory slot count; otherwise it is 5.
    /// </summary>
    public int selectedToolbarCapacity => hotbarEdit ? inventoryPage.inventorySlots.Count : 5;   
    
    public bool isOverToolbar => _isOverToolbar;

    /// <summary>
    /// Uses the first focus flag that is set: the inventory page's selection, then the resource
    /// assigned to the current hotbar slot, then the recipe page's selection. Null when no flag is
    /// set.
    /// </summary>
    public ResourceInfo selectedInfo => _isOverInventory ? inventoryPage.selectedInfo : _isOverToolbar ? inventoryPage.ReturnHotbarAssignedResource() : 
     _isOverCrafting ? recipePage.selectedInfo : null;

    /// <summary>
    /// Same priority as selectedInfo, but crafting focus, or no focus at all, yields 0.
    /// </summary>
    public int selectedInfoIndex => _isOverInventory ? inventoryPage.selectedInfoIndex : _isOverToolbar ? inventoryPage._hotbarIndex : 0;

    /// <summary>
    /// Refreshes both pages. Then, if toolbar focus is still set and neither alternate modifier of
    /// action 0's binding is held, it reselects the inventory slot saved in _lastSelectedInfoIndex.
    /// </summary>
    public override void RegisterMenu()
    {
        // Open default inventory page.
        KeyBind bind = PlayerInput.GetKeyboardAndMouseplayer().FindActionID(0).GetKeys(); // should be KeyCode.Tab
        
        _inventoryPage.Refresh();
        _recipePage.Refresh();

        if (_isOverToolbar)
        {
            if (!bind.alternateModifier1Pressed && !bind.alternateModifier2Pressed)
                inventoryPage.SetSelected(_lastSelectedInfoIndex);
        }
    }

    /// <summary>
    /// Sequence: flag the fresh open, let the base open the menu, refresh the pages through
    /// RegisterMenu, then activate and reset the player's full UI.
    /// </summary>
    public override void Open()
    {
        menuJustOpened = true;
        Debug.Log("Opened Inventory.");
        base.Open();
        RegisterMenu();
        Player.instance.full_UI.gameObject.SetActive(true);
        Player.instance.full_UI.RefreshWithDefaultSettings();
    }

    public override void OnOpen()
    {
        // Opening always starts with inventory focus and the scroll view at the top, since 1 is
        // the top in normalized vertical position.
        _isOverInventory = true;

        inventoryPage.scrollView.verticalNormalizedPosition = 1;

        base.OnOpen();
    }
    /// <summary>
    /// Returns to the carousel and sets ControlRebindingDevice.refreshControl to 2.
    /// </summary>
    public override void Close(bool closeCarousel = false)
    {

        CarouselUI.ReturnCarousel();
        ControlRebindingDevice.refreshControl = 2;
    }
    /// <summary>
    /// Hides the player's full UI that Open switched on, then lets the base close.
    /// </summary>
    public override void OnClose(bool closeCarouselUI=true)
    {
        Player.instance.full_UI.gameObject.SetActive(false);
        base.OnClose(closeCarouselUI);
    }

    /// <summary>
    /// Mouse-driven focus switch. If switchToInventory is true, only inventory focus remains. If it
    /// is false, inventory focus is cleared and toolbar focus is kept if it was set; otherwise
    /// focus moves to crafting.
    /// </summary>
    public void MouseoverSwitchFocus(bool switchToInventory)
    {
        inventoryPage.SetBothUnselected();

        // Previous flags are kept so that SoftRefresh runs only when focus really changed.
        bool prevInventory = _isOverInventory;
        bool prevToolbar   = _isOverToolbar;
        bool prevCrafting  = _isOverCrafting;
        _isOverInventory = switchToInventory;
        _isOverToolbar = !_isOverInventory && prevToolbar;
        _isOverCrafting = !switchToInventory && !prevToolbar;

        if (_isOverInventory != prevInventory ||
            _isOverToolbar   != prevToolbar ||
            _isOverCrafting  != prevCrafting)
            SoftRefresh();
    }
    /// <summary>
    /// Controller toggle between the pages. Inventory focus flips, crafting becomes set when
    /// inventory or toolbar had focus, and toolbar focus always clears. Example: from crafting-only
    /// focus the result is inventory on and crafting off; from inventory focus it is crafting on
    /// and inventory off.
    /// </summary>
    public void SwitchFocus(bool returnToLastCoord = false, bool setCoords = true)
    {
        inventoryPage.ResetBoth();
        recipePage.ResetBoth();

        bool prevInventory = _isOverInventory;
        bool prevToolbar   = _isOverToolbar;
        bool prevCrafting  = _isOverCrafting;
        _isOverCrafting = _isOverInventory || _isOverToolbar;
        _isOverInventory = !prevInventory;
        _isOverToolbar = false;

        // Coordinate moves are skipped when _controllerIndeces is empty, even if setCoords was
        // requested.
        setCoords = setCoords && _controllerIndeces.Count > 0;
        if (setCoords)
        {
            Vector2Int origCoord = _controllerCoordinates;
            // Landing on the inventory uses lastInventoryCoords or (0, 4); landing on recipes uses
            // lastRecipeCoords or (0, 0). SetSelectableObject runs only when the coordinate
            // actually changed.
            if (_isOverInventory)
                 _controllerCoordinates = returnToLastCoord ? lastInventoryCoords : new(0, 4);
            else 
                _controllerCoordinates = returnToLastCoord ? lastRecipeCoords  : new(0, 0);

            if (origCoord != _controllerCoordinates)
                SetSelectableObject();
        }

        if (_isOverInventory != prevInventory ||
            _isOverToolbar   != prevToolbar   ||
            _isOverCrafting  != prevCrafting)
            SoftRefresh();
    }
    /// <summary>
    /// Raycasts the mouse position through the two page raycasters and sets inventory and crafting
    /// focus independently, so both can be true at once. Toolbar focus is always cleared, and no
    /// refresh is triggered.
    /// </summary>
    public void RefreshMouseOverStatus()
    {
        // Call when moving over the inventory regarding recipes.
        // UI is nested inside of Side Menu like the recipe page.
        List<RaycastResult> results = new();

        PointerEventData pointerData = new PointerEventData (EventSystem.current)
        {
            position = Input.mousePosition
        };
        
        raycasterForInventory.Raycast(pointerData, results);
        _isOverInventory = results.Count > 0;

        // The results list is reused, so it must be emptied before the second raycast or inventory
        // hits would count as crafting hits.
        results.Clear();
        raycasterForCrafting.Raycast(pointerData, results);
        _isOverCrafting = results.Count > 0;

        _isOverToolbar = false;
    }
    /// <summary>
    /// Rebuilds prompt visibility and text from the focus flags, the input device and the current
    /// recipe.
    /// </summary>
    public void Refresh()
    {
        // Refresh the buttons for crafting and assigning items to the hotbar.    
        bpHoldResource.alpha   = _isOverInventory ? 1 : 0;
        bpInventoryHover.alpha = _isOverInventory ? 1 : 0;
        bpCraftingHover.alpha  = _isOverCrafting  ? 1 : 0;

        bool hasKeyboardControl = !usingController;
        bpToolbarHold.alpha    = _isOverToolbar & hasKeyboardControl ? 1 : 0;
        bpToolbarHover.alpha   = _isOverToolbar & hasKeyboardControl ? 1 : 0;
        // With keyboard and mouse the selection is pulled to column 1, row _hotbarIndex % 5; for
        // example, hotbar index 7 gives (1, 2). With a controller the current controller
        // coordinates are used unchanged.
        Vector2Int pulledUpCoords = hasKeyboardControl ? new Vector2Int(1, inventoryPage._hotbarIndex % 5) : _controllerCoordinates;// mouse control
        _inventoryPage.SetSelectedCoordinates(pulledUpCoords.x, pulledUpCoords.y);

        ResourceInfo secondaryResource = recipePage._selectedRecipeUI.ReturnSecondaryInfo();
        // Column 1 counts as the inventory column and column 0 as the recipe column for the
        // extra-info panels and prompts below.
        bool isInvCoord   = pulledUpCoords.x == 1;
        bool isRecipeCoord= pulledUpCoords.x == 0;
        // Both extra-info panels are filled only under inventory focus and are given null
        // otherwise.
        _inventoryPage._extraInfo.SetInfo (_isOverInventory & isRecipeCoord ? selectedInfo : null);
        recipePage._extraInfo.SetInfo(_isOverInventory & isInvCoord  ? secondaryResource : null);
        
        bpAssignTo.gameObject.SetActive(_isOverInventory && hasKeyboardControl);

        // A recipe counts as shown when the selected recipe slot has a resource type; craftability
        // is only queried in that case.
        bool recipeHasInfo = recipePage._selectedRecipeUI._resourceType != null;
        bool canCurrentlyCraft = recipeHasInfo && recipePage.currentRecipeSO.IsRecipeCraftable();

        // Takes the first recipe output filtered to the Produce and KeySchematic categories, so
        // that filtered list must not be empty. The count is 0 when no recipe is shown, and it
        // also fills the "Need N materials" text.
        int taskReqResourceCount = recipeHasInfo ? PlayerState.MatchingTaskRequirementCount(recipePage.currentRecipeSO.GetFilteredResourceOutputs(ResourceCategory.Produce, ResourceCategory.KeySchematic)[0].info) : 0;
        bool isDemandedResource  = taskReqResourceCount > 0;
        bool willBenefit         = isDemandedResource && canCurrentlyCraft;
        // Shown only in the recipe column, in one of two cases: under inventory focus with a shown
        // recipe that is neither craftable nor demanded, or under crafting focus with a craftable
        // recipe. The active state is written again below from the column alone.
        bpCraftingHover.gameObject.SetActive(isRecipeCoord && ((_isOverInventory && recipeHasInfo && !canCurrentlyCraft && !isDemandedResource)
                                                            || (_isOverCrafting  && canCurrentlyCraft && recipeHasInfo)));
        ButtonPromptUI craftingPrompt = bpCraftingHover.GetComponent<ButtonPromptUI>();
        // Under crafting focus, a recipe that cannot be crafted shows the materials count and any
        // other recipe shows "Craft Item". Under inventory focus, a selected resource that the
        // current recipe uses shows "See Recipe".
        if (_isOverCrafting && recipeHasInfo)
        {
            if (!canCurrentlyCraft) craftingPrompt.promptText.text = $"Need {taskReqResourceCount} materials";
            else if (isDemandedResource && willBenefit) craftingPrompt.promptText.text = "Craft Item";
            else                    craftingPrompt.promptText.text = "Craft Item";
        }
        else if (_isOverInventory
              && recipePage.SelectedRecipeUses(selectedInfo) && selectedInfo != null) { craftingPrompt.promptText.text = "See Recipe"; }
        else                                    craftingPrompt.promptText.text = "Craft Item";


        Inv_SlotUI active = inventoryPage.activeSlot;
        // With no selection, the inventory data entry at 0 is read instead, so the swap check
        // below always has a stack.
        ResourceStack   infoStack = selectedInfo is null ? InventorySystem.GetInventoryData()[0] : InventorySystem.GetInventoryData()[selectedInfo]; 
        
        bpCraftingHover.gameObject.SetActive(pulledUpCoords.x == 0);
        bpAssignTo.gameObject.SetActive(pulledUpCoords.x == 1);
        // The swap prompt needs all of the following: the inventory column, a hotbar index inside
        // the toolbar data, a selected stack at a different index with at least one item, and
        // either nothing held or hotbar editing off.
        bpSwapWith.gameObject.SetActive(pulledUpCoords.x == 1 && inventoryPage._hotbarIndex < InventorySystem.toolbarData.items.Count && inventoryPage._hotbarIndex != infoStack.index
                                       && infoStack.count > 0 && (!_isHoldingAnything || !hotbarEdit));
    }
    /// <summary>
    /// Clears page selections, snapshots the current selection, handles the shortcut key, clears
    /// all three focus flags and soft-refreshes, and then passes input to the recipe page.
    /// </summary>
    public override void ProcessInput()
    {
        inventoryPage.SetBothUnselected();

        _inventoryPage.ResetBoth();
        _recipePage.ResetBoth();

        // True when the carousel's current menu is an InventoryAndCraftingUI; only then is the
        // snapshot taken.
        _isHoveringOverInventory = this as InventoryAndCraftingUI is not null && menu as InventoryAndCraftingUI is not null;

        if (_isHoveringOverInventory)
        {
            // The snapshot has to come before the flags are cleared below, because selectedInfo is
            // null once no focus flag is set.
            _lastSelectedInfo = selectedInfo;
            _lastSelectedInfoIndex = selectedInfoIndex;
        }

        // Shortcuts for ShortcutMenu.
        if (true)
        {
            KeyBind bind = PlayerInput.GetKeyboardAndMouseplayer().FindActionID(0).GetKeys(); // should be KeyCode.Tab
            
            // A press of any of the three keys bound to action 0, with toolbar focus set and no
            // alternate modifier held, returns the inventory selection to the saved index.
            if (Input.GetKeyDown(bind.mainKeycode) || Input.GetKeyDown(bind.alternateKeycode) || Input.GetKeyDown(bind.alternateKeycode2))
            {
                if (_isOverToolbar)
                {
                    KeyBind bind2 = PlayerInput.GetKeyboardAndMouseplayer().FindActionID(0).GetKeys(); // should be KeyCode.Tab
                    if (!bind2.alternateModifier1Pressed && !bind2.alternateModifier2Pressed)
                        inventoryPage.SetSelected(_lastSelectedInfoIndex);
                }
            }

            // After this, selectedInfo stays null until a focus setter runs again.
            _isOverToolbar = false;
            _isOverInventory = false;
            _isOverCrafting = false;

            SoftRefresh();
        }        
        _recipePage.ProcessInput();
    }
    /// <summary>
    /// Lighter than Refresh: it clears the inventory selection and lets each page soft-refresh
    /// itself, without touching the button prompts.
    /// </summary>
    public override void SoftRefresh()
    {
        inventoryPage.SetBothUnselected();

        _inventoryPage.SoftRefresh();
        _recipePage.SoftRefresh();
    }

    /// <summary>The screen's view that the game scene held: its canvas, the inventory page with a slot for each of the player's stacks, the recipe page with its slot prefab and inspector name.</summary>
    public static InventoryAndCraftingUI CreateView(Transform parent)
    {
        var menu = new GameObject("InventoryAndCraftingUI").AddComponent<InventoryAndCraftingUI>();
        menu.transform.SetParent(parent);
        menu.canvasGroup = menu.gameObject.AddComponent<CanvasGroup>();
        menu.myCanvas = menu.gameObject.AddComponent<Canvas>();
        menu.myRaycaster = menu.gameObject.AddComponent<GraphicRaycaster>();
        menu.myScrollRects = new ScrollRect[0];
        menu.menuType = CarouselMenuType.Inventory;
        // Local shorthand over CreatePart that creates each part under the given parent.
        T Part<T>(string name, Transform partParent) where T : Component => CreatePart<T>(name, partParent);
        menu._inventoryPage = Part<InventoryPageUI>("InventoryPage", menu.transform);
        menu._inventoryPage.inventorySlots = new List<Inv_SlotUI>();
        // One slot per stack in the player's inventory, in stack order, so Player.instance must
        // exist before this runs.
        for (int i = 0; i < Player.instance.inventory.myInv.myStacks.Length; i++)
        {
            Inv_SlotUI slot = Part<Inv_SlotUI>("Slot" + i, menu._inventoryPage.transform);
            slot.selectedMask = slot.gameObject.AddComponent<CanvasGroup>();
            slot.label = Part<TMPro.TextMeshProUGUI>("Label", slot.transform);
            menu._inventoryPage.inventorySlots.Add(slot);
        }
        // The recipe page gets a back-reference to this menu.
        RecipePageUI recipes = menu._recipePage = Part<RecipePageUI>("RecipePage", menu.transform);
        recipes.combinedMenuUI = menu;
        recipes.highlightCursor = Part<CanvasGroup>("HighlightCursor", recipes.transform);
        recipes.content = Part<RectTransform>("Content", recipes.transform);
        recipes.resourceName = Part<TMPro.TextMeshProUGUI>("ResourceName", recipes.transform);
        recipes._curResInfoList = new List<ResourceInfo>();
        recipes._slotsPool = new List<RecipeSlotUI>();
        recipes._resInfoSorter = new RecipePageUI.DisplayResourceSorter();
        // The prefab is a deactivated child of the recipe page. Its masks, icon and selected mask
        // are built here, with a one-second selection pulse.
        RecipeSlotUI prefab = recipes.recipeSlotPrefab = Part<RecipeSlotUI>("RecipeSlot", recipes.transform);
        prefab.gameObject.SetActive(false);
        prefab.coloredMask = prefab.gameObject.AddComponent<CanvasGroup>();
        prefab.grayedOutMask = Part<CanvasGroup>("GrayedOut", prefab.transform);
        prefab.redMask = Part<CanvasGroup>("Red", prefab.transform);
        prefab.selectedIndication = Part<CanvasGroup>("Selected", prefab.transform);
        prefab.selectionDuration = 1f;
        prefab.bouncingUndiscovered = Part<RectTransform>("Undiscovered", prefab.transform);
        prefab.resourceIcons = new List<Image> { Part<Image>("Icon", prefab.transform) };
        prefab.selectedMasks = new List<CanvasGroup> { Part<CanvasGroup>("SelectedMask", prefab.transform) };
        prefab.resourceCountTexts = new List<TMPro.TextMeshProUGUI>();
        return menu;
    }
}
