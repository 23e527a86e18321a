/*
 * The HUD component holds references to the in-game overlay: button-prompt canvas groups, resource
 * icons, the encumbrance warning, cursor widgets, tick and coordinate readouts and the power
 * meter. It also holds string tokens that name button-mapping sets. Awake stores the component in
 * the static instance, and other code reaches the HUD through HUD.instance. CreateView builds a
 * HUD with a hidden PowerMeter child. The prompt-text methods write into promptTexts by token, and
 * UpdateInventoryBar turns the player's encumbered-slot count into the warning state.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Serializable, so Unity can save and edit these sets as entries of the HUD's buttonMappingSets
/// list; name exposes _name without a setter.
/// </summary>
[System.Serializable]
public class ButtonMappingSet
{
    [SerializeField] public string _name;

    [SerializeField] public List<GameObject> buttonMappings;
    [SerializeField] public List<ButtonPromptUI> buttonPrompts;

    public string name { get { return _name; } }

    public void SetVisible(bool visible)
    {
       
    }

    public void SetPromptsVisible(bool visible)
    {
       
    }
}

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Each constant is a plain string key that callers pass, for example as the buttonMappingName
    /// of SetButtonSetVisible, so changing a value changes the key that every use of the constant
    /// looks up with.
    /// </summary>
    public const string x_Craft = "X Button_Craft";
    public const string x_Sleep = "X Button_Sleep";
    public const string x_Take = "X Button_Take";
    public const string x_Open = "X Button_Open";
    public const string x_Inspect = "X Button_Inspect";

    public const string rightStickDown_SetHotkey = "RS_Press_Set Hotkey";
    public const string rt_Use = "Right Trigger_Use";
    public const string rt_TurnOn = "Right Trigger_Turn On";
    public const string rt_TurnOff = "Right Trigger_Turn Off";
    public const string constructionMode = "Construction Mode";

    public const string constructionModeErase = "Construction Mode_Erase";
    public const string constructionModeMassErase = "Construction Mode_MassErase";
    public const string moleMode = "Switch MOLE Modes";
    public const string pickaxe = "Pickaxe";
    public const string pickaxeResource = "Pickaxe_Resource";

    public const string omniseeker = "Omniseeker";
    public const string omniseeker_freqSelect = "Omniseeker_FreqSelect";
    public const string omniseeker_step = "Omniseeker_Step";

    public const string viewEraseable = "View Eraseable";
    public const string viewResourceTakeable = "View Resource Takeable";
    public const string viewGridObject = "View Grid Object";
    public const string resourceTakeMode = "Resource Take Mode";

    public const string rotate = "Rotate";
    public const string variations = "Variations";
    public const string unhide = "Unhide";
    public const string hide = "Hide";

    [Header("Button Mappings")]
    [SerializeField] public CanvasGroup _buttonMappingCanvasGroup;
    [SerializeField] public CanvasGroup _underCursorButtonMappingCanvasGroup;
    [SerializeField] public List<ButtonMappingSet> buttonMappingSets;
    /// <summary>
    /// A HashSet keeps each mapping name at most once, so adding a name that is already active has
    /// no effect.
    /// </summary>
    public HashSet<string> activeButtonMappings = new HashSet<string>();

    [SerializeField] public Image takeResourceIcon;
    [SerializeField] public Image mineResourceIcon;

    [Tooltip("Overrides the Inspect button prompt with custome text")]
    [SerializeField] public ButtonPromptUI overrideButtonPrompt;
    [Header("Misc")]
    [SerializeField] public CanvasGroup encumberenceWarning;
    [Space(10)]
    [SerializeField] public AcquiredResourceNotifications acquiredResourceNotifications;
    [Space(10)]
    [SerializeField] public ConstructableCursorUI _constructableCursor;
    [SerializeField] public CursorDotUI _cursorDotUI;
    public CraftMenuReminder craftingReminder;



    [Space(10)]
    [SerializeField] public Canvas personalVehicleCanvas;

    [Space(10)]
    [SerializeField] public CanvasGroup tickCounterCG;
    [SerializeField] public TextMeshProUGUI curtickCounter;
    [SerializeField] public TextMeshProUGUI syncTickCounter;

    [Space(10)]
    [SerializeField] public CanvasGroup debugCoordsCG;
    [SerializeField] public TextMeshProUGUI coordsText;

    /// <summary>
    /// NonSerialized, so Unity does not save this reference with the scene, and it starts null on
    /// each load until code assigns it.
    /// </summary>
    [NonSerialized] public NotificationUI notificationBar;

    [SerializeField] public PowerMeter powerMeter;

    public float avgFrameTime;

    public CanvasGroup buttonMappingCanvasGroup { get { return _buttonMappingCanvasGroup; } }
    public CanvasGroup underCursorButtonMappingCanvasGroup { get { return _underCursorButtonMappingCanvasGroup; } }
    public ConstructableCursorUI constructableCursor { get { return _constructableCursor; } }
    public CursorDotUI cursorDotUI { get { return _cursorDotUI; } }


    public bool isVisible { get; }

    public void Start()
    {
        
    }

    public void Init()
    {
       
    }

    public void RefreshButtonMappingVisibility()
    {
        
    }

    public void ToggleHUD(bool isEnabled)
    {
        
    }

    public void LateUpdate()
    {
        
    }

    #region Button Mappings
    public void SetButtonSetVisible(string buttonMappingName, bool visible)
    {
       
    }

    public void SetOverrideButtonSetVisible(bool visible, string overrideText = "")
    {
       
    }
    #endregion

    #region Resource Acquisition Icons
    public void SetTakeResourceIcon(Sprite newIcon)
    {
        
    }

    public void SetMineResourceIcon(Sprite newIcon)
    {
        
    }
    #endregion

    #region Flash Put Downs
    public void FlashInventoryFull ()
    {
        
    }

    public void FlashNeedStrongerTool()
    {
       
    }

    public void FlashProtectedArea()
    {
        
    }

    public void FlashNeedScanner()
    {
        
    }

    public void SetEncumberedWarning(bool isEncumbered)
    {

    }
    #endregion



    #region Collect Resources
    public void OnCollectResources(ResourceInfo info, int count = 1)
    {
       
    }
    #endregion 

    #region Cool Anim
    public IEnumerator ResetTrigger(Animator anim, string triggerName)
    {
        // Yields once, so a coroutine started on this resumes on the next frame and then ends.
        yield return 0;
    }

    #endregion

    #region Vehicles
    public void OnEnterVehicle()
    {
        
    }

    public void OnExitVehicle()
    {
        
    }
    #endregion

    /// <summary>
    /// Holds whichever HUD ran Awake last; each new HUD overwrites it, and it is null before any
    /// HUD has awakened.
    /// </summary>
    public static HUD instance;

    /// <summary>The HUD's view as the game scene held it: its power meter, hidden until a power menu shows it.</summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static HUD CreateView(Transform parent)
    {
        // The PowerMeter is created under the HUD's own transform, so it moves and is destroyed
        // together with the HUD.
        var hud = UIMenu.CreatePart<HUD>("HUD", parent);
        hud.powerMeter = UIMenu.CreatePart<PowerMeter>("PowerMeter", hud.transform);
        // The meter starts inactive, so it stays hidden until something activates it.
        hud.powerMeter.gameObject.SetActive(false);
        return hud;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // Because this runs in Awake, code that reads HUD.instance before this HUD wakes sees null
        // or an older HUD.
        instance = this;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateInventoryBar()
    {
        // The warning is on when at least one slot is encumbered: a count of 0 gives false and a
        // count of 2 gives true. Player.instance and its inventory must already exist.
        SetEncumberedWarning(Player.instance.inventory.GetNumEncumberedSlots() > 0);
    }

    /// <summary>
    /// Holds the latest text for each token. The action and interaction prompt methods both write
    /// to this same dictionary, so the two kinds of prompt overwrite each other when they share a
    /// token.
    /// </summary>
    public Dictionary<string, string> promptTexts = new Dictionary<string, string>();
    public PlayerInteraction.TakeResourceMode takeResourceMode;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateActionPromptText(string token, string text)
    {
        // Indexer assignment adds a new key or replaces an existing one, so repeated updates for
        // the same token never throw, as Add would.
        promptTexts[token] = text;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateInteractionPromptText(string token, string text)
    {
        promptTexts[token] = text;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateTakeResourceModeText(PlayerInteraction.TakeResourceMode mode)
    {
        takeResourceMode = mode;
    }
}
