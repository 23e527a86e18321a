using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Mirror;
using Techtonica;
using UnityEngine.InputSystem;
using Techtonica.UI;
using Techtonica.UI.Defense;
using Rewired;

public partial class UIManager : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _instance = this;
        _hud = GameObject.FindObjectOfType<HUD>();
        
        // register defense hud
        var defenseHudDisplay = GameObject.FindObjectOfType<DefenseHUDDisplay>();
        RegisterNonMenuCanvas(defenseHudDisplay.GetComponent<Canvas>(), defenseHudDisplay.GetComponent<RectTransform>(), true);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        _ResetStaticMenuRefs();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        wasAnyMenuOpen = false;
        _cachedMenuList = new HashSet<UIMenu>();
        _monoBehavioursToDisableWhenNoMenusOpen = new HashSet<MonoBehaviour>();

        for (int i = 0; i < uiMenus.Count; i++)
        {
            uiMenus[i].Init();
        }

        foreach (var machineMenu in machineMenus)
        {
            machineMenu.Init();
        }

#pragma warning disable CS0436 // Type conflicts with imported type
        inputHandler = ReInput.players.GetPlayer(RewiredConsts.Player.One).GetInputHandler();
#pragma warning restore CS0436 // Type conflicts with imported type

        if (toolbarUI)
            toolbarUI.Init();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        ProcessInput();

        UpdateFocusedMenu();

        // need a boolean that is only true for the frame when the any menu opens or closes
        bool isAnyMenuOpen = anyMenuOpen;
        if (wasAnyMenuOpen != isAnyMenuOpen)
        {
            if (mouseCursor)
            {
                if (isAnyMenuOpen)
                    mouseCursor.PushOverrideImmediate(this, showCursor:true, Cursor.lockState);
                else
                    mouseCursor.ClearOverrideImmediate(this);
            }

            if (toolbarUI)
            {
                if (isAnyMenuOpen)
                    toolbarUI.PushOverrideImmediate(this, visible:true, display:false);
                else
                    toolbarUI.ClearOverrideImmediate(this);
            }
        }
        
        // need a boolean for the first update after the game is loaded so we can close the menus
        // that are initialized right before load is completed.
        if (isFirstUpdatePostLoad)
        {
            isFirstUpdatePostLoad = false;
            CloseAllMenus();
            UpdateToggledObjects();
        }
        
        wasAnyMenuOpen = isAnyMenuOpen;
        toggleObjectsOff = false;
    }

    #region Reset Static Reference
    private static void _ResetStaticMenuRefs()
    {
        _instance = null;
        TeleporterMenuUI.instance = null;
        CompassUI.instance = null;
        TeleporterUI.instance = null;
        AssemblerUI.instance = null;
        DrillUI.instance = null;
        SapTapUI.instance = null;
        DefenseHUD.instance = null;
        SmelterUI.instance = null;
        ResearchLabUI.instance = null;
        ResearchUI.instance = null;
        RFLib.UI.Defense.MaintenancePanelMenuUI.instance = null;
        RFLib.UI.Defense.DefenseControlPanelUI.instance = null;
        DatabankUI.instance = null;
        CraftingUI.instance = null;
        CraftingHUD.instance = null;
        CraftMenuButton.instance = null;
        IngredientCountDisplayController.instance = null;
        MouseCursorBuffer.instance = null;
        WelcomeCanvas.instance = null;
        OptionsMenu.instance = null;
        WaypointManagementMenu.instance = null;
        ProductionTerminalMenu.instance = null;
        InventoryAndCraftingUI.instance = null;
        PlayerInventoryUI.instance = null;
        RecipePickerUI.instance = null;
        VariantsUI.instance = null;
        EditShortcutMenuUI.instance = null;
        ResearchNodeUI.recentlyClicked = null;
        RotateActionVisualizer.instance = null;
        ActionVisualizer.instance = null;
        PouchInventoryUI.instance = null;
        FabricatorUI.instance = null;
        PouchAndForgeForgePanelUI.instance = null;
        ForgeScaleDisplayUI.instance = null;
        ContainerUI.instance = null;
        MeterUI.instance = null;
        MeterMegastructureUI.instance = null;
        PlanterUI.instance = null;
        AgricultainerUI.instance = null;
        JournalUI.instance = null;
        FuelInventoryUI.instance = null;
        TransitDepotUI.instance = null;
        RedirectorUI.instance = null;
        TechTreeUI.instance = null;
        CarouselUI.instance = null;
        NarrativeTrigger._narrativeQueue = null;
        NarrativeTrigger._narrativeWaitingPeriod = 0;
        NarrativeTrigger.latestNarrativeOpened = null;
        HotbarRow.instance = null;
        GraffitiWorksheetUI.instance = null;
    }
#endregion Reset Static Reference

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterSimpleMenu(UIMenu menu)
    {
        uiMenus.Add(menu);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterCarouselMenu(CarouselMenu menu)
    {
        carouselMenus.Add(menu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterNonMenuCanvas(Canvas hudElement, RectTransform topLevelRect, bool disableWhenNoMenuOpen = false)
    {
        nonMenuCanvases.Add(hudElement);
        if (disableWhenNoMenuOpen)
            canvasesToDisableWhenNoMenusOpen.Add(hudElement);
        RegisterTopLevelRect(topLevelRect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterMachineMenu<T>(MachineMenuUI<T> menu, MachineTypeEnum type) where T : struct, IMachineInstance<T>
    {
        machineMenus[(int)type] = menu;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterCarouselHeader(CarouselUI header, RectTransform topLevelRect)
    {
        carouselUI = header;
        RegisterTopLevelRect(topLevelRect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterTopLevelRect(RectTransform topLevelRect)
    {
        // overlay ui canvases like Defense HUD are not scaled and can remain active during menus
        // after un-hiding them everything got moved around unless we don't move the transforms that are part of canvases that don't scale
        var canvas = topLevelRect.GetComponent<Canvas>();
        if (canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay)
            topLevelRects.Add(topLevelRect);
        else
            hudTopLevelRects.Add(topLevelRect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleMachineErase(uint machineInstanceId)
    {
        bool wasOpen = assemblerMenu && assemblerMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            assemblerMenu.Hide();

        wasOpen = smelterMenu && smelterMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            smelterMenu.Hide();

        wasOpen = drillMenu && drillMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            drillMenu.Hide();

        wasOpen = sapTapMenu && sapTapMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            sapTapMenu.Hide();
        
        wasOpen = fabricatorMenu && fabricatorMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            fabricatorMenu.Hide();

        if (researchLabMenu && researchLabMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId)
        {
            researchLabMenu.Hide();
            if (researchMenu)
                researchMenu.Hide();
        }
        
        wasOpen = meterMenu && meterMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            meterMenu.Hide();
        
        wasOpen = planterUI && planterUI.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            planterUI.Hide();
        
        wasOpen = agricultainerUI && agricultainerUI.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            agricultainerUI.Hide();
        
        wasOpen = defenseHUDMenu && defenseHUDMenu.machineRef.unsafeMameReference.instanceId == machineInstanceId;
        if (wasOpen)
            defenseHUDMenu.Hide();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterComponentDisabler(MonoBehaviour mb)
    {
        _monoBehavioursToDisableWhenNoMenusOpen.Add(mb);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeregisterComponentDisabler(MonoBehaviour mb)
    {
        _monoBehavioursToDisableWhenNoMenusOpen.Remove(mb);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateToggledObjects()
    {
        foreach (var canvas in canvasesToDisableWhenNoMenusOpen)
        {
            bool isCanvasActive = canvasUtil.IsCanvasActive(canvas);
            if (isCanvasActive && !anyMenuOpen)
                canvasUtil.DisableCanvas(canvas);
            else if (!isCanvasActive && anyMenuOpen)
                canvasUtil.EnableCanvas(canvas);
        }

        foreach (var mb in _monoBehavioursToDisableWhenNoMenusOpen)
        {
            if (mb.enabled && !anyMenuOpen)
                mb.enabled = false;
            else if (!mb.enabled && anyMenuOpen)
                mb.enabled = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenMachineMenu(GenericMachineInstanceRef machineRef)
    {
        var machineType = machineRef.machineType;
        var info = machineRef.machineInfo as MachineInfo;
        if (info && info.HasPlantInventory())
        {
            // has to go before Agricultainer because it derives from Planter
            bool hasBananaSilo = machineType == MachineTypeEnum.Agricultainer;
            if (hasBananaSilo)
                machineMenus[(int)machineType].ShowMachineInventory(machineRef, this.agricultainerUI);
            else
                machineMenus[(int)machineType].ShowMachineInventory(machineRef, this.planterUI);
        }
        else
        {
            machineMenus[(int)machineType].ShowMachineInventory(machineRef);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMenuOpen(UIMenu menu)
    {
        return activeMenus.Contains(menu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessJoystickInput()
    {
        float vert = ReInput.players.GetPlayer(RewiredConsts.Player.One).GetAxis(RewiredConsts.Action.UITabNav);
        for (int i = 0; i < carouselMenus.Count; i++)
        {
            if (carouselMenus[i].IsOpen())
            {
                if (vert > 0f)
                    carouselUI.CycleHeader(true);
                else if (vert < 0f)
                    carouselUI.CycleHeader(false);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        ProcessJoystickInput();
        
        bool freezeGameTime = false;
        for (int i = 0; i < uiMenus.Count; i++)
        {
            freezeGameTime |= uiMenus[i].FreezeGameTime();
        }

        TechtonicaTime.IsPaused = freezeGameTime;        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EvaluatePriorities()
    {
        focusedMenu = null;
        if (activeMenus.Count > 0)
            focusedMenu = activeMenus[^1];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenMenu(UIMenu menu, bool clearOthers = true, bool closeCarousel = true)
    {
        if (menu == null)
        {
            Debug.LogWarning("Tried to open null menu");
            return;
        }
        
        menu.OpenMenu();
        UpdateFocusedMenu();
        if (clearOthers)
        {
            for (int i = activeMenus.Count - 1; i >= 0; i--)
            {
                UIMenu openMenu = activeMenus[i];
                if (openMenu != menu && !openMenu.StaysOpenWhenClosingOthers())
                {
                    CloseMenu(openMenu, closeCarousel);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseAllMenus()
    {
        for (int i = activeMenus.Count - 1; i >= 0; i--)
            CloseMenu(activeMenus[i]);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseMenu(UIMenu menu, bool closeCarousel = true)
    {
        if (menu && menu.IsOpen())
        {
            menu.CloseMenu();
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateFocusedMenu()
    {
        focusedMenu = null;
        if (activeMenus.Count > 0)
            focusedMenu = activeMenus[^1];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUpdatePlayerInventory()
    {
        carouselUI.ClipText();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnScreenSizeChanged()
    {
        carouselUI.ClipText();
    }

    public static UIManager _instance;
    public MouseCursorBuffer mouseCursor;
    [System.NonSerialized][Space(10)] public PauseMenu pauseMenu;
    public ChapterTitleDisplay chapterTitleDisplay;
    [System.NonSerialized] public EditShortcutMenuUI editShortcutMenu;
    [System.NonSerialized] public CompassUI compassUI;
    [SerializeField] public WaypointManager waypointManager;
    [System.NonSerialized] public InspectorUI inspectorUI;
    [System.NonSerialized] public DialogueEntryPopupUI dialoguePopup;
    [System.NonSerialized] public QuestUI questUI;
    [System.NonSerialized] public SaveNotification saveNotification;
    [System.NonSerialized] public MoleUI moleUI;
    [System.NonSerialized] public WaypointManagementMenu waypointManagementMenu;
    [System.NonSerialized] public OmniseekerUI omniseekerUI;
    [System.NonSerialized] public DisconnectScreen disconnectScreen;
    [System.NonSerialized] public SystemLogUI systemLog;
    [System.NonSerialized] public PlayerInventoryUI playerInventoryUI;
    [System.NonSerialized] public RecipePickerUI recipePickerUI;
    public Image fadeOverlay;
    public TextMeshProUGUI fadeOverlayMessage;
    [System.NonSerialized] public ToolbarUI toolbarUI;
    [System.NonSerialized] public VariantsUI variantsUI;
    [System.NonSerialized] public MouseUICanvas cursorUI;

    [Space(10)] public List<UIMenu> uiMenus;
    public List<CarouselMenu> carouselMenus;
    
    [SerializeField] public List<UIMenu> machineMenus;
    [SerializeField][Space(10)] public List<Canvas> nonMenuCanvases;
    
    [System.NonSerialized] public readonly List<UIMenu> activeMenus = new List<UIMenu>();
    [System.NonSerialized] public readonly List<UIMenu> menuIterationList;
    
    [System.NonSerialized] public CarouselUI carouselUI;
    public List<CarouselMenu> tempCarouselMenus;
    
    [SerializeField] public List<Canvas> canvasesToDisableWhenNoMenusOpen;
    [SerializeField] [Header("HUD")] public HUD _hud;

    [Space(10)] public List<RectTransform> topLevelRects;
    public List<RectTransform> hudTopLevelRects;

    public bool _assemblerMenuOpen;
    public bool _smelterMenuOpen;
    public bool _drillMenuOpen;
    public bool _sapTapMenuOpen;
    public bool _researchLabMenuOpen;
    public bool _researchMenuOpen;
    public bool _craftingMenuOpen;
    public bool _editShortcutMenuOpen;
    
    public HashSet<UIMenu> _cachedMenuList;
    public HashSet<MonoBehaviour> _monoBehavioursToDisableWhenNoMenusOpen;
    public InputHandler inputHandler;
    public bool wasAnyMenuOpen;
    public bool isFirstUpdatePostLoad;
    public bool toggleObjectsOff;
    
    public UnityEvent UpdatePlayerInventoryEvent;
    
    #region InlinedGetters
    public static UIManager instance { [MethodImpl(MethodImplOptions.NoInlining)] get => _instance; }
    public InventoryAndCraftingUI inventoryCraftingMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.ArtificerStation] as InventoryAndCraftingUI; }
    public InventoryNavigator inventoryAndStorageMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.DepotWide] as InventoryNavigator; }
    public AssemblerUI assemblerMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.TechAssembler] as AssemblerUI; }
    public PlanterUI planterUI { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Planter] as PlanterUI; }

    public MapMenuUI mapMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Macroscope] as MapMenuUI; }
    public PowerMenu powerMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.BiofuelGenerator] as PowerMenu; }
    public TeleporterUI teleporterMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.TabControl] as TeleporterUI; }
    public DatabankUI narrativeDatabase { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.WorkAnnex] as DatabankUI; }
    public ProductionTerminalMenu productionTerminalMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.ProductionTerminal] as ProductionTerminalMenu; }
    public LogUI logMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.BeaconPylon] as LogUI; }
    public JournalUI journalMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.WorkAnnexCollectibles] as JournalUI; }
    public TransitDepotUI transitDepotMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.TransitDepot] as TransitDepotUI; }
    public TechTreeUI techTreeMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.InfoTablet] as TechTreeUI; }
    public bool showCursor { [MethodImpl(MethodImplOptions.NoInlining)] get => focusedMenu && focusedMenu.showCursor; }
    public List<UIMenu> getUiMenus { [MethodImpl(MethodImplOptions.NoInlining)] get => uiMenus; }
    public List<Canvas> getNonMenucanvases { [MethodImpl(MethodImplOptions.NoInlining)] get => nonMenuCanvases; }
    public HUD hud { [MethodImpl(MethodImplOptions.NoInlining)] get => _hud; }
    public bool pauseMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(pauseMenu); }
    public bool hasOpenMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => activeMenus.Count != 0; }
    public UIMenu focusedMenu { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
    public bool inventoryCraftingMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(inventoryCraftingMenu); }
    public bool assemblerMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(assemblerMenu); }
    public bool smelterMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(smelterMenu); }
    public bool drillMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(drillMenu); }
    public bool sapTapMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(sapTapMenu); }
    public bool researchLabMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(researchLabMenu); }
    public bool researchMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(researchMenu); }
    public bool craftingMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(craftingMenu); }
    public bool editShortcutMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(editShortcutMenu); }
    public bool anyMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => uiMenus.Exists(menu => menu.IsOpen()); }
    #endregion InlinedGetters
}
