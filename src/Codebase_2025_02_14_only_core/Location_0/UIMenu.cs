/*
 * Runs the game's menu stack. It builds every menu view, tracks open menus in activeMenus, routes
 * input each frame, and switches the cursor, toolbar and registered canvases as menus open and
 * close. Machine menus sit in machineMenus at the index of their MachineTypeEnum value, and the
 * typed getters cast those slots back. The last entry of activeMenus is the focused menu, so
 * opening order decides which menu receives input. Create reads Player.instance, and Unity then
 * calls Start, which initialises every menu, before the per-frame LateUpdate loop.
 */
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
using Rewired;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// Runs as soon as Create adds the component, before machineMenus is filled. The HUD found here
    /// is later replaced by the one Create builds.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _instance = this;
        _hud = GameObject.FindObjectOfType<HUD>();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        // Clears the static menu singletons so they no longer point at objects destroyed with this
        // manager.
        _ResetStaticMenuRefs();
    }

    /// <summary>
    /// Resets open-state tracking and creates the disabler set, which must exist before
    /// RegisterComponentDisabler is called. Every uiMenus entry is initialised, while empty
    /// machineMenus slots are skipped. Menus held in both lists, such as the carousel menus added
    /// by Create, get Init once from each loop.
    /// </summary>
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
            if (machineMenu) machineMenu.Init();
        }

        inputHandler = InputHandler.instance;

        if (toolbarUI)
            toolbarUI.Init();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        // Input runs first because it can open or close menus; focus is then refreshed so the
        // change checks below see this frame's state.
        ProcessInput();

        UpdateFocusedMenu();

        // need a boolean that is only true for the frame when the any menu opens or closes
        bool isAnyMenuOpen = anyMenuOpen;
        if (wasAnyMenuOpen != isAnyMenuOpen)
        {
            // The cursor changes only when a mouseCursor buffer is assigned, and the toolbar hides
            // while any menu is open.
            if (mouseCursor != null)
            {
                if (isAnyMenuOpen)
                    Cursor.visible = true;
                else
                    Cursor.visible = false;
            }

            if (toolbarUI)
            {
                if (isAnyMenuOpen)
                    toolbarUI.ToggleVisible(false);
                else
                    toolbarUI.ToggleVisible(true);
            }
        }
        
        // need a boolean for the first update after the game is loaded so we can close the menus
        // that are initialized right before load is completed.
        if (isFirstUpdatePostLoad)
        {
            isFirstUpdatePostLoad = false;
            CloseAllMenus();
            // Runs after closing so the registered canvases and components match the now-closed
            // menu state.
            UpdateToggledObjects();
        }
        
        // Stored last so the next frame compares against this frame's open state.
        wasAnyMenuOpen = isAnyMenuOpen;
        toggleObjectsOff = false;
    }

    /// <summary>What the game scene held for the menus: the manager, and each menu's view in the lists the scene held.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static UIManager Create()
    {
        // Adding the component runs Awake at once and sets _instance. The EventSystem on the same
        // object handles UI input.
        var manager = new GameObject("UIManager").AddComponent<UIManager>();
        manager.gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
        // One null slot per MachineTypeEnum value, so every type cast to int is a valid index.
        manager.machineMenus = new List<UIMenu>(new UIMenu[System.Enum.GetValues(typeof(MachineTypeEnum)).Length]);
        manager.pauseMenu = PauseMenu.CreateView(manager.transform);
        manager.uiMenus.Add(manager.pauseMenu);
        manager.RegisterMachineMenu(SmelterUI.CreateView(manager.transform), MachineTypeEnum.Smelter);
        manager.RegisterMachineMenu(AssemblerUI.CreateView(manager.transform), MachineTypeEnum.Assembler);
        manager.RegisterMachineMenu(PlanterUI.CreateView(manager.transform), MachineTypeEnum.Planter);
        manager.RegisterMachineMenu(ThresherUI.CreateView(manager.transform), MachineTypeEnum.Thresher);
        manager.machineMenus[(int)MachineTypeEnum.TeleporterPad] = TeleporterUI.CreateView(manager.transform);
        manager.RegisterMachineMenu(ProductionTerminalMenu.CreateView(manager.transform), MachineTypeEnum.ProductionTerminal);
        // The power menu must be in its slot before the carousel loop below, which reads it back
        // through the powerMenu getter.
        manager.machineMenus[(int)MachineTypeEnum.PowerGenerator] = PowerMenu.CreateView(manager.transform);
        manager._hud = HUD.CreateView(manager.transform);
        manager.RegisterMachineMenu(ResourceGateUI.CreateView(manager.transform), MachineTypeEnum.ResourceGate);
        manager.RegisterMachineMenu(TransitDepotUI.CreateView(manager.transform), MachineTypeEnum.TransitDepot);
        manager.RegisterMachineMenu(RepairableElevatorUI.CreateView(manager.transform), MachineTypeEnum.RepairableElevator);
        Player.instance.toolbar.ui = ToolbarUI.CreateView(manager.transform);
        manager.editShortcutMenu = EditShortcutMenuUI.CreateView(manager.transform);
        manager.uiMenus.Add(manager.editShortcutMenu);
        var carousel = CarouselUI.CreateView(manager.transform);
        manager.RegisterCarouselHeader(carousel, carousel.gameObject.AddComponent<RectTransform>());
        var journal = JournalUI.CreateView(manager.transform);
        // The carousel menus go into fixed machine-type slots that journalMenu, techTreeMenu,
        // narrativeDatabase, logMenu and inventoryCraftingMenu read back.
        manager.machineMenus[(int)MachineTypeEnum.WorkAnnexCollectibles] = journal;
        var techTree = TechTreeUI.CreateView(manager.transform);
        manager.machineMenus[(int)MachineTypeEnum.InfoTablet] = techTree;
        var databank = DatabankUI.CreateView(manager.transform);
        manager.machineMenus[(int)MachineTypeEnum.WorkAnnex] = databank;
        var log = LogUI.CreateView(manager.transform);
        manager.machineMenus[(int)MachineTypeEnum.BeaconPylon] = log;
        var inventoryCrafting = InventoryAndCraftingUI.CreateView(manager.transform);
        manager.machineMenus[(int)MachineTypeEnum.ArtificerStation] = inventoryCrafting;
        UIPage.main.inventoryGridColumns = BaseResourceGridUI.SlotsSetup.MIN_COLUMNS;
        // The row count is the slot count divided by the minimum column count, using integer
        // division.
        UIPage.main.inventoryGridRows = InventoryConstants.NUM_INV_SLOTS / BaseResourceGridUI.SlotsSetup.MIN_COLUMNS;
        Player.instance.base_UI = InventoryUI.CreateView(manager.transform, "PlayerBase", InventoryConstants.NUM_INV_SLOTS).gridComponent;
        Player.instance.full_UI = InventoryUI.CreateView(manager.transform, "PlayerFull", InventoryConstants.NUM_INV_SLOTS).gridComponent;
        // Built around the inventory crafting view, so that view must be created first.
        manager.RegisterMachineMenu(InventoryNavigator.CreateView(manager.transform, inventoryCrafting), MachineTypeEnum.Chest);
        // Each menu joins carouselMenus for tab navigation, uiMenus for Init and anyMenuOpen, and
        // the header's list under its menuType name.
        foreach (var menu in new CarouselMenu[] { journal, techTree, databank, log, inventoryCrafting, manager.powerMenu })
        {
            manager.RegisterCarouselMenu(menu);
            manager.uiMenus.Add(menu);
            carousel.RegisterMenuToList(menu, menu.menuType.ToString());
        }
        // Every simple and carousel menu starts out active. isFirstUpdatePostLoad makes the first
        // LateUpdate close them all and sync the toggled objects.
        manager.activeMenus.AddRange(manager.uiMenus);
        manager.isFirstUpdatePostLoad = true;
        return manager;
    }

    #region Reset Static Reference
    private static void _ResetStaticMenuRefs()
    {
        _instance = null;
        CompassUI.instance = null;
        TeleporterUI.instance = null;
        AssemblerUI.instance = null;
        SmelterUI.instance = null;
        DatabankUI.instance = null;
        WaypointManagementMenu.instance = null;
        ProductionTerminalMenu.instance = null;
        InventoryAndCraftingUI.instance = null;
        PlayerInventoryUI.instance = null;
        RecipePickerUI.instance = null;
        EditShortcutMenuUI.instance = null;
        MeterUI.instance = null;
        PlanterUI.instance = null;
        JournalUI.instance = null;
        TransitDepotUI.instance = null;
        TechTreeUI.instance = null;
        CarouselUI.instance = null;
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
    public void RegisterMachineMenu<T>(MachineMenuWithInventoryUI<T> menu, MachineTypeEnum type) where T : struct, IMachineInstance<T>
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
        // A rect with no Canvas also goes into topLevelRects.
        if (canvas == null || canvas.renderMode != RenderMode.ScreenSpaceOverlay)
            topLevelRects.Add(topLevelRect);
        else
            hudTopLevelRects.Add(topLevelRect);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleMachineErase(uint machineInstanceId)
    {
        bool wasOpen = assemblerMenu && assemblerMenu._inventoryRef.instanceId == machineInstanceId;
        if (wasOpen)
            assemblerMenu.Close();

        wasOpen = smelterMenu && smelterMenu._inventoryRef.instanceId == machineInstanceId;
        if (wasOpen)
            smelterMenu.Close();
        
        wasOpen = planterUI && planterUI._inventoryRef.instanceId == machineInstanceId;
        if (wasOpen)
            planterUI.Close();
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
            bool isCanvasActive = canvas.enabled;
            if (isCanvasActive && !anyMenuOpen)
                canvas.enabled = false;
            else if (!isCanvasActive && anyMenuOpen)
                canvas.enabled = true;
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
        var machineType = machineRef.typeIndex;
        if (machineMenus[(int)machineType])
            machineMenus[(int)machineType].TryOpen(machineRef);
        OpenMenu(machineMenus[(int)machineType]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsMenuOpen(UIMenu menu)
    {
        return activeMenus.Contains(menu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessJoystickInput()
    {
        float vert = ReInput.players.GetPlayer(0).GetAxis("UITabNav");
        for (int i = 0; i < carouselMenus.Count; i++)
        {
            if (carouselMenus[i].isOpen)
            {
                if (vert > 0f)
                    carouselUI.TryIncrementCarouselMenu();
                else if (vert < 0f)
                    carouselUI.TryDecrementCarouselMenu();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        ProcessJoystickInput();

        if (inputHandler.Pause)
        {
            if (pauseMenuOpen && pauseMenu.subMenuOpen) pauseMenu.CloseSubMenu();
            else if (hasOpenMenu) CloseAllMenus();
            else OpenMenu(pauseMenu);
        }
        else if (inputHandler.OpenInventoryCraftingMenu && inventoryCraftingMenuOpen) CloseMenu(inventoryCraftingMenu);
        else if (inputHandler.OpenInventoryCraftingMenu) OpenCarouselMenu(inventoryCraftingMenu);
        else if (inputHandler.OpenTechTreeMenu) OpenCarouselMenu(techTreeMenu);
        else if (inputHandler.OpenJournalMenu) OpenCarouselMenu(journalMenu);
        else if (inputHandler.OpenShortcutsMenu) { editShortcutMenu.Open(); OpenMenu(editShortcutMenu); }
        else if (inputHandler.OpenDatabankMenu) OpenCarouselMenu(narrativeDatabase);
        else if (inputHandler.OpenLogMenu) OpenCarouselMenu(logMenu);
        // Only the focused menu gets ProcessInput, and only when it is open and is either a
        // machine menu or the shortcut editor.
        if (focusedMenu != null && focusedMenu.isOpen && (machineMenus.Contains(focusedMenu) || focusedMenu == editShortcutMenu)) focusedMenu.ProcessInput();
        
        bool freezeGameTime = false;
        for (int i = 0; i < uiMenus.Count; i++)
        {
            freezeGameTime |= uiMenus[i].isOpen && uiMenus[i].freezesGameTime;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenCarouselMenu(CarouselMenu menu)
    {
        if (menu == null)
        {
            Debug.LogWarning("Tried to open null menu");
            return;
        }
        menu.Open();
        OpenMenu(menu);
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
        
        menu.TransitionIn();
        Debug.Log("[UIManager] " + menu.name + ": " + string.Join(", ", System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(menu.GetComponentsInChildren<TMP_Text>(true), text => text.text), text => text != "")));
        if (!activeMenus.Contains(menu))
            activeMenus.Add(menu);
        UpdateFocusedMenu();
        if (clearOthers)
        {
            // Walks backwards because CloseMenu removes entries from the list being iterated.
            // Menus whose StaysOpenWhenClosingOthers is true are kept.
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
        // Backwards for the same reason as in OpenMenu: each CloseMenu call shrinks activeMenus.
        for (int i = activeMenus.Count - 1; i >= 0; i--)
            CloseMenu(activeMenus[i]);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloseMenu(UIMenu menu, bool closeCarousel = true)
    {
        // A carousel menu gets its carousel Close, with closeCarousel, before the general Close.
        // Removal below happens even for a menu that is already closed or destroyed, so stale
        // entries do not stay in the list.
        if (menu && menu.isOpen)
        {
            (menu as CarouselMenu)?.Close(closeCarousel);
            menu.Close();
        }
        activeMenus.Remove(menu);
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
        carouselUI.Refresh();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnScreenSizeChanged()
    {
        carouselUI.Refresh();
    }

    public static UIManager _instance;
    public MouseCursorBuffer mouseCursor;
    [System.NonSerialized][Space(10)] public PauseMenu pauseMenu;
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
    [System.NonSerialized] public MouseUICanvas cursorUI;

    [Space(10)] public List<UIMenu> uiMenus;
    public List<CarouselMenu> carouselMenus;
    
    /// <summary>
    /// Indexed by MachineTypeEnum cast to int and sized by Create to every value; slots without a
    /// menu stay null.
    /// </summary>
    [SerializeField] public List<UIMenu> machineMenus;
    [SerializeField][Space(10)] public List<Canvas> nonMenuCanvases;
    
    /// <summary>
    /// Open menus in the order they were opened; the last entry is the focused one.
    /// </summary>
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
    /// <summary>
    /// Each typed getter casts a fixed slot with as, so an empty slot or a slot holding another
    /// menu type reads as null.
    /// </summary>
    public InventoryAndCraftingUI inventoryCraftingMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.ArtificerStation] as InventoryAndCraftingUI; }
    public InventoryNavigator inventoryAndStorageMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Chest] as InventoryNavigator; }
    public AssemblerUI assemblerMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Assembler] as AssemblerUI; }
    public PlanterUI planterUI { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Planter] as PlanterUI; }
    public SmelterUI smelterMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Smelter] as SmelterUI; }

    public MapMenuUI mapMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.Macroscope] as MapMenuUI; }
    public PowerMenu powerMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.PowerGenerator] as PowerMenu; }
    public TeleporterUI teleporterMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.TeleporterPad] as TeleporterUI; }
    public DatabankUI narrativeDatabase { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.WorkAnnex] as DatabankUI; }
    public ProductionTerminalMenu productionTerminalMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.ProductionTerminal] as ProductionTerminalMenu; }
    public LogUI logMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.BeaconPylon] as LogUI; }
    public JournalUI journalMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.WorkAnnexCollectibles] as JournalUI; }
    public TransitDepotUI transitDepotMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.TransitDepot] as TransitDepotUI; }
    public TechTreeUI techTreeMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => machineMenus[(int)MachineTypeEnum.InfoTablet] as TechTreeUI; }
    /// <summary>
    /// False when no menu has focus.
    /// </summary>
    public bool showCursor { [MethodImpl(MethodImplOptions.NoInlining)] get => focusedMenu && focusedMenu.showCursor; }
    public List<UIMenu> getUiMenus { [MethodImpl(MethodImplOptions.NoInlining)] get => uiMenus; }
    public List<Canvas> getNonMenucanvases { [MethodImpl(MethodImplOptions.NoInlining)] get => nonMenuCanvases; }
    public HUD hud { [MethodImpl(MethodImplOptions.NoInlining)] get => _hud; }
    public bool pauseMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(pauseMenu); }
    /// <summary>
    /// Counts activeMenus entries, whereas anyMenuOpen asks each uiMenus entry for isOpen. A
    /// machine menu opened through OpenMachineMenu shows up here but not there unless it is also in
    /// uiMenus.
    /// </summary>
    public bool hasOpenMenu { [MethodImpl(MethodImplOptions.NoInlining)] get => activeMenus.Count != 0; }
    public UIMenu focusedMenu { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }
    public bool inventoryCraftingMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(inventoryCraftingMenu); }
    public bool assemblerMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(assemblerMenu); }
    public bool smelterMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(smelterMenu); }
    public bool editShortcutMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => IsMenuOpen(editShortcutMenu); }
    public bool anyMenuOpen { [MethodImpl(MethodImplOptions.NoInlining)] get => uiMenus.Exists(menu => menu.isOpen); }
    #endregion InlinedGetters
}
