/*
 * Drives the assembler machine menu, which switches between a status view of the target recipe
 * with its progress and a picker of the recipes this assembler's tier can make. Open binds the
 * machine reference and the player, input and output inventories. Init then builds resIdsCached,
 * the indices into GameDefines.instance.schematicsRecipeEntries that pass the tier filter, and
 * Refresh(true) fills the slots. The picker grid's cursorIndex indexes resIdsCached, which in turn
 * indexes the recipe list. Choosing a recipe sets the machine's target, first returning the
 * ingredients of a recipe already in progress. Most methods do nothing while _inventoryRef is
 * invalid, and OnClose resets it.
 */
using Mirror;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class AssemblerUI : MachineMenuWithInventoryUI<AssemblerInstance> {
    /// <summary>
    /// Last AssemblerUI to run Awake.
    /// </summary>
    public static AssemblerUI instance;

    public void Awake() {
        instance = this;
    }


    [Header("General")]
    [SerializeField]
    public CanvasGroup statusMenuGroup;
    [SerializeField]
    public CanvasGroup pickerMenuGroup;
    [SerializeField]
    public CanvasGroup outputFullIndicatorCG;

    public enum AssemblerMenuMode {
        Status,
        Picker
    }

    /// <summary>
    /// NONE marks an invalid machine reference; currentInventoryIndex never returns Player.
    /// </summary>
    public enum AssemblerInventoryIndices {
        NONE = -2,
        Player = -1,
        Output,
        Input
    }

    public AssemblerMenuMode _assemblerMenuMode;
    public AssemblerMenuMode assemblerMenuMode {
        get {
            return _assemblerMenuMode;
        }set {
            // Same-value assignments return early, so pickerMenuGroup.interactable is written only
            // on a real change; assigning _assemblerMenuMode directly skips it.
            if (_assemblerMenuMode == value) {
                return;
            }
            pickerMenuGroup.interactable = value == AssemblerMenuMode.Picker;
            _assemblerMenuMode = value;
        }
    }

    public InventoryUI inputInventoryUI;
    public InventoryUI outputInventoryUI;
    public InventoryUI playerInventoryUI;

    /// <summary>
    /// controllingInventoryIndex is clamped to the range 0 to receptacle count plus player slots
    /// plus 1 and cast to this enum; with 2 receptacles and 30 player slots the range is 0 to 33,
    /// and only 0 and 1 name members.
    /// </summary>
    public AssemblerInventoryIndices currentInventoryIndex {
        get {
            if (_inventoryRef.IsValid() == false) {
                return AssemblerInventoryIndices.NONE;
            }

            int targetIndex = controllingInventoryIndex;
            int receptacleCount = scopeInst.numInventories;
            int playerCarePackageCount = Player.instance.inventory.myInv.numSlots;

            //Clamped to the last value;
            targetIndex = Mathf.Clamp(targetIndex, 0, receptacleCount + playerCarePackageCount + 1);
            AssemblerInventoryIndices inventoryIndex = (AssemblerInventoryIndices) targetIndex;

            return inventoryIndex;
        }
    }

    [Header("Status Window")]
    [Space(10)]
    [SerializeField]
    public JoystickNavContainer pickerMenus;
    public PickerResourceGrid pickerGrid;

    [Space(10)]
    [SerializeField]
    public TextMeshProUGUI progressPercentText;
    [SerializeField]
    public Image progressBarFill;

    [Space(10)]
    [SerializeField]
    public TextMeshProUGUI statusMenu_SelectedInfoText;

    [Space(10)]
    [SerializeField]
    public TextMeshProUGUI recipeName;
    [SerializeField]
    public TextMeshProUGUI recipeMaterialsText;
    [SerializeField]
    public InventoryResourceSlotUI curSelectedRecipe;

    [SerializeField]
    public TextMeshProUGUI xCountText;

    [SerializeField]
    public ControllerInventoryButtonPrompts buttonPrompts;
    [SerializeField]
    public ButtonPromptUI changeRecipePrompt;
    [SerializeField]
    public MKBInventoryButtonPrompts mkbButtonPrompts;

    /// <summary>
    /// The picker grid's cursor stands in for the selected index in both menu modes.
    /// </summary>
    public override int selectedIndex {
        get {
            return pickerGrid.cursorIndex;
        }
    }

    /// <summary>
    /// Value of currentInventoryIndex captured at Open.
    /// </summary>
    public AssemblerInventoryIndices prevInventoryUI;

    [Header("Recipe Picker")]
    //Shown to the invetory when the assembler is open
    public List<ResourceSlotUI> slots;
    [SerializeField]
    public TextMeshProUGUI itemNameText;
    [SerializeField]
    public TextMeshProUGUI itemDescriptionText;
    [SerializeField]
    public Image itemImage;

    [SerializeField]
    public CanvasGroup arrowCG;//the arrow

    [Space(10)]
    [SerializeField]
    public IngredientInfoUI ingredientUI1;
    [SerializeField]
    public IngredientInfoUI ingredientUI2;
    [SerializeField]
    public IngredientInfoUI ingredientUI3;
    [SerializeField]
    public IngredientInfoUI ingredientUI4;

    public IngredientInfoUI[] ingredientInfos;

    [Space(10)]
    [SerializeField]
    public OnlyCraftableInUI onlyCraftableIn;

    [Space(10)]
    [SerializeField]
    public TextMeshProUGUI pickerMenu_SelectedInfoText;

    [Space(10)]
    [SerializeField]
    public GameObject setRecipeCallout;
    [SerializeField]
    public ButtonPromptUI setRecipePrompt;
    [SerializeField]
    public ButtonPromptUI exitPickerPrompt;

    [Space(10)]
    [SerializeField]
    public List<GrayedOutInventoryItem> grayedOutIngredients;

    [NonSerialized]
    public SchematicsRecipeData curRecipe;

    public int prevSelectedIndex;

    /// <summary>
    /// Positions in schematicsRecipeEntries that this assembler can craft, in list order; rebuilt
    /// by Init.
    /// </summary>
    public List<int> resIdsCached = new List<int>();

    /// <summary>
    /// With the cursor at 2 and resIdsCached holding 0, 5 and 9, this returns recipe 9; a cursor
    /// outside the cache, such as -1, gives null.
    /// </summary>
    public SchematicsRecipeData selectedPickerRecipe {
        get {
            int index = pickerGrid.cursorIndex;
            if (index >= resIdsCached.Count || index < 0) {
                return null;
            }
            List<SchematicsRecipeData> recipes = GameDefines.instance.schematicsRecipeEntries;
            SchematicsRecipeData selection = recipes[resIdsCached[index]];
            return selection;
        }
    }
    /// <summary>
    /// Uses the picker cursor to index the input inventory's slots; a position out of range gives
    /// ResourceStack.EMPTY.
    /// </summary>
    public ResourceStack selectedStack {
        get {
            int index = pickerGrid.cursorIndex;
            if (index >= inputInventoryUI.slots.Count || index < 0) {
                return ResourceStack.EMPTY;
            }
            ResourceStack selection = inputInventoryUI.slots[index].itemStack;
            return selection;
        }
    }

    /// <summary>
    /// Same cursor lookup as selectedStack, returning null when the position is out of range.
    /// </summary>
    public InventoryResourceSlotUI selectedSlot {
        get {
            int index = pickerGrid.cursorIndex;
            if (index >= inputInventoryUI.slots.Count || index < 0) {
                return null;
            }
            InventoryResourceSlotUI selection = inputInventoryUI.slots[index];
            return selection;
        }
    }



    #region Callbacks and Main Code
    
    public override MachineTypeEnum GetMachineEnumType() {
        return MachineTypeEnum.Assembler;
    }

    /// <summary>
    /// A recipe qualifies only when it is crafted by Assembler and needs a tier no higher than this
    /// machine's, for machine tiers 0 to 2. A tier 1 machine accepts tier 0 and 1 recipes and
    /// rejects tier 2, and any other machine tier accepts nothing.
    /// </summary>
    public bool CanCraftWithThisAssembler(SchematicsRecipeData recipe) {
        if (_inventoryRef.IsValid() == false) {
            return false;
        }
        if (recipe == null) {
            return false;
        }
        if (scopeInst.myDef.machineTier == 0 && recipe.craftingMethod == CraftingMethod.Assembler && recipe.craftTierRequired <= 0) {
            return true;
        }else if (scopeInst.myDef.machineTier == 1 && recipe.craftingMethod == CraftingMethod.Assembler && recipe.craftTierRequired <= 1) {
            return true;
        }else if (scopeInst.myDef.machineTier == 2 && recipe.craftingMethod == CraftingMethod.Assembler && recipe.craftTierRequired <= 2) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes the info panel for the recipe under the cursor; nothing happens when the cursor is
    /// outside the cache.
    /// </summary>
    public void ProcessPickerInput() {
        if (selectedPickerRecipe != null) {
            UpdatePickerSelectionInfo(selectedPickerRecipe);
        }
    }

    /// <summary>
    /// Click handler wired in CreateView; a value that is not a recipe leaves the target unchanged,
    /// because AssignRecipe returns on null.
    /// </summary>
    public void PickerSelectCallback(UniqueIdScriptableObject selectedInfo) {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        UpdatePickerSelectionInfo(selectedInfo);
        AssignRecipe(selectedInfo as SchematicsRecipeData);
    }

    /// <summary>
    /// In picker mode the cursor moves to the target recipe and the slots are redrawn with that one
    /// highlighted; both modes then refresh the status text and enable the controller prompts.
    /// </summary>
    public void RefreshAfterPicking() 
    {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        if (assemblerMenuMode == AssemblerMenuMode.Status) {
            SetStatus();
        }
        else {
            SchematicsRecipeData targetRecipe = scopeInst.targetRecipe;
            // FindIndex gives the recipe's place in the full list and IndexOf maps it to a cursor
            // position, which is -1 when the target is not in the cache.
            pickerGrid.cursorIndex = targetRecipe == null ? 0 : resIdsCached.IndexOf(GameDefines.instance.schematicsRecipeEntries.FindIndex(info => info.uniqueId == targetRecipe.uniqueId));

            for (int i = 0; i < slots.Count && i < resIdsCached.Count; i++) {
                slots[i].Set(GameDefines.instance.schematicsRecipeEntries[resIdsCached[i]]);

                bool buttonHelpChanged = selectedIndex == i;

                slots[i].SetSelected(buttonHelpChanged);
            }
        }

        ButtonPromptChange();
        void ButtonPromptChange() {
            ProcessStatusInput();
        }
    }

    /// <summary>
    /// Progress is a fraction; 0.456 fills the bar to 0.456 and shows 46%.
    /// </summary>
    public void UpdateProgressBars() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        float progressFrac = scopeInst.progress;
        progressBarFill.fillAmount = progressFrac;

        int progress = Mathf.RoundToInt(progressFrac * 100);
        progressPercentText.text = progress.ToString() + "%";
    }

    /// <summary>
    /// Shows the target recipe's first output in the status slot and text, or "No Schematic" when
    /// no target is set, and enables the controller prompts.
    /// </summary>
    public void ProcessStatusInput() {
        AssemblerInstance assembler = scopeInst;

        SchematicsRecipeData schematicsRecipe = assembler.targetRecipe;

        if (schematicsRecipe == null) {
            statusMenu_SelectedInfoText.text = "No Schematic";
            curSelectedRecipe.Clear();
        } else {
            ResourceStack stack = schematicsRecipe.resourceOutputs[0];
            curSelectedRecipe.SetSlot(stack);
            statusMenu_SelectedInfoText.text = stack.info.displayName + "\n" + stack.info.description;
        }
        buttonPrompts.enabled = true;
    }

    /// <summary>
    /// Enters picker mode with the cursor on the current target, or on 0 when there is none,
    /// redraws the slots and disables the controller prompts.
    /// </summary>
    public void TrySwitchToPickerMode() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        assemblerMenuMode = AssemblerMenuMode.Picker;

        int index = 0;

        if (scopeInst.targetRecipe == null) {
            index = 0;
        }
        else {
            SchematicsRecipeData recipeData = scopeInst.targetRecipe;

            if (recipeData == null) {
                index = 0;
            }
            else {
                int windowIndex = GameDefines.instance.schematicsRecipeEntries.FindIndex(info => info.uniqueId == recipeData.uniqueId);
                index = (resIdsCached.IndexOf(windowIndex));
            }
        }

        pickerGrid.cursorIndex = index;

        for (int i = 0; i < slots.Count && i < resIdsCached.Count; i++) {
            slots[i].Set(GameDefines.instance.schematicsRecipeEntries[resIdsCached[i]]);

            bool buttonHelpChanged = selectedIndex == i;

            slots[i].SetSelected(buttonHelpChanged);
        }

        ButtonPromptChange();
        void ButtonPromptChange() {
            buttonPrompts.enabled = false;
        }
    }

    public void Reset() {
        foreach (ResourceSlotUI slot in slots) {
            slot.Clear();
        }
        pickerGrid.cursorIndex = 0;
    }

    /// <summary>
    /// Rebinds each slot to its cached recipe. In picker mode the info panel is updated only when
    /// forced or when the cursor has moved since the last update, which prevSelectedIndex tracks.
    /// </summary>
    public void Refresh(bool hardRefresh = false) {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        for (int i = 0; i < slots.Count && i < resIdsCached.Count; i++) {
            slots[i].Set(GameDefines.instance.schematicsRecipeEntries[resIdsCached[i]]);
        }

        if (assemblerMenuMode == AssemblerMenuMode.Status) {
            ProcessStatusInput();
        }
        else if (hardRefresh == true || prevSelectedIndex != pickerGrid.cursorIndex) {
            prevSelectedIndex = pickerGrid.cursorIndex;
            ProcessPickerInput();
        }
    }

    /// <summary>
    /// recipeId is an index into schematicsRecipeEntries, not a uniqueId; an out-of-range index
    /// throws from the list indexer.
    /// </summary>
    public bool AssemblerRecipeFilter(int recipeId) {
        if (_inventoryRef.IsValid() == false) {
            return false;
        }

        SchematicsRecipeData recipe = GameDefines.instance.schematicsRecipeEntries[recipeId];
        bool result = CanCraftWithThisAssembler(recipe);

        return result;
    }

    /// <summary>
    /// Same test as AssemblerRecipeFilter, with a null check on the entry first.
    /// </summary>
    public bool AssemblerFilter(int resId) {
        if (_inventoryRef.IsValid() == false) {
            return false;
        }

        SchematicsRecipeData recipe = GameDefines.instance.schematicsRecipeEntries[resId];
        bool result = recipe != null && CanCraftWithThisAssembler(recipe);

        return result;
    }

    public void Clear() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }
        foreach (ResourceSlotUI slot in slots) {
            slot.Clear();
        }

        Refresh();
    }

    /// <summary>
    /// Fills the name, description and image from the recipe's first output, then shows one grayed
    /// slot and one IngredientInfoUI row per ingredient; only the first four ingredients get a row.
    /// The arrow is visible only when this assembler can craft the recipe.
    /// </summary>
    public void UpdatePickerSelectionInfo(UniqueIdScriptableObject selectedInfo) {
        if(selectedInfo == null)
            return;
            
        SchematicsRecipeData info = selectedInfo as SchematicsRecipeData;
        this.itemNameText.text = info.outputTypes[0].displayName;
        this.itemDescriptionText.text = info.outputTypes[0].description;
        this.itemImage.sprite = info.outputTypes[0].sprite;

        foreach (GrayedOutInventoryItem item in grayedOutIngredients) {
            // IndexOf gives the item's position, so grayed slot n shows ingredient n; with 3
            // ingredients and 4 grayed items, the fourth is hidden.
            int ingredientIndex = grayedOutIngredients.IndexOf(item);
            item.intendedResource = ingredientIndex < info.ingTypes.Length ? info.ingTypes[ingredientIndex] : null;

            if (item.intendedResource == null)
                item.slot.gameObject.SetActive(false);
            else
                item.slot.gameObject.SetActive(true);
        }

        // All four rows are cleared first, so a recipe with fewer ingredients leaves nothing over
        // from the previous one.
        this.ingredientUI1.Set(null, 0);
        this.ingredientUI2.Set(null, 0);
        this.ingredientUI3.Set(null, 0);
        this.ingredientUI4.Set(null, 0);

        if (info != null) {
            for (int i = 0; i < info.ingTypes.Length; i++) {
                switch (i) {
                    case 0:
                        this.ingredientUI1.Set(info.ingTypes[i], info.ingQuantities[i]);
                        break;
                    case 1:
                        this.ingredientUI2.Set(info.ingTypes[i], info.ingQuantities[i]);
                        break;
                    case 2:
                        this.ingredientUI3.Set(info.ingTypes[i], info.ingQuantities[i]);
                        break;
                    case 3:
                        this.ingredientUI4.Set(info.ingTypes[i], info.ingQuantities[i]);
                        break;
                    default:
                        break;
                }
            }

        }
        if (_inventoryRef.IsValid()) {
            bool canCraftHere = CanCraftWithThisAssembler(info);

            if (canCraftHere) {
                arrowCG.gameObject.SetActive(true);
            }else{
                arrowCG.gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region Setting Menu Modes

    /// <summary>
    /// Does nothing unless the picker grid is active in the hierarchy. Otherwise it enters picker
    /// mode, shows the arrow, refreshes the grid with default settings and disables the controller
    /// prompts.
    /// </summary>
    public void SetPicker() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        if (pickerGrid.gameObject.activeInHierarchy == false) {
            return;
        }

        prevSelectedIndex = controllingInventoryIndex;

        assemblerMenuMode = AssemblerMenuMode.Picker;
        
        arrowCG.gameObject.SetActive(true);

        pickerGrid.RefreshWithDefaultSettings(true);

        ButtonPromptChange();
        void ButtonPromptChange() {
            buttonPrompts.enabled = false;
        }
    }

    /// <summary>
    /// Leaves picker mode under the same active-grid condition as SetPicker, hides the arrow and
    /// rewrites the status text.
    /// </summary>
    public void SetStatus() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        if (pickerGrid.gameObject.activeInHierarchy == false) {
            return;
        }

        assemblerMenuMode = AssemblerMenuMode.Status;
        arrowCG.gameObject.SetActive(false);

        buttonPrompts.enabled = true;

        ButtonPromptChange();
        void ButtonPromptChange() {
            ProcessStatusInput();
        }
    }

    /// <summary>
    /// Must run after _inventoryRef is set: without a valid reference the filter rejects every
    /// recipe and all slots are hidden. With 40 recipes of which 12 pass, slots 0 to 11 stay
    /// visible.
    /// </summary>
    public override void Init() {
        resIdsCached.Clear();
        for (int i = 0; i < GameDefines.instance.schematicsRecipeEntries.Count; i++) {
            if (AssemblerRecipeFilter(i)) {
                resIdsCached.Add(i);
            }
        }

        int slotLength = slots.Count;
        for (int i = 0; i < slotLength; i++) {
            slots[i].SetVisible(i < resIdsCached.Count);
        }
    }

    #endregion

    #region Opening and Closing

    /// <summary>
    /// Order matters here: the reference is stored first because currentInventoryIndex, scopeInst
    /// and Init all read it, and Init must build the cache before Refresh binds slots to it.
    /// </summary>
    public override void Open(in MachineInstanceRef<AssemblerInstance> assembler) {
        _inventoryRef = assembler;
        _isOpen = true;
        InventoryUIController.openMachine = assembler;

        prevInventoryUI = currentInventoryIndex;
        assemblerMenuMode = AssemblerMenuMode.Status;
        
        playerInventoryUI.Init(Player.instance);
        inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), assembler, 0);
        outputInventoryUI.SetInventory(in scopeInst.GetOutputInventory(), assembler, 1);

        foreach (GrayedOutInventoryItem item in grayedOutIngredients) {
            item.Set();
        }

        // The only-craftable-in notice starts fully transparent.
        onlyCraftableIn.canvasGroup.alpha = 0f;

        Init();
        Refresh(true);
    }
    
    /// <summary>
    /// When the machine is mid-craft, every ingredient of the current target goes back into the
    /// input inventory in its recipe quantity before the new target is set; a target needing 2 of
    /// one item and 1 of another returns 2 and 1. The stored target is the GameDefines entry with
    /// the same uniqueId, not the object passed in.
    /// </summary>
    public void AssignRecipe(SchematicsRecipeData recipe) {
        if (_inventoryRef.IsValid() == false) {
            return;
        }
        if (recipe == null) {
            return;
        }
        if (scopeInst.isCrafting) {
            for (int i = 0; i < scopeInst.targetRecipe.ingTypes.Length; i++) {
                scopeInst.GetInputInventory().AddResources(scopeInst.targetRecipe.ingTypes[i].uniqueId, scopeInst.targetRecipe.ingQuantities[i]);
            }
            scopeInst.isCrafting = false;
            inputInventoryUI.Refresh();
        }
        scopeInst.targetRecipe = GameDefines.instance.GetSchematicsRecipeDataById(recipe.uniqueId);
    }

    public SchematicsRecipeData GetCurrentTargetRecipe() {
        if (_inventoryRef.IsValid() == false) {
            return null;
        }
        return scopeInst.targetRecipe;
    }

    /// <summary>
    /// In picker mode the first back press returns to status, rebinds the player and input
    /// inventories and reports false; in status mode the menu closes and true is returned.
    /// </summary>
    public bool TryCloseMachine() {
        bool closed = false;
        if (assemblerMenuMode == AssemblerMenuMode.Picker) {
            assemblerMenuMode = AssemblerMenuMode.Status;

            playerInventoryUI.Init(Player.instance);
            inputInventoryUI.SetInventory(in scopeInst.GetInputInventory(), _inventoryRef, 0);

            ProcessStatusInput();

            closed = false;
        }else {
            Close();
            closed = true;
        }
        return closed;
    }

    #endregion

    /// <summary>
    /// Only picker mode needs per-frame work: the info panel follows the cursor.
    /// </summary>
    public override void ProcessInput() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }
        if (assemblerMenuMode == AssemblerMenuMode.Picker) {
            ProcessPickerInput();
        }
    }

    public override void SoftRefresh() {
        ProcessInput();
    }
    
    public override void OnOpen() {
        if (_inventoryRef.IsValid() == false) {
            return;
        }

        Refresh(true);
    }

    public override void OnClose(bool closeCarouselUI = true) {
        // Cleared before the base close, so every guarded method does nothing until the next Open.
        _inventoryRef = default;
        base.OnClose(closeCarouselUI);
    }

    public void Button_TryCloseMenu() {
        if (_isOpen) {
            Close();
        }
    }

    /// <summary>The assembler menu's view that the game scene held: its inventories, status texts, recipe slots (one a recipe) and the picker.</summary>
    public static AssemblerUI CreateView(Transform parent) {
        var menu = CreateMenuView<AssemblerUI>(parent);
        // Shorthand for a part created under the menu's own transform.
        T Part<T>(string name) where T : Component => CreatePart<T>(name, menu.transform);
        menu.inputInventoryUI = InventoryUI.CreateView(menu.transform, "Input", 10);
        menu.outputInventoryUI = InventoryUI.CreateView(menu.transform, "Output", 10);
        menu.playerInventoryUI = InventoryUI.CreateView(menu.transform, "Player", 0);
        menu.statusMenuGroup = Part<CanvasGroup>("Status");
        menu.pickerMenuGroup = Part<CanvasGroup>("Picker");
        menu.outputFullIndicatorCG = Part<CanvasGroup>("OutputFull");
        menu.arrowCG = Part<CanvasGroup>("Arrow");
        menu.pickerGrid = Part<PickerResourceGrid>("PickerGrid");
        menu.machineTypeText = Part<TextMeshProUGUI>("MachineType");
        menu.machineNumberText = Part<TextMeshProUGUI>("MachineNumber");
        menu.progressPercentText = Part<TextMeshProUGUI>("Progress");
        menu.progressBarFill = Part<Image>("ProgressFill");
        menu.statusMenu_SelectedInfoText = Part<TextMeshProUGUI>("SelectedInfo");
        menu.itemNameText = Part<TextMeshProUGUI>("ItemName");
        menu.itemDescriptionText = Part<TextMeshProUGUI>("ItemDescription");
        menu.itemImage = Part<Image>("ItemImage");
        menu.ingredientUI1 = Part<IngredientInfoUI>("Ingredient1");
        menu.ingredientUI2 = Part<IngredientInfoUI>("Ingredient2");
        menu.ingredientUI3 = Part<IngredientInfoUI>("Ingredient3");
        menu.ingredientUI4 = Part<IngredientInfoUI>("Ingredient4");
        menu.curSelectedRecipe = InventoryResourceSlotUI.CreateView(menu.transform, "CurrentRecipe");
        menu.buttonPrompts = Part<ControllerInventoryButtonPrompts>("ControllerButtonPrompts");
        menu.mkbButtonPrompts = Part<MKBInventoryButtonPrompts>("MKBButtonPrompts");
        menu.onlyCraftableIn = Part<OnlyCraftableInUI>("OnlyCraftableIn");
        menu.onlyCraftableIn.canvasGroup = menu.onlyCraftableIn.gameObject.AddComponent<CanvasGroup>();
        menu.grayedOutIngredients = new List<GrayedOutInventoryItem>();
        menu.slots = new List<ResourceSlotUI>();
        // One slot per recipe entry known when the view is built; Init later hides the slots
        // beyond the filtered count.
        for (int i = 0; i < GameDefines.instance.schematicsRecipeEntries.Count; i++) {
            var slot = Part<ResourceSlotUI>("Recipe" + i);
            slot.resourceIcons = new List<Image> { slot.gameObject.AddComponent<Image>() };
            // The icon image doubles as the hover image, and one CanvasGroup serves as both masks.
            slot.hoverImage = slot.resourceIcons[0];
            slot.reddedOutMassk = slot.gameObject.AddComponent<CanvasGroup>();
            slot.regularMask = slot.reddedOutMassk;
            slot.resourceCountText = new GameObject("Count").AddComponent<TextMeshProUGUI>();
            slot.resourceCountText.transform.SetParent(slot.transform);
            // slot is declared inside the loop, so each callback captures its own slot and passes
            // that slot's recipeData at click time.
            slot.mouseLeftClickCallback = () => menu.PickerSelectCallback(slot.recipeData);
            menu.slots.Add(slot);
        }
        return menu;
    }
}
