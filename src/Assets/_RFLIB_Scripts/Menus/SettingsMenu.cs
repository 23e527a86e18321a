using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;
using UnityEngine;
using UnityEngine.Rendering;
using static FlowManager;
using static PlatformMain;
using static SettingsOptions;

public partial class SettingsMenu : MonoBehaviour {

    public static SettingsMenu instance;

    public enum SettingsCategory {
        Gameplay,
        Audio,
        Video,
        Input,
    }

    public delegate void SettingsChangedDelegate();

    public struct EnumComparerSettingsOption : IEqualityComparer<SettingsOptions> {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(SettingsOptions x, SettingsOptions y) {
            return x == y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetHashCode(SettingsOptions obj) {
            return (int) obj;
        }
    }

    [Header("Tabs and Info")]
    [SerializeField]
    public List<SettingsTab> tabs;

    [Serializable]
    public class GameSettingCategory {
        public SettingsCategory category;
        public GameSetting[] settings;
    }

    [Serializable]
    public class GameSetting {

        public SettingsOptions setting;
        public Platform.PlatformEnum targetPlatforms;
        public SettingsCategory category;
        public ScreenType targetScreenType = ScreenType.Game;
        public GameSettingUI UI;
        public string title;

        public bool enabledForPlatform => (PlatformMain.platform.ID & targetPlatforms) != 0;

    }

    public GameSettingCategory[] settingCategories;
    [Header("Resolution Options")]
    [SerializeField]
    public Vector2 minResolution;

    [Header("Mouse and Keyboard")]
    [SerializeField]
    public List<GameObject> mouseSpecificGOs;

    [SerializeField]
    public List<CanvasGroup> controllerCGs;

    [Header("Other UI References")]
    [SerializeField]
    public CanvasGroup exitSelectionCG;

    [SerializeField]
    public Button confirmButton;

    public bool hasFocus = false;

    public bool firstFrameOpen = false;

    [NonSerialized]
    public List<Resolution> resList;

    public bool lastShowingControllerMode = false;

    public bool changingHighResTextureSettings = false;

    public bool changingGraphicsPreset = false;

    public bool onlyUpdateLocalization = false;

    public static List<SettingsChangedDelegate>[] settingsChangedDelegates =
        Enumerable.Range(0, Enum.GetValues(typeof(SettingsOptions)).Length)
            .Select(_ => new List<SettingsChangedDelegate>())
            .ToArray();

    public const string UNUSED = "UNUSED";

    public const string yInversionFormatString = "Y axis inversion {0}";
    public const string sprintModeFormatString = "Sprint Mode: {0}";
    public const string vsyncFormatString = "VSync: {0}";
    public const string imageEnhancementFormatString = "Image Enhancement: {0}";
    public const string fullscreenFormatString = "Display Mode: {0}";
    public const string frameRateLimiterFormatString = "Frame Rate Limit: {0}";
    public const string textureQualityFormatString = "Texture Quality: {0}";
    public const string terrainTextureQualityFormatString = "Terrain Texture Quality: {0}";
    public const string lightQualityFormatString = "Light Quality: {0}";
    public const string graphicsPresetFormatString = "Graphics Preset: {0}";
    public const string voxelMeshQualityFormatString = "Voxel Mesh Quality: {0}";
    public const string resolutionFormatString = "Resolution: {0}x{1}";
    public const string languageFormatString = "Language: {0}";
    public const string mpModeFormatString = "Multiplayer Mode: {0}";
    public const string inputModeFormatString = "Input Mode: {0}";

    public const string SettingsVersionNumberKey = "SettingsVersionNumber";
    public const int CURRENT_VERSION = 1;

    public static List<string> frameRateLimiterOptions;

    public static readonly string[] SettingsOptionsKeys = new[] {
        "YInversionOptions",
        "SprintOptions",
        "CoreMotionKey",
        "VsyncOptions",
        "FullscreenOptions",
        "TextureQualityOptions",
        "GraphicsPresetOption",
        "FrameLimiterOptions",
        "ResolutionOptions",
        "LanguageOption",
        "TerrainTextureQuality",
        "ImageEnhancementOption",
        "InputModeOptions",
        "SmartSnapMode",
        "BeltRideOption",
        "LightQualityOption",
        "VoxelMeshQualityOption",
        "MpMode"
    };

    public static readonly List<string> textureQualityOptions = new List<string>() {
        "Low",
        "Medium",
        "High"
    };

    public static readonly List<string> vsyncOptions = new List<string>() {
        "Off",
        "On"
    };

    public static readonly List<string> fullscreenOptions = new List<string>() {
        "Exclusive",
        "Fullscreen windowed",
    };

    public static readonly List<string> graphicsPresetOptions = new List<string>() {
        "Low",
        "High",
        "Custom",
    };

    public static readonly List<string> terrainTextureQualityOptions = new List<string>() {
        "Low",
        "Medium",
        "High"
    };

    public static readonly List<string> imageEnhancementOptions = new List<string>() {
        "Low",
        "High"
    };
    
    public static readonly List<string> lightQualityOptions = new List<string>() {
        "Low",
        "Medium",
        "High"
    };

    public static readonly List<string> voxelMeshQualityOptions = new List<string>() {
        "Low",
        "High"
    };
    
    public static readonly List<string> inputModeOptions = new List<string>() {
        "Point and Click",
        "Belt Ride",
    };

    public static readonly List<string> mpModeOptions = new List<string>() {
        "Open Lobby",
        "Friends Only",
        "Invite Only",
    };

    public static string FR_UNLIMITED;
    public static string FR_DEFAULT;
    
    public static readonly Dictionary<string, Dictionary<SettingsOptions, int>> presetSettingMappings = new() {
        {
            "Low",
            new Dictionary<SettingsOptions, int>() {
                {SettingsOptions.TextureQuality, DONT_SYNC},
                {SettingsOptions.VoxelMeshQuality, DONT_SYNC},
                {SettingsOptions.LightQuality, DONT_SYNC},
                {SettingsOptions.TerrainTextureQuality, 2},
                {SettingsOptions.FramerateLimiter, int.MaxValue},
                {SettingsOptions.PixelLighting, 1},
            }
        },
        {
            "High",
            new Dictionary<SettingsOptions, int>() {
                {SettingsOptions.TextureQuality, EVERY_V_BLANK},
                {SettingsOptions.VoxelMeshQuality, EVERY_V_BLANK},
                {SettingsOptions.LightQuality, EVERY_V_BLANK},
                {SettingsOptions.TerrainTextureQuality, 1},
                {SettingsOptions.FramerateLimiter, int.MaxValue},
                {SettingsOptions.PixelLighting, 2},
            }
        }
    };

    public static Dictionary<SettingsOptions, List<string>> presetSettingOptionMappings = new() {
        {SettingsOptions.GraphicsPreset, new List<string>(presetSettingMappings.Keys)},
        {SettingsOptions.TextureQuality, new List<string>(textureQualityOptions)},
        {SettingsOptions.TerrainTextureQuality, new List<string>(terrainTextureQualityOptions)},
        {SettingsOptions.VoxelMeshQuality, new List<string>(voxelMeshQualityOptions)},
    };


    // Defaults:
    public static readonly string[] SettingsDefaults = new[] {
        "Y axis inversion On", //YOption
        "Sprint Mode: Hold", //SprintOption
        "Core Motion: On", //CoreMotion Key
        "VSync: On", //VsyncKey
        "Display Mode: Fullscreen windowed", //Fullscreen Key
        "Texture Quality: High",//Texture quality key
        "???", //Resolution key
        UNUSED, //Frame rate limiter key
        Languages.defaultName, //language key
        "Medium",//terrain texture quality key
        "Image Enhancement: Low", //image enhancement key
        "Input Mode: Point and Click",
        "Smart Snap Mode: On",
        "Belt Riding: On",
        "Light Quality: Medium",
        "Voxel Mesh Quality: High",
        "Multiplayer Mode: Open Lobby"
    };

    public bool joystickPushed;

    public bool joystickUseShortWait;

    public float joystickStartTime;

    public VCA masterVca;

    public VCA musicVca;

    public VCA voMasterVca;

    public VCA ambienceVca;

    public VCA allSfxVca;

    public VCA uiSfxVca;

    public VCA machineSfxVca;

    public VCA toolSfxVca;

    public VCA playerSfxVca;

    public Action exitCallback;

    public static bool autoSaveEnabled;

    public static bool hudEnabled;

    public static bool sprintModeToggle;

    public static bool lookinputSmoothingToggle;

    public static bool multiPlaceToggle;

    public static float screenShakeIntensity;

    public static int fov;

    public static int firstPersonFov;

    public static float screenSizeX;

    public static float screenSizeY;

    public static bool smartSnapEnabled;

    public static bool beltRidingEnabled;

    public int selectedTabIndex;

    public Dictionary<SettingsOptions, GameSetting> settingsLookup;

    public const int DONT_SYNC = 0;
    public const int EVERY_V_BLANK = 1;

    public static readonly Dictionary<string, int> vsyncOptionToValueMapping = new() {
        {vsyncOptions[0], DONT_SYNC},
        {vsyncOptions[1], EVERY_V_BLANK},
    };

    public static readonly Dictionary<string, int> textureQualityOptionToValueMapping = new() {
        {textureQualityOptions[0], 2},
        {textureQualityOptions[1], 1},
        {textureQualityOptions[2], 0}
    };
    
    public static readonly Dictionary<string, int> lightOptionToValueMapping = new() {
        {lightQualityOptions[0], 0},
        {lightQualityOptions[1], 1},
        {lightQualityOptions[2], 2},
    };

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SettingsMenu Instance() {
        return instance;
    }

    public SettingsOptions curSelection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return curTab.optionSelected;
        }
    }

    public int numTabs {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
           return tabs.Count;
        }
    }

    public SettingsTab curTab {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return tabs[selectedTabIndex];
        }
    }

    public int numCaratsInCurTab {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return curTab.numOptions;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake() {
        instance = this;
        masterVca = RuntimeManager.GetVCA(RFConstants.MASTER_OVERRIDE_VCA_GUID);
        musicVca = RuntimeManager.GetVCA(RFConstants.MUSIC_OVERRIDE_VCA_GUID);
        ambienceVca = RuntimeManager.GetVCA(RFConstants.AMBIENCE_VCA_GUID);
        allSfxVca = RuntimeManager.GetVCA(RFConstants.ALLSFX_VCA_GUID);
        uiSfxVca = RuntimeManager.GetVCA(RFConstants.UISFX_VCA_GUID);
        machineSfxVca = RuntimeManager.GetVCA(RFConstants.MACHINESFX_VCA_GUID);
        toolSfxVca = RuntimeManager.GetVCA(RFConstants.TOOLSFX_VCA_GUID);
        playerSfxVca = RuntimeManager.GetVCA(RFConstants.PLAYERSFX_VCA_GUID);
        voMasterVca = RuntimeManager.GetVCA(RFConstants.VO_OVERRIDE_VCA_GUID);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void InitFrameRateOptions() {

        var settingsMenu = GameObject
            .FindObjectOfType<SettingsMenu>(true);
        settingsMenu.InitFrameRateOptionsInstance();

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitFrameRateOptionsInstance() {

        frameRateLimiterOptions = new List<string>() {
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_Unlimited", "Unlimited"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_System_Native", "System Native"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_30fps", "30FPS"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_60fps", "60FPS"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_120fps", "120FPS"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_144fps", "144FPS"),
            GetStringFromDataOrDefault("SettingsMenu_Input_Frame_Rate_Option_240fps", "240FPS")
        };
        FR_UNLIMITED = frameRateLimiterOptions[0];
        FR_DEFAULT = GetDefaultFrameRateByPlatform();

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStringFromDataOrDefault(string key, string defaultValue, object data = null, bool setNotFoundText = true) {
        var term = LocalizationCatalog.GetTerm(key);
        return term == key ? defaultValue : term;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetDefaultFrameRateByPlatform() {
        return PlatformMain.platform.ID switch {
            Platform.PlatformEnum.Steam or Platform.PlatformEnum.Windows or Platform.PlatformEnum.Linux or Platform.PlatformEnum.Mac => FR_UNLIMITED,
            _ => frameRateLimiterOptions[1],
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MapDelegatesOnElements() {
        foreach (var gs in settingCategories.SelectMany(gsc => gsc.settings)) {
            gs.UI.setting = gs.setting;
            gs.UI.Register(gs.setting, OnToggleChange);
            gs.UI.Register(gs.setting, OnSliderChanged);
            gs.UI.Register(gs.setting, OnDropdownChanged);
            if (gs.UI.toggle) gs.UI.toggle.OnToggle += gs.UI.OnToggleChange;
            if (gs.UI.slider) gs.UI.slider.OnChange += gs.UI.OnSliderChange;
            if (gs.UI.dropdown) gs.UI.dropdown.OnSelection += gs.UI.OnDropDownChange;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshFullscreenOptions() {
        Screen.fullScreenMode = GetCurrentFullScreenSetting();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DebouncedStart(Action action, int frames) {
        StartCoroutine(InvokeAfterFrames(action, frames));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator InvokeAfterFrames(Action action, int frames) {
        do {
            yield return null;
        } while (--frames > 0);
        action();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() {
        if (PlayerPrefs.GetInt(SettingsVersionNumberKey) != CURRENT_VERSION) {
            ApplyDefaultSettings();
            Settings.instance.PersistToPrefs();
            PlayerPrefs.SetInt(SettingsVersionNumberKey, CURRENT_VERSION);
        } else {
            LoadAndInitSettings();
        }
        this.MapDelegatesOnElements();
        RefreshFullscreenOptions();
        this.DebouncedStart(ApplyPlatformOverrides, 0);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy() {
        instance = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDropdownOptions(SettingsOptions settingsOptions, IList<string> options, string namePrefix) {


        GameSettingUI generalPurposeDropdown =
            controllerCGs.GetComponentFromElement(settingsOptions, new EnumComparerSettingsOption());
        generalPurposeDropdown.dropdown.InitList(
            list: options,
            namePrefix: namePrefix
        );
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update() {

        if (firstFrameOpen) {
            UpdateControllerBasedCanvasGroups();
            firstFrameOpen = false;
        }

        if (!hasFocus)
            return;

        UpdateJoysticks();

        if (JoystickManager.instance.controlsUseController) {
            var inputY = 0f;
            inputY = Input.GetAxis("UI Vertical");
            if (joystickPushed) {
                return;
            }
            var deltaY = Mathf.SmoothStep(-1, 1, (inputY + 1) / 2);
            if (Math.Abs(deltaY) < 0.5f) {
                return;
            }

            if (deltaY > 0) {
                UpdateSelection(-1);
            } else if (deltaY < 0) {
                UpdateSelection(1);
            }
            joystickPushed = true;
            joystickStartTime = Time.unscaledTime;
        if (joystickUseShortWait)
            joystickUseShortWait = false;
        }
        if (Input.GetButtonDown("Select")
            && curSelection != SettingsOptions.Exit
            && curSelection != SettingsOptions.VerifyControlsAndExit) {
            Select();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateControllerBasedCanvasGroups() {

        foreach (CanvasGroup fMouseCG in controllerCGs) {
            if (controllerCGs.IndexOf(fMouseCG) != (int) curSelection) {
                fMouseCG.SetCGVisibility(false, false);
            } else {
                fMouseCG.SetCGVisibility(true, recursive: false);
            }
        }

        for (var j = mouseSpecificGOs.Count - 1; j > -1; j--) {
            var value = mouseSpecificGOs[j];
            value.gameObject.SetActive(!JoystickManager.instance.controlsUseController);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool GetBoolSettingValue(SettingsOptions settingOption) {
        var settings = Settings.instance;
        return settings.boolSettings[settingOption].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetIntSettingValue(SettingsOptions settingOption) {
        var settings = Settings.instance;
        return settings.intSettings[settingOption].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float GetFloatSettingValue(SettingsOptions settingOption) {
        var settings = Settings.instance;
        return settings.floatSettings[settingOption].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetStringSettingValue(SettingsOptions settingOption) {
        var settings = Settings.instance;
        return settings.stringSettings[settingOption].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RegisterCallbackOnSettingChanged(SettingsOptions settingOption,
        SettingsChangedDelegate onChangedDelegate) {

        var index = ((int) settingOption & 0x7fffffff) % settingsChangedDelegates.Length;
        settingsChangedDelegates[index].Add(onChangedDelegate);


    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UnregisterCallbackOnSettingChanged(SettingsOptions settingOption,
        SettingsChangedDelegate onChangedDelegate) {

        var index = ((int) settingOption & 0x7fffffff) % settingsChangedDelegates.Length;
        settingsChangedDelegates[index].Remove(onChangedDelegate);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InvokeCallbacksFromSettingsChange(SettingsOptions settingOption) {

        var index = ((int) settingOption & 0x7fffffff) % settingsChangedDelegates.Length;


        for (var i = 0; i < settingsChangedDelegates[index].Count; i++) {

            settingsChangedDelegates[index][i].Invoke();
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnToggleChange(SettingsOptions option, bool value) {
        var setting = settingsLookup[option];
        var settings = Settings.instance;
        settings.boolSettings[option].value = value;
        if (setting.category == SettingsCategory.Gameplay) {
            settings.boolSettings[option].PersistPrefs();
        }

        if (setting.UI.dirtyable) {
            setting.UI.dirty = true;
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSliderChanged(SettingsOptions option, float value) {
        var setting = settingsLookup[option];
        var settings = Settings.instance;
        settings.floatSettings[option].value = value;
        if (setting.category == SettingsCategory.Gameplay) {
            settings.floatSettings[option].PersistPrefs();
        }

        if (setting.UI.dirtyable) {
            setting.UI.dirty = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDropdownChanged(SettingsOptions option, string value) {
        var setting = settingsLookup[option];
        var settings = Settings.instance;
        settings.stringSettings[option].value = value;
        if (setting.category == SettingsCategory.Gameplay) {
            settings.stringSettings[option].PersistPrefs();
        }
        if (option == FramerateLimiter) {
            OnFramerateLimiterSettingChanged();
        }
        if (setting.UI.dirtyable) {
            setting.UI.dirty = true;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HitExit() {
        exitSelectionCG.SetCGVisibility(false, false);
        exitCallback?.Invoke();
        exitCallback = null;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnControlMapperClosed() {
        _isControlMappingSubMenuOpen = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateJoysticks() {

        Utils.GetOldJoystickInputMainThread();
        if (JoystickManager.instance.controlsUseController) {

            var inputY = 0f;
            if (JoystickManager.instance.oldJoystickController >= 0) {
                const string inputYax2 = "RS Y";
                inputY = Input.GetAxis(inputYax2);
            }
            // Waits a bit on the first time and then on the second is more or less fast
            if (joystickPushed && (!joystickUseShortWait &&
                    Time.unscaledTime - joystickStartTime > 0.2f || joystickUseShortWait && Time.unscaledTime - joystickStartTime > 0.1f)) {

                if (Mathf.Approximately(inputY, 0)) {
                    joystickPushed = false;
                }

            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSelection(int diff) {
        curTab.UpdateSelection(diff);
        UpdateControllerBasedCanvasGroups();

        RefreshSelectionHighlight();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Open() {
        Cursor.visible = true;
        onlyUpdateLocalization = false;
        Cursor.lockState = CursorLockMode.None;

        foreach (var elem in tabs) {
            elem.RefreshUI();
        }

        var rectXfms = GetComponentsInChildren<RectTransform>();
        for (var i = 0; i < rectXfms.Length; i++) {
            AdjustRectForScreenSize(rectXfms[i]);
        }

        RefreshSelectionHighlight();

        hasFocus = true;

        firstFrameOpen = true;

        Debug.Log("[SettingsMenu] " + string.Join("; ", settingCategories.Select(c => c.category + ": " + string.Join(", ", c.settings.Select(gs => gs.setting + " " + SettingValue(gs))))));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string SettingValue(GameSetting gs) {
        var settings = Settings.instance;
        return gs.UI.IsToggle ? settings.boolSettings[gs.setting].value.ToString()
            : gs.UI.IsSlider ? settings.floatSettings[gs.setting].value.ToString()
            : settings.stringSettings[gs.setting].value;
    }

    /// <summary>The settings screen's view that the scene held: a tab for each category, its settings' widgets, the frame rate dropdown among the controller groups.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SettingsMenu CreateView(Transform parent) {
        var menu = new GameObject("SettingsMenu").AddComponent<SettingsMenu>();
        menu.transform.SetParent(parent);
        menu.tabs = new List<SettingsTab>();
        menu.controllerCGs = new List<CanvasGroup>();
        menu.mouseSpecificGOs = new List<GameObject>();
        menu.exitSelectionCG = menu.gameObject.AddComponent<CanvasGroup>();
        menu.settingCategories = new[] {
            CreateCategoryView(menu, SettingsCategory.Gameplay, SettingsOptions.Sprint, SettingsOptions.Fov),
            CreateCategoryView(menu, SettingsCategory.Audio, SettingsOptions.Volume_Master, SettingsOptions.Volume_Music),
            CreateCategoryView(menu, SettingsCategory.Video, SettingsOptions.VSync, SettingsOptions.FramerateLimiter),
        };
        return menu;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static GameSettingCategory CreateCategoryView(SettingsMenu menu, SettingsCategory category, params SettingsOptions[] options) {
        var tab = new GameObject(category + "Tab").AddComponent<SettingsTab>();
        tab.transform.SetParent(menu.transform);
        tab.tabTitle = category.ToString();
        tab._tabText = tab.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        tab._mainCG = tab.gameObject.AddComponent<CanvasGroup>();
        tab.selectedCG = new GameObject("Selected").AddComponent<CanvasGroup>();
        tab.unselectedCG = new GameObject("Unselected").AddComponent<CanvasGroup>();
        tab.hoverCG = new GameObject("Hover").AddComponent<CanvasGroup>();
        tab.mouseInteraction = tab.gameObject.AddComponent<MouseInteraction>();
        var settings = new GameSetting[options.Length];
        for (var i = 0; i < options.Length; i++) {
            var ui = new GameObject(options[i].ToString()).AddComponent<GameSettingUI>();
            var cg = ui.gameObject.AddComponent<CanvasGroup>();
            ui.transform.SetParent(tab.transform);
            ui.setting = options[i];
            ui.xfm = ui.gameObject.AddComponent<RectTransform>();
            ui.selectionCG = cg;
            ui.label = new GameObject("Label").AddComponent<TMPro.TextMeshProUGUI>();
            ui.label.transform.SetParent(ui.transform);
            ui.label.text = options[i].ToString();
            if (options[i] == SettingsOptions.Sprint || options[i] == SettingsOptions.VSync) {
                ui.settingType = GameSettingUI.SettingType.Toggle;
                ui.toggle = ui.gameObject.AddComponent<ToggleUI>();
                ui.toggle.active = new GameObject("Active");
                ui.toggle.active.transform.SetParent(ui.transform);
                ui.toggle.toggle = ui.gameObject.AddComponent<Button>();
                ui.toggle.toggle.onClick.AddListener(ui.toggle.Toggle);
            } else if (options[i] == SettingsOptions.FramerateLimiter) {
                ui.settingType = GameSettingUI.SettingType.Dropdown;
                ui.dropdown = new GameObject("Dropdown").AddComponent<DropdownUI>();
                ui.dropdown.transform.SetParent(ui.transform);
                new GameObject("Value").AddComponent<TMPro.TextMeshProUGUI>().transform.SetParent(ui.dropdown.transform);
                ui.dropdown.listParent = new GameObject("List").AddComponent<RectTransform>();
                ui.dropdown.listCanvasGroup = ui.dropdown.gameObject.AddComponent<CanvasGroup>();
                ui.dropdown.listOptionPrefab = new GameObject("Option").AddComponent<DropdownOptionUI>();
                ui.dropdown.listOptionPrefab.text = ui.dropdown.listOptionPrefab.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                ui.dropdown.listOptionPrefab.rXfm = ui.dropdown.listOptionPrefab.gameObject.GetComponent<RectTransform>();
                ui.dropdown.listOptionPrefab.gameObject.SetActive(false);
                ui.dropdown.listOptionPrefab.transform.SetParent(ui.transform);
                ui.dropdown.listParent.gameObject.transform.SetParent(ui.dropdown.transform);
                ui.dropdown.rectTransform = ui.dropdown.gameObject.AddComponent<RectTransform>();
                ui.dropdown.originalTransformParent = ui.xfm;
                ui.dropdown.orderingTransformParent = UIMenu.CreatePart<RectTransform>("DropdownOrdering", menu.transform);
                ui.dropdown.viewportBounds = UIMenu.CreatePart<RectTransform>("Viewport", ui.dropdown.transform);
                ui.dropdown.scrollbar = UIMenu.CreatePart<Scrollbar>("Scrollbar", ui.dropdown.transform);
                ui.dropdown.gameObject.AddComponent<Button>().onClick.AddListener(() => ui.dropdown.ToggleList());
            } else {
                ui.settingType = GameSettingUI.SettingType.Slider;
                ui.slider = ui.gameObject.AddComponent<SliderUI>();
                ui.slider.slider = ui.gameObject.AddComponent<Slider>();
                ui.slider.slider.maxValue = 100f;
                ui.slider.slider.onValueChanged.AddListener(ui.slider.OnValueChange);
            }
            menu.controllerCGs.Add(cg);
            settings[i] = new GameSetting { setting = options[i], category = category, UI = ui, title = options[i].ToString() };
        }
        tab.options = settings;
        menu.tabs.Add(tab);
        return new GameSettingCategory { category = category, settings = settings };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close() {

        exitSelectionCG.SetCGVisibility(false, null, 0);
        hasFocus = false;
        if (FlowManager.instance) {
            if (!FlowManager.showingPauseMenu) {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Confined;
            }
        }

        Settings.instance.PersistToPrefs();

    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void NotifyVoxelandIsRebuilding(Voxeland5.Voxeland voxeland) {

        StartCoroutine(WaitForVoxelandRebuild(voxeland));
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator WaitForVoxelandRebuild(Voxeland5.Voxeland voxeland) {

        while (voxeland.isRebuilding) {

            yield return 0;
        }

        var boundsInLocal = new BoundsInt(
            position: new Vector3Int(int.MinValue, int.MinValue, int.MinValue),
            size: new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue));

        var array = voxeland.chunks;

        var min = new Vector3Int(int.MinValue, int.MinValue, int.MinValue);

        var max = new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue);

        // for each chunk overlapping the requested bounds, determine whether to update that chunk's uvs
        for (var j = 0; j < array.Length; j++) {
            var item = array[j];

            if (!item.hasMesh) {
                continue;
            }

            var min2 = new Vector3Int(Mathf.Max(item.Min.x, min.x), Mathf.Max(item.Min.y, min.y), Mathf.Max(item.Min.z, min.z));
            var max2 = new Vector3Int(Mathf.Min(item.Min.x + voxeland.chunkSize, max.x), Mathf.Min(item.Min.y + voxeland.chunkSize, max.y), Mathf.Min(item.Min.z + voxeland.chunkSize, max.z));
            var intRect2 = new BoundsInt(min2, max2 - min2);

            if (intRect2.Equals(new BoundsInt(int.MinValue, int.MinValue, int.MinValue, 0, 0, 0))) {
                continue;
            }

            item.UpdateUVs(voxeland.typesSet);
            item.R_DiscardUvs();
        }


    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Select() {
        curTab.Set(true);
        UpdateControllerBasedCanvasGroups();


        RefreshSelectionHighlight();
    }

    public bool _isControlMappingSubMenuOpen;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSelectionHighlight() {

        foreach (var elem in tabs) {
            elem.RefreshText();
        }
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetInitialLanguage() {

        string language = null;

#if !(ENABLE_UNITY_LOCALIZATION)
        language = "English (US)";
#endif

        if (PlatformMain.platform.ID is Platform.PlatformEnum.XboxOne or Platform.PlatformEnum.XBSX) {

            language = "English (US)";

            return language;

        }

        if (PlatformMain.platform.ID is Platform.PlatformEnum.PS4 or Platform.PlatformEnum.PS5) {

            if (Application.systemLanguage == SystemLanguage.French) {

                language = "French";
            } else if (Application.systemLanguage == SystemLanguage.Italian) {

                language = "Italian";
            } else if (Application.systemLanguage == SystemLanguage.German) {

                language = "German";
            } else if (Application.systemLanguage is SystemLanguage.Spanish or SystemLanguage.SpanishLatin) {

                language = "Spanish";
            } else if (Application.systemLanguage == SystemLanguage.Portuguese) {

                if (PlayStationManager.instance.GetUserLanguage() == SystemLanguage.Portuguese) {

                    language = "Portuguese (Portugal)";
                } else {

                    language = "Portuguese (Brazilian)";
                }
            } else {
                // Default
                language = "English (US)";
            }

        } else if (PlatformMain.platform.ID == Platform.PlatformEnum.NintendoSwitch) {

            var langOpt = Languages.GetLanguageOptionFor(Application.systemLanguage);

            language = langOpt == null ? Languages.defaultName : langOpt.Value.fullName;

        } else if (PlatformMain.platform.ID == Platform.PlatformEnum.Steam) {

            try {
                SymbolicLanguage sl = null;

                if (Steamworks.SteamClient.IsValid) {
                    sl = Languages.GetSymbolicLanguageFromNameLookup(Steamworks.SteamApps.GameLanguage);
                }

                if (sl == null) {

                    sl = Languages.GetSymbolicLanguageFromNameLookup(Application.systemLanguage.ToString()) ??
                           Languages.GetFromLanguageAndTerritory(null, "US");
                }


                language = sl.fullName;
            } catch (Exception e) {
                Debug.LogException(e);
            }

            if (language == null) {

                // Last resort
                var value = Languages.GetLanguageOptionFor(Application.systemLanguage);
                language = value == null ? Languages.defaultName : value.Value.fullName;

            }

        } else {

            var value = Languages.GetLanguageOptionFor(Application.systemLanguage);
            language = value == null ? Languages.defaultName : value.Value.fullName;
        }

        return language;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ValidateInitialResolution() {

        // The initial resolution is not validated while a console platform is being tested.
        if ((TestOverrides.instance && TestOverrides.instance.setPlatform) == false) {

            switch (PlatformMain.platform.ID) {
                // Unity takes care of this
                case Platform.PlatformEnum.Windows or Platform.PlatformEnum.WindowsGDKConsumer or Platform.PlatformEnum.WindowsGDKRetail
                    or Platform.PlatformEnum.Linux or Platform.PlatformEnum.Mac:
                    break;
                case Platform.PlatformEnum.NintendoSwitch: {

                    var resolutionStr = GetStringSettingValue(SettingsOptions.Resolutions);

                    if (Instance().GetResolutionFromString(resolutionStr, out var width, out var height)) {
                        IEnumerable<(double w, double h)> sensibleResolutions = new (double w, double h)[] {
                            (1600 / 3.0, 900 / 3.0),
                            (1600 / 2.0, 900 / 2.0),
                            (1600, 900),
                        };

                        if (sensibleResolutions
                            .Where(sr => sr.w <= width && sr.h <= height)
                            .Any(sr => (int)sr.w == width && (int)sr.h == height)) {
                            break;
                        }
                    }
                    SetResolution(1280, 720);
                }

                    break;
                case Platform.PlatformEnum.PS4 or Platform.PlatformEnum.PS5: {

                    break;
                }

                default: {

                    var resolutionStr = GetStringSettingValue(SettingsOptions.Resolutions);

                    // If the resolution is valid
                    if (Instance().GetResolutionFromString(resolutionStr, out var width, out var height)) {
                        IEnumerable<(double w, double h)> desiredMinResolutions = new double[2][] {
                            new double[] {1600, 900}, new double[] {1920, 1080},
                        }.Select(rfd => (rfd[0], rfd[1]));

                        // Is too small
                        if (desiredMinResolutions.Any(ds => width < ds.w || height < ds.h)) {

                            for (var i = desiredMinResolutions.Count() - 1; i >= 0; i--) {

                                var (w, h) = (desiredMinResolutions.ElementAt(i).w, desiredMinResolutions.ElementAt(i).h);

                                if (!(width >= (int) w) || !(height >= (int) h)) {
                                    continue;
                                }

                                var rect = Screen.mainWindowDisplayInfo;

                                if (rect.width >= w && rect.height >= h) {
                                    SetResolution((int)w, (int)h, FullScreenMode.ExclusiveFullScreen);
                                } else {
                                    SetResolution((int) w, (int) h);
                                }

                                break;
                            }
                        }

                    }

                    break;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool ValidateResolution(ref int curWidth, ref int curHeight) {

        var currentWidth = curWidth;
        var currentHeight = curHeight;


        var targetInd = -1;
        var unflippedInd = -1;
        List<int> equalIndices = new List<int>();
        for (var i = 0; i < Instance().resList.Count; i++) {

            var res = Instance().resList[i];

            if (res.width == currentHeight && res.height == currentWidth) {

                unflippedInd = i;
            }

            if (res.width == currentWidth && res.height == currentHeight) {

                equalIndices.Add(i);
            }
        }

        if (currentWidth < currentHeight) {
            // Flip coordinate space:
            curHeight = currentWidth;
            curWidth = currentHeight;

            Debug.Log($"The resolution {currentHeight} {currentWidth} is flipped and I need to flip it before sending it to the game! set to {curWidth} {curHeight}");
        }



        if (currentHeight > currentWidth) {

            var swap = true;
            if (unflippedInd >= 0) {

                var unFlipped = Instance().resList[unflippedInd];

                if (unFlipped.IsValid()) {

                    swap = false;

                    targetInd = unflippedInd;
                }
            }

            foreach (var i in equalIndices) {

                var res = Instance().resList[i];
                if (res.IsValid()) {
                    targetInd = i;
                    break;
                }
            }

            if (targetInd == -1 && swap) {

                for (var i = 0; i < Instance().resList.Count; i++) {

                    var res = Instance().resList[i];

                    if (res.width == currentWidth && res.height == currentHeight) {

                        var temp = res.width;
                        res.width = res.height;
                        res.height = temp;

                        Instance().resList[i] = res;
                    }
                }

            }
        }

        for (var i = Instance().resList.Count - 1; i >= 0; i--) {

            var res = Instance().resList[i];

            if (res.IsValid()) {
                curWidth = res.width;
                curHeight = res.height;

                return true;
            }
        }

        {

            Debug.LogWarning("NO VALID RESOLUTION SELECTED!");

            var options = Screen.resolutions.Select(r => r.width + "x" + r.height).ToList();

            var res = options[options.Count - 1];

            var x = res.IndexOf("x");
            curWidth = int.Parse(res.Substring(0, x));
            curHeight = int.Parse(res.Substring(x + 1, res.Length - (x + 1)));

            SetResolution(curWidth, curHeight);

            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void LoadAndInitSettings() {

        var settings = Settings.instance;

        foreach (var setting in settings.boolSettings.Values) {
            setting.LoadAndInit();
        }

        foreach (var setting in settings.intSettings.Values) {
            setting.LoadAndInit();
        }

        foreach (var setting in settings.floatSettings.Values) {
            setting.LoadAndInit();
        }

        foreach (var setting in settings.stringSettings.Values) {
            setting.LoadAndInit();
        }


        var instance = Instance();

        string initialLanguage = GetInitialLanguage();
        if (PlayerPrefs.GetInt(SettingsVersionNumberKey) != CURRENT_VERSION) {
            settings.stringSettings[SettingsOptions.Language].value = initialLanguage;
        }

        var resolution = String.Format(resolutionFormatString, Screen.width, Screen.height);


        if (instance.GetResolutionFromString(resolution, out var width, out var height)) {
            Debug.Log($"I'm setting the resolution to {width} {height}");
            SetResolution(width, height, GetCurrentFullScreenSetting());
        } else {
            ValidateInitialResolution();
        }



        var screenResolutionEntry = GetStringSettingValue(SettingsOptions.Resolutions);
        bool validResolution = Instance().GetResolutionFromString(screenResolutionEntry, out var width2, out var height2);

        var resolutionToSet = validResolution ? screenResolutionEntry : GetResolutionString(Screen.width, Screen.height);

        settings.stringSettings[SettingsOptions.Resolutions].value =
            resolutionToSet;

#if UNITY_STANDALONE
        FullScreenMode desiredFullScreenMode = SettingsMenu.GetStringSettingValue(SettingsOptions.Fullscreen) == "Exclusive" ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.FullScreenWindow;
        if (validResolution) {
            SetResolution(width2, height2, desiredFullScreenMode);
        }
#endif


        const string defaultTextureQualitySetting = "High";

        var textureQualityEntry = GetStringSettingValue(SettingsOptions.TextureQuality);
        settings.stringSettings[SettingsOptions.TextureQuality].value =
            textureQualityEntry != null && textureQualityOptionToValueMapping.ContainsKey(textureQualityEntry)
                ? textureQualityEntry
                : defaultTextureQualitySetting;


        if (!int.TryParse(settings.stringSettings[SettingsOptions.FramerateLimiter].value, out var value)) {
            value = -1;
        }
        Application.targetFrameRate = value;
        instance.OnFramerateLimiterSettingChanged();


        SettingsMenu.Instance().settingsLookup =
            SettingsMenu.Instance().settingCategories
                .SelectMany(gsc => gsc.settings)
                .Select(gs => new KeyValuePair<SettingsOptions, GameSetting>(gs.setting, gs))
                .ToDictionary(p => p.Key, p => p.Value);

        QualitySettings.vSyncCount = GetIntSettingValue(SettingsOptions.VSync);
        instance.StartCoroutine(instance.SetTextureQualitySetting(textureQualityOptionToValueMapping[GetStringSettingValue(SettingsOptions.TextureQuality)]));

        MonoBehaviour instance2 = instance;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ApplyPlatformOverrides() {

        if (PlatformMain.platform.ID == Platform.PlatformEnum.NintendoSwitch) {
            ResetAllSettings();
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ResetAllSettings() {

        foreach (var setting in instance.settingCategories.SelectMany(gsc => gsc.settings)) {
            setting.UI.ResetSetting();
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ApplyDefaultSettings() {

        Debug.Log($"Applying defaults, PlatformMain.platform.ID is {PlatformMain.platform.ID}");
        
        Settings.ResetDefaults();

        Settings.instance.floatSettings[Volume_Master].value = 70;
        Settings.instance.floatSettings[Volume_Ambience].value = 50;
        Settings.instance.floatSettings[Volume_Music].value = 65;
        Settings.instance.floatSettings[Volume_Sfx].value = 80;
        Settings.instance.floatSettings[Volume_VO].value = 100;


        LoadAndInitSettings();

        var instance = Instance();

        instance.OnMasterVolumeSettingChanged();
        instance.OnAmbienceVolumeSettingChanged();
        instance.OnMusicVolumeSettingChanged();
        instance.OnSfxVolumeSettingChanged();
        instance.OnVOVolumeChanged();

#if !UNITY_PS4 && !UNITY_EDITOR
        RumbleChecker.setVibration(GetBoolSettingValue(CoreMotion));
#endif
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FullScreenMode GetCurrentFullScreenSetting() {

        var val = GetStringSettingValue(SettingsOptions.Fullscreen);
        return val switch {
            "Exclusive" => FullScreenMode.ExclusiveFullScreen,
            _ => FullScreenMode.FullScreenWindow
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitSettingsUI() {
        foreach (var tab in tabs) {
            tab.Init(() => SetTabIndex(tabs.IndexOf(tab)));
        }

        foreach (var gameSettingCategory in settingCategories) {
            foreach (var gs in gameSettingCategory.settings) {
                gs.UI.dirtyable = gs.category == SettingsCategory.Video;
            }
        }

        InitFrameRateOptions();
        SetDropdownOptions(SettingsOptions.FramerateLimiter, frameRateLimiterOptions, "SettingsMenu/ControllerContentCG (3)/Content (2)/Dropdown_Frame_Rate (TMP)/");
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshLocsText() {

        foreach (var fTab in tabs) {

            foreach (SettingsOptions fSettingOption in fTab.options.Select(o => o.setting)) {
                if (fSettingOption == SettingsOptions.Exit) {
                    var component =
                        controllerCGs.GetComponentFromElement(fSettingOption, new EnumComparerSettingsOption());

                    if (FlowManager.instance.currentScreen == FlowManager.ScreenType.Game) {
                        component.label.text = GetStringFromDataOrDefault("SettingsMenu_Exit_To_Menu", "Exit to Menu", null,
                            setNotFoundText: false);
                    } else {
                        component.label.text = GetStringFromDataOrDefault("SettingsMenu_Exit_To_Desktop", "Exit to Desktop", null,
                            setNotFoundText: false);
                    }

                } else {
                    var component =
                        controllerCGs.GetComponentFromElement(fSettingOption, new EnumComparerSettingsOption());
                    if (component != null) {
                        component.label.text = SettingsLocalizations.LocKeys[(int) fSettingOption];
                    }
                }
            }
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetTabIndex(int index) {

        curTab.Set(false); // Safety

        selectedTabIndex = index;

        curTab.Set(true);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void HideAllDropdownLists() {
        
        var allDropdowns = GameObject.FindObjectsOfType<DropdownUI>(true);

        for (var i = 0; i < allDropdowns.Length; i++) {
            allDropdowns[i].Hide();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OpenControlRemapping() {
        ((IMappableTab) tabs[(int) SettingsCategory.Input]).OpenITab();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetSettingsButtonPressed() {

        for (var i = 0; i < settingCategories.Length; i++) {
            GameSettingCategory gameSettingCategory = settingCategories[i];
            for (var j = 0; j < gameSettingCategory.settings.Length; j++) {
                gameSettingCategory.settings[j].UI.ResetSetting();
            }
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsDropdownOpen() {

        var dropdowns = GetComponentsInChildren<DropdownUI>(true);
        var count = dropdowns.Length;
        for (var i = 0; i < count; i++) {
            var val = dropdowns[i];

            if (val.ShowingOptions) {
                return true;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetResolution(int w, int h, FullScreenMode fullScreen) {
        var p = Screen.mainWindowPosition;
        Screen.SetResolution(w, h, fullScreen);
        // Makes it so an already resized window stays in place if one switches between resolutions

        if ((fullScreen == FullScreenMode.FullScreenWindow || fullScreen == FullScreenMode.MaximizedWindow)
            && Screen.mainWindowPosition != p) {
            Screen.MoveMainWindowTo(Screen.mainWindowDisplayInfo, p);

        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetResolution(int w, int h) {
        SetResolution(w, h, Screen.fullScreenMode);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetLanguage(string language) {

        FMODUnity.RuntimeManager.StudioSystem.setParameterByName("CrashInst", 0);

#if UNITY_PS5

        UnityClosedCaptions.language =
                Languages.GetFromName(language) == null ? Languages.defaultSym :
                Languages.GetFromName(language) == Languages.en_US ? Languages.en_US :
                Languages.GetFromName(language) == Languages.en_CA ? Languages.en_US : Languages.GetFromName(language);

        Debug.Log($"Language {language} is set to {UnityClosedCaptions.language}");
#endif

        var matchedSLang = Languages.GetFromName(language);

        if (matchedSLang == null) {

            language = Languages.defaultName;

        } else if (matchedSLang != Languages.en_US && SettingsLocalizations.Keys.ContainsKey(matchedSLang) == false) {

            language = Languages.defaultName;
        }


        var index = Languages.GetIndexFromSelectedLanguage(language);

        Settings.instance.language = index;

        Settings.instance.stringSettings[SettingsOptions.Language].value = language;

        instance.RefreshLocsText();

        instance.onlyUpdateLocalization = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void RecenterScrollView(RectTransform xfm, RectTransform viewport, RectTransform content, Scrollbar bar, float entrySize = 30, float scrollSpeed = 5) {

        float num = bar.value * (float) (Screen.height * 3);
        float entryIndex = num / entrySize;

        float result = (content.rect.height - viewport.rect.height) / entrySize;
        result = Mathf.Clamp(result, 0, content.rect.height);

        float val = Mathf.SmoothStep(content.anchoredPosition.y, entryIndex, Time.unscaledDeltaTime * scrollSpeed);

        val = Mathf.Clamp(val, 0, result);

        content.anchoredPosition = new Vector3(0, val, -1);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void GetUpdatedCurrentResolution(out int curWidth, out int curHeight) {
        curWidth = Screen.width;

        const float heightErrorCorrection = 1.0275f;
        curHeight = Mathf.CeilToInt((float) Screen.height * heightErrorCorrection);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetResolutionString(int width, int height) {
        return resolutionFormatString.Replace("{0}", width.ToString()).Replace("{1}", height.ToString());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetResolutionFromString(string resolutionString, out int width, out int height) {
        if (resolutionString == null) {
            width = -1;
            height = -1;
            return false;
        }

        var prefix = resolutionFormatString.Substring(0, resolutionFormatString.IndexOf("{0}"));
        if (resolutionString.StartsWith(prefix)) {
            resolutionString = resolutionString.Substring(prefix.Length);
        }

        var x = resolutionString.IndexOf("x");
        if (x == -1) {
            width = -1;
            height = -1;
            return false;
        }

        if (int.TryParse(resolutionString.Substring(0, x), out width) == false) {
            width = -1;
        }

        if (int.TryParse(resolutionString.Substring(x + 1, resolutionString.Length - (x + 1)), out height) == false) {
            height = -1;
        }

        return width != -1 && height != -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<string> GetResolutionsList() {
        var allResolutions = Screen.resolutions.ToList();

        allResolutions.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));

        var allResCount = allResolutions.Count;
        resList = new List<Resolution>();
        var currentAspectRatio = 0f;
        for (var i = 0; i < allResCount; i++) {

            var refres = allResolutions[i];

#if !UNITY_EDITOR

            var thisAspect = refres.width / (float) refres.height;
            if (Math.Abs(16f / 9f - thisAspect) > 0.05) {
                continue;
            }
#endif
            // If this is the first resolution, or a repeat in dimensions (different refresh rate, for instance), replace the last in the list with this one...
            if (resList.Count == 0 ||
                refres.width != resList[resList.Count - 1].width ||
                refres.height != resList[resList.Count - 1].height) {
                resList.Add(refres);
            } else if (refres.width == resList[resList.Count - 1].width &&
                refres.height == resList[resList.Count - 1].height) {
                resList[resList.Count - 1] = refres;
            }
        }

        GetUpdatedCurrentResolution(out var currentWidth, out var currentHeight);

        var resolutionOptions = new List<string>();
        var refResList = resList;
        for (var j = 0; j < refResList.Count; j++) {
            var resol = refResList[j];


            resolutionOptions.Add(resol.width + "x" + resol.height);

        }

        var validRes = ValidateResolution(ref currentWidth, ref currentHeight);
        Debug.Log("Is there a valid resolution? " + validRes);
        var resString = currentWidth + "x" + currentHeight;
        if (!resolutionOptions.Contains(resString)) {

            Debug.LogError(
                $" String: {resString} Current wdith: {currentWidth}, and with {currentHeight} not contained in {String.Join(",", resList)}");
        }
        return resolutionOptions;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnYInversionSettingChanged() {
        OnToggleChange(YInversion, Settings.instance.boolSettings[YInversion].value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSprintSettingChanged() {
        OnToggleChange(Sprint, Settings.instance.boolSettings[Sprint].value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMultiPlaceSettingChanged() {
        OnToggleChange(MultiPlaceEnabled, Settings.instance.boolSettings[MultiPlaceEnabled].value);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLookinputSettingChanged() {
        OnToggleChange(LookinputSmoothing, Settings.instance.boolSettings[LookinputSmoothing].value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAutosaveSettingChanged() {
        OnToggleChange(Autosave, Settings.instance.boolSettings[Autosave].value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMPModeChanged() {
        OnDropdownChanged(
            MPMode,
            mpModeOptions[Settings.instance.intSettings[MPMode].value]
        );
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMasterVolumeSettingChanged() {
        var masterVolume = Settings.instance.floatSettings[Volume_Master].value;
        masterVca.setVolume(masterVolume / 100);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMusicVolumeSettingChanged() {

        var musicVolume = Settings.instance.floatSettings[Volume_Music].value;
        musicVca.setVolume(musicVolume / 100);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSfxVolumeSettingChanged() {

        var sfxVolume = Settings.instance.floatSettings[Volume_Sfx].value;
        allSfxVca.setVolume(sfxVolume / 100f);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnVOVolumeChanged() {

        var value = Settings.instance.floatSettings[Volume_VO].value;
        voMasterVca.setVolume(value / 100f);

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMachineSfxVolumeSettingChanged() {
        var machineSfxVolume = Settings.instance.floatSettings[Volume_MachineSfx].value;
        machineSfxVca.setVolume(machineSfxVolume / 100f * 1.75f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnUISfxVolumeSettingChanged() {
        var uiSfxVolume = Settings.instance.floatSettings[Volume_UISfx].value;
        uiSfxVca.setVolume((uiSfxVolume / 100f));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPlayerSfxVolumeSettingChanged() {
        var playerSfxVolume = Settings.instance.floatSettings[Volume_PlayerSfx].value;
        playerSfxVca.setVolume(playerSfxVolume / 100f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnToolSfxVolumeSettingChanged() {
        var toolSfxVolume = Settings.instance.floatSettings[Volume_ToolSfx].value;
        toolSfxVca.setVolume(toolSfxVolume / 100f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAmbienceVolumeSettingChanged() {

        var ambienceVolume = Settings.instance.floatSettings[Volume_Ambience].value;
        ambienceVca.setVolume(ambienceVolume / 100);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMusicBreakDurationChanged() {
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnMouseSensitivityChanged() {
        //no op
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnControllerSensitivityChanged() {
        //no op
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnScreenShakeChanged() {

        screenShakeIntensity = Settings.instance.floatSettings[Screen_Shake].value;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFOVChanged() {

        fov = (int) Settings.instance.floatSettings[Fov].value;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFirstPersonFOVChanged() {

        firstPersonFov = (int) Settings.instance.floatSettings[FirstPersonFov].value;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnHudOptionChanged() {

        hudEnabled = Settings.instance.boolSettings[SettingsOptions.HUD].value;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnShadowSettingChanged() {
        QualitySettings.shadows = (ShadowQuality) Settings.instance.intSettings[Shadows].value + 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTerrainDetilingSettingChanged() {
        QualitySettings.terrainDetailDensityScale = Settings.instance.floatSettings[TerrainDetiling].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnCoreMotionSettingsChanged() {

        var selection = Settings.instance.boolSettings[CoreMotion].value;

        #if !UNITY_PS4 && !UNITY_EDITOR
        RumbleChecker.setVibration(selection);
        #endif
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAnisotropicTextureSettingChanged() {
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering) Settings.instance.intSettings[AnisotropicTextures].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnVsyncSettingChanged() {

        var vSyncValue = vsyncOptionToValueMapping[Settings.instance.stringSettings[VSync].value];

        try {
            QualitySettings.vSyncCount = vSyncValue;
            Settings.instance.intSettings[VSync].value = vSyncValue;
        } catch {

            Debug.Log("Error when setting property Vsync");
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnImageEnhancementSettingChanged() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFullscreenSettingChanged() {
        RefreshFullscreenOptions();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnFramerateLimiterSettingChanged() {

        var selection = frameRateLimiterOptions?.IndexOf(Settings.instance.stringSettings[FramerateLimiter].value) ?? -1;

        if (frameRateLimiterOptions == null || selection < 0 || selection >= frameRateLimiterOptions.Count) {
            return;
        }

        if (frameRateLimiterOptions[selection] == UNUSED) {
            return;
        }

        var digits = new string(frameRateLimiterOptions[selection].Where(char.IsDigit).ToArray());
        if (!int.TryParse(digits, out var selectedFps)) {
            selectedFps = -1;
        }
        Application.targetFrameRate = selectedFps;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTextureQualitySettingChanged() {
        
        StartCoroutine(SetTextureQualitySetting(textureQualityOptionToValueMapping[(string) Settings.instance.stringSettings[TextureQuality].value]));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator SetTextureQualitySetting(int setting) {
        yield return null;

        Settings.instance.textureQuality = setting;

        QualitySettings.globalTextureMipmapLimit = setting;

        Debug.Log($"Setting global texture mipmap limit to {setting}");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTerrainTextureQualitySettingChanged() {

        QualitySettings.terrainBasemapDistance = SettingsMenu.GetIntSettingValue(TerrainTextureQuality) switch {
            0 => 16f,
            1 => 24f,
            _ => 50f,
        };

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLightQualitySettingsChanged() {
        var selection = SettingsMenu.GetIntSettingValue(SettingsOptions.LightQuality);
        QualitySettings.pixelLightCount = selection switch {
            0 => lightOptionToValueMapping[lightQualityOptions[0]],
            1 => lightOptionToValueMapping[lightQualityOptions[1]],
            _ => lightOptionToValueMapping[lightQualityOptions[2]],
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnVoxelMeshQualitySettingsChanged() {

        Voxeland5.Voxeland.meshLOD = (int) Settings.instance.floatSettings[VoxelMeshQuality].value;
        var regions = FindObjectsOfType<Voxeland5.Voxeland>(includeInactive: true);
        var count = regions.Length;
        for (var i = 0; i < count; i++) {

            var voxeland = regions[i];

            voxeland.ClearAllChunkSectors();
            voxeland.material.SetInt(VoxelandAccess.ID_LOD, Voxeland5.Voxeland.meshLOD);

            voxeland.R_MarkDirtyForRebuild(new BoundsInt(position: new Vector3Int(int.MinValue, int.MinValue, int.MinValue), size: new Vector3Int(int.MaxValue, int.MaxValue, int.MaxValue)), VoxelandComponentTypes.Mesh);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnAntialiasingSettingsChanged() {


    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnResolutionChanged() {

        FullScreenMode fullScreenMode = GetStringSettingValue(SettingsOptions.Fullscreen) == "Exclusive" ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.FullScreenWindow;

        var screenResolutionEntry = GetStringSettingValue(SettingsOptions.Resolutions);

        if (!Instance().GetResolutionFromString(screenResolutionEntry, out var width, out var height)) {
            Debug.Log("Failing to use Width and Height parsed in the settings menu!");
            return;
        }
        
        var arearRelation = width / (double) height;
        
        Debug.Log($"The relation is: {arearRelation}");
        
        #if UNITY_GAMECORE || UNITY_WEBGL
        SetResolution(width, height, FullScreenMode.FullScreenWindow);
        #elif UNITY_PS4 || UNITY_PS5 || UNITY_SWITCH

        #else
        SetResolution(width, height, fullScreenMode);
        #endif
        
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnLanguageChanged() {
        SetLanguage(Settings.instance.stringSettings[Language].value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnGraphicsPresetChanged() {
        if (changingHighResTextureSettings) {
            return;
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnScreenSizeXChanged() {
        screenSizeX = Settings.instance.floatSettings[SettingsOptions.ScreenSizeX].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnScreenSizeYChanged() {
        screenSizeY = Settings.instance.floatSettings[SettingsOptions.ScreenSizeY].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AdjustRectForScreenSize(RectTransform rectXfm, bool isHudElement = false) {
        var num4 = rectXfm.sizeDelta.x * screenSizeX;
        var num5 = rectXfm.sizeDelta.y * screenSizeY;

        if (isHudElement) {
            var screenPixelRatioOffset =
                new Vector2(screenSizeX * Screen.width, screenSizeY * Screen.height);
            rectXfm.sizeDelta = screenPixelRatioOffset - rectXfm.offsetMin;
        } else {
            rectXfm.sizeDelta = new Vector2(num4, num5);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnInputModeChanged() {
        var value = Settings.instance.intSettings[InputMode].value;
        OnDropdownChanged(InputMode, inputModeOptions[value]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnSmartSnapOptionChanged() {
        smartSnapEnabled = Settings.instance.boolSettings[SmartSnapEnabled].value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBeltRideOptionChanged() {
        beltRidingEnabled = Settings.instance.boolSettings[BeltRidingEnabled].value;
    }
}
