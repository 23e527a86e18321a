using Mirror;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class AssemblerUI : MachineMenuWithInventoryUI<AssemblerInstance> {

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
            if (_assemblerMenuMode == value) {
                return;
            }
            pickerMenuGroup.interactable = value == AssemblerMenuMode.Picker;
            _assemblerMenuMode = value;
        }
    }

    public InventoryUI inputInventoryUI;
    public InventoryUI playerInventoryUI;

    public AssemblerInventoryIndices currentInventoryIndex {
        get {
            if (machineInstance.hasValue == false) {
                return AssemblerInventoryIndices.NONE;
            }

            int targetIndex = MenuManager.Instance.carouselMenu.currentIndex;
            int receptacleCount = machineInstance.value.receptaclesCount;
            int playerCarePackageCount = machineInstance.value.worldInventory.slotCountPublic;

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

    public override int selectedIndex {
        get {
            return activeFooter.scrollIndex;
        }
    }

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

    public SchematicsRecipeData selectedPickerRecipe {
        get {
            int index = activeFooter.scrollIndex;
            if (index >= resIdsCached.Count || index < 0) {
                return null;
            }
            List<SchematicsRecipeData> recipes = SchematicsManager.Instance.allRecipes.dataList;
            SchematicsRecipeData selection = recipes[resIdsCached[index]];
            return selection;
        }
    }
    public ResourceStack selectedStack {
        get {
            int index = activeFooter.scrollIndex;
            if (index >= stacksCached.Count || index < 0) {
                return null;
            }
            ResourceStack selection = stacksCached[index];
            return selection;
        }
    }

    public InventoryResourceSlotUI selectedSlot {
        get {
            int index = activeFooter.scrollIndex;
            if (index >= invUICached.Count || index < 0) {
                return null;
            }
            InventoryResourceSlotUI selection = invUICached[index];
            return selection;
        }
    }



    #region Callbacks and Main Code
    
    public override MachineTypeEnum GetMachineEnumType() {
        return MachineTypeEnum.Assembler;
    }

    public bool CanCraftWithThisAssembler(SchematicsRecipeData recipe) {
        if (machineInstance.hasValue == false) {
            return false;
        }
        if (recipe == null) {
            return false;
        }
        if (machineInstance.value.tierLevel == 0 && recipe.craftableInAssembler1) {
            return true;
        }else if (machineInstance.value.tierLevel == 1 && recipe.craftableInAssembler2) {
            return true;
        }else if (machineInstance.value.tierLevel == 2 && recipe.craftableInAssembler3) {
            return true;
        }
        return false;
    }

    public void ProcessPickerInput() {
        if (selectedSlot != null) {
            InputManager.buttonHelpWithExitUI.SetButtonHelp_MapMultiple(selectedSlot.GetCurrentButtonMaps());
        }
    }

    public void PickerSelectCallback(UniqueIdScriptableObject selectedInfo) {
        if (machineInstance.hasValue == false) {
            return;
        }

        UpdatePickerSelectionInfo(selectedInfo);

        IUIState prevState = GetSelected();
        bool changedDown = JoystickNavigationHandler.NavigationInProgress;
        bool changedUp = false;

        if (prevState is ResourceSlotUI resSlot) {
            resSlot.canSelect = true;
            changedUp = true;
        }

        if (changedDown || changedUp)
            SetOpenUI<AssemblerUI>();
    }

    public void RefreshAfterPicking() 
    {
        if (machineInstance.hasValue == false) {
            return;
        }

        if (assemblerMenuMode == AssemblerMenuMode.Status) {
            SetStatus();
        }
        else {
            activeFooter.scrollIndex = MenuManager.Instance.carouselMenu.currentIndex;

            for (int i = 0; i < slots.Count; i++) {
                slots[i].mentorTarget = resIdsCached[i];

                bool buttonHelpChanged = selectedIndex == slots[i].scrollIndex;

                slots[i].UpdateUI(buttonHelpChanged);
            }
        }

        MenuManager.Instance.EnterGame(OpenMode.AssemblerUi);

        ButtonPromptChange();
        void ButtonPromptChange() {
            ProcessStatusInput();

            if (InputManager.Horizontal.GetActiveController().isKBM == false) {

                JoystickNavigationHandler.navContainer = statusMenuGroup.GetComponent<RectTransform>();
                JoystickNavigationHandler.RelativeNav(Direction_4Way.Down);
            }
        }
    }

    public void UpdateProgressBars() {
        if (machineInstance.hasValue == false) {
            return;
        }

        float progressFrac = machineInstance.value.activeTaskAmountCached / machineInstance.value.activeTaskMaxAmountCached;
        progressBarFill.fillAmount = progressFrac;

        int progress = Mathf.RoundToInt(progressFrac * 100);
        progressPercentText.text = progress.ToString() + "%";
    }

    public void ProcessStatusInput() {
        AssemblerInstance assembler = machineInstance.value;

        ResourceStack stack = assembler.GetRecipe()?.products[0];

        if (assembler.GetRecipe() == null) {
            SchematicsRecipeData schematicsRecipe = assembler.schematicsTaskInfo.recipe;

            if (schematicsRecipe == null) {
                statusMenu_SelectedInfoText.text = "No Schematic";
                curSelectedRecipe.ForceClear();
            } else {
                curSelectedRecipe.SetResource(
                    new RecipeData() {
                        id = schematicsRecipe.id,
                        type = RecipeData.Type.Assembler,
                        subtype = -1
                    },
                    false
                );
                statusMenu_SelectedInfoText.text = schematicsRecipe.resourceInfo.displayName + "\n" + schematicsRecipe.resourceInfo.description;
            }
        } else {
            curSelectedRecipe.SetResource(assembler.GetRecipe(), false);
            statusMenu_SelectedInfoText.text = stack.info.displayName + "\n" + stack.info.description;
        }
        buttonPrompts.enabled = true;

        if (InputManager.freeze == false) {
            InputManager.buttonHelpWithExitUI.SetButtonHelp_MapMultiple(InputManager.Horizontal.GetActiveController().isKBM ? mkbButtonPrompts.buttonsMap : buttonPrompts.buttonsMap);
        }

        if (JoystickNavigationHandler.NavigationInProgress == false) {
            JoystickNavigationHandler.RelativeNav(Direction_4Way.Down);
            SoundManager.PlayClick();
        }
    }

    public void TrySwitchToPickerMode() {
        if (machineInstance.hasValue == false) {
            return;
        }

        assemblerMenuMode = AssemblerMenuMode.Picker;

        int index = 0;
        IUIState prevState = GetSelected();

        if (prevState is ResourceSlotUI resSlot) {
            resSlot.canSelect = true;
        }

        if (machineInstance.value.schematicsTaskInfo.recipe == null) {
            index = 0;
        }
        else {
            RecipeData recipeData = machineInstance.value.schematicsTaskInfo.recipe.products[0].info.id.GetRecipeData(RecipeData.Type.Default, -1);

            if (recipeData == null) {
                index = 0;
            }
            else {
                int windowIndex = SchematicsManager.Instance.allRecipes.dataList.FindIndex(info => info.id == recipeData.info.id);
                index = (resIdsCached.IndexOf(windowIndex));
            }
        }

        activeFooter.scrollIndex = index;

        for (int i = 0; i < slots.Count; i++) {
            slots[i].mentorTarget = resIdsCached[slots[i].scrollIndex];

            bool buttonHelpChanged = selectedIndex == slots[i].scrollIndex;

            slots[i].UpdateUI(buttonHelpChanged);
        }

        ValidatePickerCategories();

        MenuManager.Instance.EnterGame(OpenMode.AssemblerUi);

        ButtonPromptChange();
        void ButtonPromptChange() {
            buttonPrompts.enabled = false;
            InputManager.buttonHelpWithExitUI.SetButtonHelp_MapMultiple(new List<ActionElementMap>() {
                InputManager.Select.GetActiveController().isKBM ? InputManager.LeftClick : InputManager.Select.GetActionElementMaps()[0],
                InputManager.Back.GetActionElementMaps()[0]
            });

            if (InputManager.Horizontal.GetActiveController().isKBM == false) {
                SetPickerJoystickNavigation();
            }
        }
    }

    public void Reset() {
        foreach (ResourceSlotUI slot in slots) {
            slot.mentorTarget = (int) ResourceInfo.ResourceID.NULL;
        }
        activeFooter.scrollIndex = 0;
    }

    public void Refresh(bool hardRefresh = false) {
        if (machineInstance.hasValue == false) {
            return;
        }

        for (int i = 0; i < slots.Count; i++) {
            slots[i].mentorTarget = resIdsCached[i];
            slots[i].UpdateUI();
        }

        if (assemblerMenuMode == AssemblerMenuMode.Status) {
            ProcessStatusInput();
        }
        else if (hardRefresh == true || prevSelectedIndex != activeFooter.scrollIndex) {
            prevSelectedIndex = activeFooter.scrollIndex;
            ProcessPickerInput();
        }
    }

    public bool AssemblerRecipeFilter(int recipeId) {
        if (machineInstance.hasValue == false) {
            return false;
        }

        SchematicsRecipeData recipe = SchematicsManager.Instance.allRecipes.dataList[recipeId];
        bool result = CanCraftWithThisAssembler(recipe);

        return result;
    }

    public bool AssemblerFilter(int resId) {
        if (machineInstance.hasValue == false) {
            return false;
        }

        SchematicsRecipeData recipe = SchematicsManager.Instance.allRecipes.dataList[resId];
        bool result = recipe != null && CanCraftWithThisAssembler(recipe);

        return result;
    }

    public void Clear() {
        if (machineInstance.hasValue == false) {
            return;
        }
        foreach (ResourceSlotUI slot in slots) {
            slot.mentorTarget = (int) ResourceInfo.ResourceID.NULL;
        }

        Refresh();
    }

    public void UpdatePickerSelectionInfo(UniqueIdScriptableObject selectedInfo) {
        if(selectedInfo == null)
            return;
            
        SchematicsRecipeData info = selectedInfo as SchematicsRecipeData;
        this.itemNameText.text = info.resourceInfo.displayName;
        this.itemDescriptionText.text = info.resourceInfo.description;
        this.itemImage.sprite = info.resourceInfo.sprite;

        float power = 0;
        foreach (GrayedOutInventoryItem item in grayedOutIngredients) {
            item.resourceId = (ResourceInfo.ResourceID) info.products[0].info.id;

            if (item.resourceId == (ResourceInfo.ResourceID) ResourceInfo.ResourceID.NULL)
                item.gameObject.SetActive(false);
            else
                item.gameObject.SetActive(true);

            if ((int) item.resourceId > 1000) {
                power = info.power;
                item.gameObject.SetActive(false);
            }
        }

        this.ingredientUI1.ResetIcon_0_100();
        this.ingredientUI2.ResetIcon_0_100();
        this.ingredientUI3.ResetIcon_0_100();
        this.ingredientUI4.ResetIcon_0_100();

        if (info != null) {
            for (int i = 0; i < info.resourcesNeeded.Count; i++) {
                switch (i) {
                    case 0:
                        this.ingredientUI1.SetStack(info.resourcesNeeded[i], false);
                        break;
                    case 1:
                        this.ingredientUI2.SetStack(info.resourcesNeeded[i], false);
                        break;
                    case 2:
                        this.ingredientUI3.SetStack(info.resourcesNeeded[i], false);
                        break;
                    case 3:
                        this.ingredientUI4.SetStack(info.resourcesNeeded[i], false);
                        break;
                    default:
                        break;
                }
            }

            if (power > 0)
                this.ingredientUI4.SetStack(new ResourceStack(ResourceInfo.ResourceID.OmnibusTokenId, (int) power), false);

        }
        if (machineInstance.hasValue) {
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

    public void SetPicker() {
        if (machineInstance.hasValue == false) {
            return;
        }

        if (activeFooter.gameObject.activeInHierarchy == false) {
            return;
        }

        inventoryUI.ForceCloseAllTooltipsAndLocks();

        prevSelectedIndex = MenuManager.Instance.carouselMenu.currentIndex;

        assemblerMenuMode = AssemblerMenuMode.Picker;
        
        arrowCG.gameObject.SetActive(true);

        MenuManager.Instance.EnterGame(OpenMode.AssemblerUi);

        pickerGrid.FillResources();
        ValidatePickerCategories();

        ButtonPromptChange();
        void ButtonPromptChange() {
            buttonPrompts.enabled = false;
            InputManager.buttonHelpWithExitUI.SetButtonHelp_MapMultiple(new List<ActionElementMap>() {
                InputManager.Select.GetActiveController().isKBM ? InputManager.LeftClick : InputManager.Select.GetActionElementMaps()[0],
                InputManager.Back.GetActionElementMaps()[0]
            });

            if (InputManager.Horizontal.GetActiveController().isKBM == false) {
                SetPickerJoystickNavigation();
            }
        }
    }

    public void SetStatus() {
        if (machineInstance.hasValue == false) {
            return;
        }

        if (activeFooter.gameObject.activeInHierarchy == false) {
            return;
        }
        inventoryUI.ForceCloseAllTooltipsAndLocks();

        assemblerMenuMode = AssemblerMenuMode.Status;
        arrowCG.gameObject.SetActive(false);

        buttonPrompts.enabled = true;
        MenuManager.Instance.Open(OpenMode.AssemblerUi);

        ButtonPromptChange();
        void ButtonPromptChange() {
            ProcessStatusInput();
        }
    }

    public override void Init() {
        pickerGrid.resourceUIPool.CustomFill(inventoryCategories.dataList[0].items.dataList);

        JoystickNavigationHandler.cachedNavigations.Clear();
        int slotLength = slots.Count;
        for (int i = 0; i < slotLength; i++) {
            slots[i].Init(this);
            slots[i].statIconContainer.SetActive(false);
        }

        pickerGrid.slots.SortAsList((a, b) => a.scrollIndex.CompareTo(b.scrollIndex));
    }

    #endregion

    #region Opening and Closing

    public override void Open(in MachineInstanceRef<AssemblerInstance> assembler) {
        machineInstance = assembler;
        inputJustEnabled = true;

        prevInventoryUI = currentInventoryIndex;
        assemblerMenuMode = AssemblerMenuMode.Status;
        
        playerInventoryUI.Init(assembler.value.worldInventory, activeFooter.scrollIndex + assembler.value.receptaclesCount);
        inputInventoryUI.Init(assembler.value.receptacleInventory, activeFooter.scrollIndex);
       
        ResourceInfo.ResourceID info = prevInventoryUI == AssemblerInventoryIndices.Input ? ResourceInfo.ResourceID.Tag_MachineInput2 : ResourceInfo.ResourceID.Tag_MachineInput;
        Game.LogReceptaclesAndPlayerPieces(info);

        GrayedOutInventoryItem.resArrayCache = machineInstance.value.worldInventory.GetCachedArrayPrivate(true);
        GrayedOutInventoryItem.FlagRefreshAllActiveInstances();

        foreach (GrayedOutInventoryItem item in grayedOutIngredients) {
            item.UpdateUI(true);
        }

        onlyCraftableIn.isOn = false;

        Init();
        Refresh(true);
    }
    
    public void AssignRecipe(SchematicsRecipeData recipe) {
        if (machineInstance.hasValue == false) {
            return;
        }
        if (recipe == null) {
            return;
        }
        NetworkResourceTaskList resourceTaskList = machineInstance.value.gridInfo.resourceTaskList;
        if (resourceTaskList.Count > 0) {
            resourceTaskList.ClearFromServer();
        }
        machineInstance.value.schematicsTaskInfo.recipe = SchematicsManager.Instance.GetRecipeDataBy(recipe);
    }

    public SchematicsRecipeData GetCurrentTargetRecipe() {
        if (machineInstance.hasValue == false) {
            return null;
        }
        return SchematicsManager.Instance.allRecipes.dataList[resIdsCached[machineInstance.value.schematicsTaskInfo.recipe.id]];
    }

    public bool TryCloseMachine() {
        bool closed = false;
        if (assemblerMenuMode == AssemblerMenuMode.Picker) {
            assemblerMenuMode = AssemblerMenuMode.Status;

            playerInventoryUI.Init(machineInstance.value.worldInventory, activeFooter.scrollIndex + machineInstance.value.receptaclesCount);
            inputInventoryUI.Init(machineInstance.value.receptacleInventory, activeFooter.scrollIndex);
            inventoryUI.ForceCloseAllTooltipsAndLocks();

            MenuManager.Instance.Open(OpenMode.AssemblerUi);
            ProcessStatusInput();

            MenuManager.Instance.EnterGameIntoAssemblerMenu(OpenMode.AssemblerUi);
            closed = false;
        }else {
            MenuManager.Instance.Close();
            closed = true;
        }
        return closed;
    }

    #endregion

    public override void ProcessInput() {
        if (machineInstance.hasValue == false) {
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
        if (machineInstance.hasValue == false) {
            return;
        }

        MenuManager.Instance.EnterGame();
    }

    public override void OnClose(bool closeCarouselUI = true) {
        machineInstance = default;
        base.OnClose(closeCarouselUI);
    }

    public void Button_TryCloseMenu() {
        if (inputJustEnabled == false) {
            Game.ToggleMachineMenus(null);
            MenuManager.Instance.Close();
        }
    }
}
