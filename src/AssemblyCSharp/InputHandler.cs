/*
 * Wraps one Rewired player so gameplay and UI code can ask named questions about input: whether an
 * action was pressed, held past a threshold or released after a short press. It also tracks which
 * device is in use and keeps Rewired's sensitivity options in step with saved settings. Update
 * runs each frame and picks or enforces the active controller according to inputDetectMode and
 * wasMKB. It raises ActiveControllerChanged when it switches, then rewrites mouse and controller
 * sensitivity from PlayerPrefs. Menu-opening queries share the hotbarClosedThisPress gate, and
 * controller map rule sets are switched as groups through ApplyFilter, SetBuildMode and
 * SetMapRuleSet, with interaction overrides remembered so ApplyFilter can restore them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using Rewired.UI.ControlMapper;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;

public class InputHandler : MonoBehaviour
{
    /// <summary>
    /// Looks the handler up with FindObjectOfType on every read, which searches the loaded objects
    /// each time, so code that reads it several times per call repeats that search.
    /// </summary>
    public static InputHandler instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            InputHandler handler = UnityEngine.Object.FindObjectOfType(typeof(InputHandler)) as InputHandler;
            // When none exists, a new GameObject is built and given player 0 and a ControlMapper.
            // A handler found in the scene keeps whatever input and controlMapper it already has,
            // since neither is assigned on that path.
            if (handler == null)
            {
                handler = new GameObject("InputHandler").AddComponent<InputHandler>();
                handler.input = ReInput.players.GetPlayer(0);
                // The sensitivity setters write into this ControlMapper's options, so it has to
                // exist before they run.
                handler.controlMapper = handler.gameObject.AddComponent<Rewired.UI.ControlMapper.ControlMapper>();
            }
            return handler;
        }
    }

    public bool blockCameraMovement { get; }

    public bool hotbarClosedThisPress { get; set; }

    public bool clearedRowThisPress { get; set; }

    /// <summary>
    /// The getter reads the saved 0..1 slider (default 0.5), maps it through GetSensitivity and
    /// scales by 0.75. The setter scales its argument by 0.75 and stores it in Rewired's mouse XY
    /// sensitivity. Example: Update passes GetSensitivity(0.5) = 1, so mouseXYSensitivity becomes
    /// 0.75, the same number the getter reports for a 0.5 slider.
    /// </summary>
    public float rewiredMouseSensitivity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            float num = PlayerPrefs.GetFloat("SettingsMouseSensitivity", 0.5f);
            return 0.75f * this.GetSensitivity(num) * 1f;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.controlMapper.options.mouseXYSensitivity = value * 0.75f * 1f;
        }
    }

    /// <summary>
    /// The getter reports the curve value times 45 and the setter divides by 45, so passing a value
    /// on the getter's scale through the setter stores the raw curve value in xySensitivity.
    /// Example: a slider of 1.0 gives GetSensitivity 2.5, Update passes 112.5, and xySensitivity
    /// ends up 2.5.
    /// </summary>
    public float rewiredControllerSensitivity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            float num = PlayerPrefs.GetFloat("SettingsControllerSensitivity", 0.5f);
            return this.GetSensitivity(num) * 45f;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            this.controlMapper.options.xySensitivity = value / 45f;
        }
    }

    /// <summary>
    /// Maps a 0..1 slider to a multiplier with 0.5 giving 1. Above the midpoint it grows linearly
    /// by 3 per unit; below it, it is the reciprocal of the mirrored value, so both halves meet at
    /// 1. Examples: 1.0 gives 1 + 0.5*3 = 2.5, 0.0 gives 1/(1 + 0.5*3) = 0.4, and 0.25 gives 1/1.75
    /// ≈ 0.571. Input is not clamped, so values past 1 keep rising and values below 0 keep
    /// shrinking toward zero without reaching it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSensitivity(float value01)
    {
        float num = value01;
        float result;
        if (num < 0.5f)
        {
            result = 1f / (1f + (0.5f - num) * 3f);
        }
        else
        {
            result = 1f + (num - 0.5f) * 3f;
        }
        return result;
    }

    /// <summary>
    /// Raw slider value as saved, without the curve; Update feeds it to GetSensitivity each frame.
    /// </summary>
    public float mouseSensitivity01
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return PlayerPrefs.GetFloat("SettingsMouseSensitivity", 0.5f);
        }
    }

    /// <summary>
    /// Same as mouseSensitivity01 but read from the controller key. Both default to 0.5, the
    /// curve's neutral point.
    /// </summary>
    public float controllerSensitivity01
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return PlayerPrefs.GetFloat("SettingsControllerSensitivity", 0.5f);
        }
    }

    /// <summary>
    /// Mouse movement wins: any nonzero ForceMouseMovement axis makes this false even while the
    /// stick is deflected. So forceController and forceMKB are never both true in the same frame.
    /// </summary>
    public bool forceController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            bool result;
            if (input.GetAxis("ForceMouseMovementHorizontal") != 0f || input.GetAxis("ForceMouseMovementVertical") != 0f)
            {
                result = false;
            }
            else
            {
                result = Mathf.Abs(input.GetAxis("ForceControllerMovementHorizontal")) > 0f || Mathf.Abs(input.GetAxis("ForceControllerMovementVertical")) > 0f;
            }
            return result;
        }
    }

    /// <summary>
    /// True exactly when either ForceMouseMovement axis is nonzero. With no mouse motion and no
    /// stick motion, both this and forceController are false at once.
    /// </summary>
    public bool forceMKB
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            bool result;
            if (input.GetAxis("ForceMouseMovementHorizontal") != 0f || input.GetAxis("ForceMouseMovementVertical") != 0f)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
    }

    /// <summary>
    /// Only stores the mode; Update reads it on the next frame to choose its branch.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetInputDetectMode(InputDetectMode newMode)
    {
        this.inputDetectMode = newMode;
    }

    /// <summary>
    /// Saves first, so the value persists even when it is not pushed to Rewired. The push is
    /// skipped when no controllers are listed or the selected one is a keyboard. Update rewrites
    /// xySensitivity from the saved value every frame anyway, so a skipped push still takes effect
    /// at the next Update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetControllerSensitivity(float value01)
    {
        PlayerPrefs.SetFloat("SettingsControllerSensitivity", value01);
        if (this.input.controllers.Controllers.Count > 0 && this.input.controllers.Controllers[this.ReadControllerConfig()].type != ControllerType.Keyboard)
        {
            // Multiplied by 45 because the setter divides by 45 before storing.
            this.rewiredControllerSensitivity = this.GetSensitivity(value01) * 45f;
        }
    }

    /// <summary>
    /// Only persists the value; Update reads it back and applies it to Rewired on the next frame.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMouseSensitivity(float value01)
    {
        PlayerPrefs.SetFloat("SettingsMouseSensitivity", value01);
    }

    /// <summary>
    /// The loop test reads activeController rather than element i. When it matches, it returns on
    /// the first pass with i = 0; when it never matches, it falls through to 0. The result is 0 in
    /// every case, so callers such as SetControllerSensitivity inspect the first listed controller.
    /// With an empty controller list the loop body never runs and activeController is not read.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ReadControllerConfig()
    {
        int result;
        for (int i = 0; i < ReInput.controllers.Controllers.Count; i++)
        {
            if (this.activeController.type == ControllerType.Mouse)
            {
                result = i;
                return result;
            }
        }
        result = 0;
        return result;
    }

    /// <summary>
    /// True on every frame Interact stays down past interactHoldDuration, unless
    /// interactionLongBlocked is set.
    /// </summary>
    public bool InteractLongHeld
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("Interact") && input.GetButtonTimePressed("Interact") > this.interactHoldDuration && !interactionLongBlocked;
        }
    }

    /// <summary>
    /// Fires around the frame the hold time crosses interactHoldDuration: true while the pressed
    /// time lies in (hold - deltaTime, hold + deltaTime]. Example: a hold of 0.5 with deltaTime
    /// 0.016 accepts pressed times from just over 0.484 to 0.516. That window is two frame-lengths
    /// wide, so it can be true on two consecutive frames.
    /// </summary>
    public bool InteractLongDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonTimePressed("Interact") + Time.deltaTime > this.interactHoldDuration && input.GetButtonTimePressed("Interact") - Time.deltaTime <= this.interactHoldDuration && !interactionLongBlocked;
        }
    }

    /// <summary>
    /// Same crossing window as InteractLongDown, applied to Cancel. It honours
    /// interactionLongBlocked and uses interactHoldDuration rather than a Cancel-specific
    /// threshold.
    /// </summary>
    public bool CancelLongDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonTimePressed("Cancel") + Time.deltaTime > this.interactHoldDuration && input.GetButtonTimePressed("Cancel") - Time.deltaTime <= this.interactHoldDuration && !interactionLongBlocked;
        }
    }

    /// <summary>
    /// Adds a pressed-time test above interactHoldDuration to the release. InteractShortUp reads
    /// the same release without any time test, so it is true on both tap and long releases.
    /// </summary>
    public bool InteractLongUp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Interact") && input.GetButtonTimePressed("Interact") > this.interactHoldDuration && !interactionLongBlocked;
        }
    }

    public bool InteractShortUp
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Interact");
        }
    }

    /// <summary>
    /// True on the press frame of either Build or Cancel. The Cancel press also makes
    /// ExitSubMenuDown and ClearQueue true in the same frame.
    /// </summary>
    public bool CloseMachineMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Build") || input.GetButtonDown("Cancel");
        }
    }

    /// <summary>
    /// Release-based, unlike ExitSubMenuDown, which fires on the press of the same Cancel action.
    /// </summary>
    public bool ExitSubMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Cancel");
        }
    }

    public bool ExitSubMenuDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Cancel");
        }
    }

    /// <summary>
    /// Release of Use, suppressed while useBlocked is set; UsePressed, UseLongPressed and
    /// UseReleased ignore that flag.
    /// </summary>
    public bool Use
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Use") && !useBlocked;
        }
    }

    public bool UsePressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Use");
        }
    }

    /// <summary>
    /// Has no crossing window, so it stays true on every frame the button is held past
    /// interactHoldDuration.
    /// </summary>
    public bool UseLongPressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("Use") && input.GetButtonTimePressed("Use") > this.interactHoldDuration;
        }
    }

    public bool UseReleased
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("Use");
        }
    }

    public bool PutAwayPressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("PutAway");
        }
    }

    /// <summary>
    /// Held state, true every frame the button is down; the Pressed variants below are true only on
    /// the first frame.
    /// </summary>
    public bool RotateLeft
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("RotateLeft");
        }
    }

    public bool RotateLeftPressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("RotateLeft");
        }
    }

    public bool RotateRight
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("RotateRight");
        }
    }

    public bool RotateRightPressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("RotateRight");
        }
    }

    public bool SwapVariation
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SwapVariation");
        }
    }

    public bool SwapVariationHeld
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("SwapVariation");
        }
    }

    /// <summary>
    /// EraseToggle and EraseUp read the identical release test, so they always agree.
    /// </summary>
    public bool EraseToggle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Erase");
        }
    }

    public bool EraseDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Erase");
        }
    }

    public bool EraseUp
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Erase");
        }
    }

    public bool EraseHeld
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("Erase");
        }
    }

    /// <summary>
    /// Suppressed while hotbarClosedThisPress is set. Update clears that flag only when the
    /// hotbar-edit toggle is released, so until then every gated menu query stays false.
    /// </summary>
    public bool OpenInventoryCraftingMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenInventoryCraftingMenu") && !hotbarClosedThisPress;
        }
    }

    /// <summary>
    /// Returns the Rewired action name tied to the given carousel menu. It returns an empty string
    /// when hotbarClosedThisPress is set or the type has no case. The Map case returns the sensory
    /// crafting action name, not OpenMap.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetMenuInput(CarouselMenu.CarouselMenuType type)
    {
        string result;
        switch (type)
        {
            case CarouselMenu.CarouselMenuType.Inventory:
                {
                    result = "OpenInventoryCraftingMenu";
                    // Every case follows this shape: keep the name when the flag is clear,
                    // otherwise fall through to an empty string. Example: Hotbar with the flag set
                    // gives an empty string.
                    bool flag = !hotbarClosedThisPress;
                    if (flag)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Hotbar:
                {
                    result = "OpenHotbarCraftingMenu";
                    bool flag2 = !hotbarClosedThisPress;
                    if (flag2)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Map:
                {
                    result = "OpenSensoryCraftingMenu";
                    bool flag3 = !hotbarClosedThisPress;
                    if (flag3)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Power:
                {
                    result = "OpenPowerMenu";
                    bool flag4 = !hotbarClosedThisPress;
                    if (flag4)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.TechTree:
                {
                    result = "OpenTechTreeMenu";
                    bool flag5 = !hotbarClosedThisPress;
                    if (flag5)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Databank:
                {
                    result = "OpenDatabankMenu";
                    bool flag6 = !hotbarClosedThisPress;
                    if (flag6)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Log:
                {
                    result = "OpenLogMenu";
                    bool flag7 = !hotbarClosedThisPress;
                    if (flag7)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            case CarouselMenu.CarouselMenuType.Journal:
                {
                    result = "OpenJournalMenu";
                    bool flag8 = !hotbarClosedThisPress;
                    if (flag8)
                    {
                        break;
                    }
                    result = "";
                    break;
                }
            // Any other carousel type yields an empty string regardless of the flag.
            default:
                result = "";
                break;
        }
        return result;
    }

    /// <summary>
    /// The Open*Menu properties here and the matching Exit* ones further down read identical
    /// conditions, so opening and closing a menu share one release event per action.
    /// </summary>
    public bool OpenPowerMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenPowerMenu") && !hotbarClosedThisPress;
        }
    }

    public bool OpenTechTreeMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenTechTreeMenu") && !hotbarClosedThisPress;
        }
    }

    public bool OpenDatabankMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenDatabankMenu") && !hotbarClosedThisPress;
        }
    }

    public bool OpenLogMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenLogMenu") && !hotbarClosedThisPress;
        }
    }

    public bool OpenJournalMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenJournalMenu") && !hotbarClosedThisPress;
        }
    }

    public bool OpenMap
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenMap") && !hotbarClosedThisPress;
        }
    }

    public bool Pause
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("Pause");
        }
    }

    /// <summary>
    /// True on the press frame, then false until the hold passes interactHoldDuration, then true on
    /// every following frame while held. A caller sees one pulse followed by a continuous run.
    /// </summary>
    public bool PauseHeld
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Pause") || (input.GetButton("Pause") && input.GetButtonTimePressed("Pause") > this.interactHoldDuration);
        }
    }

    public bool OpenShortcutsMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenUIShortcutMenu");
        }
    }

    public bool CycleHotbarRightPressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("CycleHotbarRight");
        }
    }

    public bool CycleHotbarLeftPressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("CycleHotbarLeft");
        }
    }

    public bool CycleToolbarUpPressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("CycleToolbarUp");
        }
    }

    public bool CycleToolbarDownPressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("CycleToolbarDown");
        }
    }

    /// <summary>
    /// Builds the action name from the zero-based index: index 2 gives Toolbar3, and the secondary
    /// row appends .5 to give Toolbar3.5.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsHotbarPressed(int index, bool isPrimary = true)
    {
        string text = "Toolbar" + (index + 1);
        if (!isPrimary)
        {
            text += ".5";
        }
        return input.GetButtonDown(text);
    }

    /// <summary>
    /// Checks index 0 only on the primary row and indices 1 through 9 on both rows, nineteen
    /// queries in all; Toolbar1.5 is not among them.
    /// </summary>
    public bool AnyHotbarPressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.IsHotbarPressed(0, true) || this.IsHotbarPressed(1, false) || this.IsHotbarPressed(1, true) || this.IsHotbarPressed(2, false) || this.IsHotbarPressed(2, true) || this.IsHotbarPressed(3, false) || this.IsHotbarPressed(3, true) || this.IsHotbarPressed(4, false) || this.IsHotbarPressed(4, true) || this.IsHotbarPressed(5, false) || this.IsHotbarPressed(5, true) || this.IsHotbarPressed(6, false) || this.IsHotbarPressed(6, true) || this.IsHotbarPressed(7, false) || this.IsHotbarPressed(7, true) || this.IsHotbarPressed(8, false) || this.IsHotbarPressed(8, true) || this.IsHotbarPressed(9, false) || this.IsHotbarPressed(9, true);
        }
    }

    public bool ToggleOverlayMode
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenOverlayMenu");
        }
    }

    public bool TogglePerspective
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("TogglePerspective");
        }
    }

    /// <summary>
    /// Opening is gated by hotbarClosedThisPress, while ExitHotbarEdit reads the same release
    /// without the gate. Update uses the ungated one to clear the flag.
    /// </summary>
    public bool ToggleHotbarEdit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("ToggleHotbarEditMode") && !hotbarClosedThisPress;
        }
    }

    public bool ExitHotbarEdit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("ToggleHotbarEditMode");
        }
    }

    /// <summary>
    /// Suppressed while clearedRowThisPress is set. This class never resets that flag itself, so
    /// code that sets it must also clear it.
    /// </summary>
    public bool ClearHotbarUp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("ClearHotkey") && !clearedRowThisPress;
        }
    }

    public bool ClearHotbarLongDown
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("ClearHotkey");
        }
    }

    public bool SwapBuffer
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SwapToolbarBuffer");
        }
    }

    public bool ToggleHotbarLock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("ToggleToolbarLock") && !hotbarClosedThisPress;
        }
    }

    /// <summary>
    /// Reads Unity's legacy Input axis rather than the Rewired player. It depends on an axis named
    /// ToolbarMouseWheel in Unity's own input settings and ignores Rewired remapping.
    /// </summary>
    public bool MouseScrollForward
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return Input.GetAxis("ToolbarMouseWheel") > 0f;
        }
    }

    public bool MouseScrollBackwards
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return Input.GetAxis("ToolbarMouseWheel") < 0f;
        }
    }

    public bool ChangeTopToolbar
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("ToggleTopToolbar");
        }
    }

    public bool ChangeBottomToolbar
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("ToggleBottomToolbar");
        }
    }

    /// <summary>
    /// Uses the ForceControllerMovement axes, the same ones forceController watches to decide that
    /// the stick is in use.
    /// </summary>
    public Vector2 MoveAxes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new Vector2(input.GetAxis("ForceControllerMovementHorizontal"), input.GetAxis("ForceControllerMovementVertical"));
        }
    }

    public Vector2 LookAxes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new Vector2(input.GetAxis("CameraRotationHorizontal"), input.GetAxis("CameraRotationVertical"));
        }
    }

    public bool JumpDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Jump");
        }
    }

    public bool JumpHeld
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("Jump");
        }
    }

    /// <summary>
    /// Same crossing window as InteractLongDown, but measured against jumpLongHold and with no
    /// block flag.
    /// </summary>
    public bool JumpLongHold
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonTimePressed("Jump") + Time.deltaTime > this.jumpLongHold && input.GetButtonTimePressed("Jump") - Time.deltaTime <= this.jumpLongHold;
        }
    }

    public bool JumpUp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("Jump");
        }
    }

    public bool SprintDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Sprint");
        }
    }

    public bool SprintHeld
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("Sprint");
        }
    }

    /// <summary>
    /// StrafeUp reads the Sprint release, while StrafeDown reads SecondarySprint presses. UICancel
    /// and Overhead_ToggleVerticalMovement read that same Sprint release, so all three become true
    /// together.
    /// </summary>
    public bool StrafeUp
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("Sprint");
        }
    }

    public bool StrafeDown
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SecondarySprint");
        }
    }

    public Vector2 UIPrimaryAxes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new Vector2(input.GetAxis("UIPrimaryHorizontal"), input.GetAxis("UIPrimaryVertical"));
        }
    }

    public Vector2 UISecondaryAxes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new Vector2(input.GetAxis("UISecondaryHorizontal"), input.GetAxis("UISecondaryVertical"));
        }
    }

    /// <summary>
    /// Asks Rewired across all controllers, not only this handler's player.
    /// </summary>
    public bool AnyKeyPressed
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return ReInput.controllers.GetAnyButton(true);
        }
    }

    public bool UISubmit
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("UISubmit");
        }
    }

    public bool UISubmitLongPress
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("UISubmit");
        }
    }

    public bool UISubmitUp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("UISubmit");
        }
    }

    public bool UICancel
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("Sprint");
        }
    }

    public bool ExitPowerMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenPowerMenu") && !hotbarClosedThisPress;
        }
    }

    public bool ExitTechTree
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenTechTreeMenu") && !hotbarClosedThisPress;
        }
    }

    public bool ExitDatabank
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenDatabankMenu") && !hotbarClosedThisPress;
        }
    }

    public bool ExitLogMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenLogMenu") && !hotbarClosedThisPress;
        }
    }

    public bool ExitJournalMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenJournalMenu") && !hotbarClosedThisPress;
        }
    }

    /// <summary>
    /// True on either a QuickAccess short release that coincides with Unity's Q key going up, or a
    /// bare Left Arrow or A key release. The key checks go through Unity's legacy Input, ignoring
    /// Rewired remapping and the active device.
    /// </summary>
    public bool UIPageLeft
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (input.GetButtonShortTimeUp("QuickAccess") && Input.GetKeyUp(KeyCode.Q)) || Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A);
        }
    }

    /// <summary>
    /// Mirror of UIPageLeft using E, Right Arrow and D.
    /// </summary>
    public bool UIPageRight
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (input.GetButtonShortTimeUp("QuickAccess") && Input.GetKeyUp(KeyCode.E)) || Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D);
        }
    }

    public bool UIPageLeftSecondary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessLeft");
        }
    }

    public bool UIPageRightSecondary
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessRight");
        }
    }

    /// <summary>
    /// Counts as a tap only when the button was held for less than quickAccessHold. UIMenuToggle
    /// reads the same release without the time limit but with the hotbar gate.
    /// </summary>
    public bool UIQuickAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("QuickAccess") && input.GetButtonTimePressed("QuickAccess") < this.quickAccessHold;
        }
    }

    public bool QuickAccessHeld
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("QuickAccess");
        }
    }

    public bool UIMenuToggle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("QuickAccess") && !hotbarClosedThisPress;
        }
    }

    public bool UIShortcut1Held
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("QuickAccessShortcut1");
        }
    }

    public bool UIShortcut1Pressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut1");
        }
    }

    public bool UIShortcut2Held
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("QuickAccessShortcut2");
        }
    }

    public bool UIShortcut2Pressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut2");
        }
    }

    public bool UIShortcut3Held
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButton("QuickAccessShortcut3");
        }
    }

    public bool UIShortcut3Pressed
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut3");
        }
    }

    /// <summary>
    /// Screen position reported by this player's Rewired mouse controller.
    /// </summary>
    public Vector2 mousePosn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return this.input.controllers.Mouse.screenPosition;
        }
    }

    /// <summary>
    /// Craft, CraftFive and CraftAll fire on the same presses as UIShortcut1Pressed through
    /// UIShortcut3Pressed.
    /// </summary>
    public bool Craft
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut1");
        }
    }

    public bool CraftFive
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut2");
        }
    }

    public bool CraftAll
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("QuickAccessShortcut3");
        }
    }

    public bool ClearQueue
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("Cancel");
        }
    }

    /// <summary>
    /// OpenHotbarMenu, AddToolbarShortcut, TM_OpenMenu and PutAwayPressed all read the PutAway
    /// press, so they become true in the same frame.
    /// </summary>
    public bool OpenHotbarMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("PutAway");
        }
    }

    public bool AddToolbarShortcut
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("PutAway");
        }
    }

    public bool HotbarModeCraftingMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("OpenHotbarCraftingMenu") && !hotbarClosedThisPress;
        }
    }

    public bool InventoryTransfer
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("InventoryTransfer");
        }
    }

    public bool InventoryTransferSingle
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("InventoryTransferSingle");
        }
    }

    public bool InventoryTransferHalf
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("InventoryTransferHalf");
        }
    }

    /// <summary>
    /// Shares the InventoryTransferHalf release with the InventoryTransferHalf property itself.
    /// </summary>
    public bool MouseStackCancel
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonShortTimeUp("InventoryTransferHalf");
        }
    }

    /// <summary>
    /// Checked in priority order, so simultaneous releases resolve to the first match: All, then
    /// Single, then Half. Example: full and half transfer released in the same frame give All.
    /// </summary>
    public SlotTransferMode GetInventoryTransferAction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            SlotTransferMode result;
            if (InventoryTransfer)
            {
                result = SlotTransferMode.All;
            }
            else if (InventoryTransferSingle)
            {
                result = SlotTransferMode.Single;
            }
            else if (InventoryTransferHalf)
            {
                result = SlotTransferMode.Half;
            }
            else
            {
                result = SlotTransferMode.None;
            }
            return result;
        }
    }

    /// <summary>
    /// Only two outcomes besides None. A full-transfer release gives All, and the half-transfer
    /// release, read through MouseStackCancel, gives Single.
    /// </summary>
    public SlotTransferMode GetMouseStackAction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            SlotTransferMode result;
            if (InventoryTransfer)
            {
                result = SlotTransferMode.All;
            }
            else if (MouseStackCancel)
            {
                result = SlotTransferMode.Single;
            }
            else
            {
                result = SlotTransferMode.None;
            }
            return result;
        }
    }

    /// <summary>
    /// Runs the same chain as GetMouseStackAction and compares the result to All, which reduces to
    /// InventoryTransfer alone.
    /// </summary>
    public bool InventoryTakeAll
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            SlotTransferMode result;
            if (InventoryTransfer)
            {
                result = SlotTransferMode.All;
            }
            else if (MouseStackCancel)
            {
                result = SlotTransferMode.Single;
            }
            else
            {
                result = SlotTransferMode.None;
            }
            return result == SlotTransferMode.All;
        }
    }

    /// <summary>
    /// Packs horizontal rotation into x and the zoom axis into y, so callers read zoom from y.
    /// </summary>
    public Vector2 SonarRotate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return new Vector2(input.GetAxis("SonarRotateHorizontal"), input.GetAxis("SonarZoom"));
        }
    }

    public bool SonarZoomIn
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SonarIn");
        }
    }

    public bool SonarZoomOut
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SonarOut");
        }
    }

    public bool TM_OpenMenu
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("PutAway");
        }
    }

    /// <summary>
    /// TM_ApplyAndClose and SetFrequencyMode share the ToggleTopToolbar press with
    /// ChangeTopToolbar, and ToggleStepValue shares SwapToolbarBuffer with SwapBuffer.
    /// </summary>
    public bool TM_ApplyAndClose
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("ToggleTopToolbar");
        }
    }

    public bool SetFrequencyMode
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("ToggleTopToolbar");
        }
    }

    public bool ToggleStepValue
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonDown("SwapToolbarBuffer");
        }
    }

    public bool Overhead_ToggleVerticalMovement
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return input.GetButtonUp("Sprint");
        }
    }

    /// <summary>
    /// Subscribing on enable and unsubscribing on disable keeps the static Rewired event from
    /// calling a disabled handler. It also stops repeated enable cycles from stacking duplicate
    /// subscriptions.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        ReInput.ControllerDisconnectedEvent += ControllerDisconnectCallback;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        ReInput.ControllerDisconnectedEvent -= ControllerDisconnectCallback;
    }

    /// <summary>
    /// Runs once per frame to settle which device is active and to reapply sensitivity. In
    /// Autodetect it adopts whatever Rewired last saw and switches itself to MKB or Controller, so
    /// Autodetect lasts only until the first change. In MKB and Controller modes it lets
    /// UpdateControllers decide on a switch, then pins Rewired's last-active controller back to the
    /// chosen device.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        if (this.inputDetectMode == InputDetectMode.Autodetect)
        {
            // A null last-active controller is replaced with the mouse, so the comparisons below
            // see a device instead of null.
            if (ReInput.controllers.GetLastActiveController() == null)
            {
                Debug.Log("controller active is null");
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Mouse);
            }
            if (ReInput.controllers.GetLastActiveController() != this.activeController)
            {
                this.activeController = ReInput.controllers.GetLastActiveController();
                this.ReadControllerConfig();
                // wasMKB is recorded here because UpdateControllers reads it on later frames to
                // decide which direction of switch it accepts.
                this.wasMKB = this.activeController.type == ControllerType.Mouse;
                // In Autodetect any non-mouse device, including a keyboard, selects Controller
                // mode.
                if (this.activeController.type == ControllerType.Mouse)
                {
                    this.SetInputDetectMode(InputDetectMode.MKB);
                }
                else
                {
                    this.SetInputDetectMode(InputDetectMode.Controller);
                }
                this.ActiveControllerChanged?.Invoke();
            }
            // Sensitivities are reapplied on every frame in every mode, so values saved through
            // SetMouseSensitivity or SetControllerSensitivity reach Rewired without further calls.
            this.rewiredMouseSensitivity = this.GetSensitivity(this.mouseSensitivity01);
            this.rewiredControllerSensitivity = this.GetSensitivity(this.controllerSensitivity01) * 45f;
        }
        else if (this.inputDetectMode == InputDetectMode.MKB)
        {
            this.UpdateControllers();
            if (ReInput.controllers.GetLastActiveController() == null)
            {
                Debug.Log("controller active is null");
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Mouse);
            }
            // In MKB mode, a device change that UpdateControllers did not accept is overwritten so
            // the mouse stays last-active. Example: a key press leaves flag3 false because
            // keyboards are excluded, so the mouse is restored here.
            if (ReInput.controllers.GetLastActiveController() != this.activeController)
            {
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Mouse);
            }
            this.rewiredMouseSensitivity = this.GetSensitivity(this.mouseSensitivity01);
            this.rewiredControllerSensitivity = this.GetSensitivity(this.controllerSensitivity01) * 45f;
        }
        else if (this.inputDetectMode == InputDetectMode.Controller)
        {
            this.UpdateControllers();
            if (ReInput.controllers.GetLastActiveController() == null)
            {
                Debug.Log("controller active is null");
                ReInput.controllers.SetLastActiveController(ReInput.controllers.Mouse);
            }
            // In Controller mode the chosen gamepad is pinned back as last-active, and the cursor
            // is confined and shown. Example: with a gamepad active, UpdateControllers rejects a
            // key press because wasMKB is false and keyboards are excluded, so it is undone here.
            // Only mouse input switches back to MKB.
            if (ReInput.controllers.GetLastActiveController() != this.activeController)
            {
                ReInput.controllers.SetLastActiveController(activeController);
                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = true;
            }
            this.rewiredMouseSensitivity = this.GetSensitivity(this.mouseSensitivity01);
            this.rewiredControllerSensitivity = this.GetSensitivity(this.controllerSensitivity01) * 45f;
        }
        // Clears the hotbar gate when the hotbar-edit toggle is released; this is the only place
        // this class resets hotbarClosedThisPress.
        if (this.ExitHotbarEdit)
        {
            this.hotbarClosedThisPress = false;
        }
    }

    /// <summary>
    /// Accepts a device change only across the mouse/controller divide. flag2 allows a move to the
    /// mouse while not in MKB, and flag3 allows a move to a non-mouse, non-keyboard device while in
    /// MKB. Keyboard input never triggers a switch here. Moving between two gamepads while already
    /// in Controller mode is also rejected, because flag3 requires wasMKB.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateControllers()
    {
        bool flag = ReInput.controllers.GetLastActiveController() != activeController;
        bool flag2 = ReInput.controllers.GetLastActiveController() == ReInput.controllers.Mouse && !wasMKB;
        bool flag3 = ReInput.controllers.GetLastActiveController() != ReInput.controllers.Mouse && ReInput.controllers.GetLastActiveController()?.type != ControllerType.Keyboard && wasMKB;
        if (flag && (flag2 || flag3))
        {
            activeController = ReInput.controllers.GetLastActiveController();
            ReadControllerConfig();
            if (activeController.type == ControllerType.Mouse)
            {
                wasMKB = true;
                SetInputDetectMode(InputDetectMode.MKB);
            }
            else
            {
                wasMKB = false;
                SetInputDetectMode(InputDetectMode.Controller);
            }
            // Listeners are notified only after activeController, wasMKB and the mode have all
            // been updated.
            ActiveControllerChanged?.Invoke();
        }
    }

    /// <summary>
    /// Turns UI stick input into discrete navigation steps with key-repeat timing and returns true
    /// when the caller should act. inputDirection is a unit direction, or zero for a submit. A
    /// fresh deflection only arms the state machine and returns false. The first step comes once
    /// the stick has been held more than 0.45 s, then one every 0.1 s. Example: holding right from
    /// t = 0 returns false at 0, then (1, 0) at about 0.46 s, 0.57 s, 0.68 s and onward.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetRepeatingUINavigationInput(out Vector2Int inputDirection)
    {
        inputDirection = Vector2Int.zero;
        // The held direction is dropped when neither axis pair still pushes that way. Releasing to
        // centre or reversing resets the state on the same call, letting the code below pick up a
        // new direction at once.
        if (_currentUINavigationInput != Vector2Int.zero || _navigationInputState != ENavigationInputState.None)
        {
            Vector2 primary = this.UIPrimaryAxes;
            Vector2 secondary = this.UISecondaryAxes;
            if ((_currentUINavigationInput.x > 0 && primary.x <= 0f && secondary.x <= 0f) ||
                (_currentUINavigationInput.x < 0 && primary.x >= 0f && secondary.x >= 0f) ||
                (_currentUINavigationInput.y > 0 && primary.y <= 0f && secondary.y <= 0f) ||
                (_currentUINavigationInput.y < 0 && primary.y >= 0f && secondary.y >= 0f))
            {
                _currentUINavigationInput = Vector2Int.zero;
                _navigationInputState = ENavigationInputState.None;
                _lastJoystickInputTick = 0f;
            }
        }
        if (_navigationInputState == ENavigationInputState.None)
        {
            // Horizontal input is checked first, so a diagonal deflection navigates sideways only.
            bool flag = InputHandler.instance.UIPrimaryAxes.x != 0f || InputHandler.instance.UISecondaryAxes.x != 0f;
            bool flag2 = InputHandler.instance.UIPrimaryAxes.y != 0f || InputHandler.instance.UISecondaryAxes.y != 0f;
            if (flag)
            {
                // The direction comes from the sign of primary plus secondary. Mathf.Sign returns
                // 1 for zero, so opposing equal inputs such as 0.5 and -0.5 resolve to right.
                _currentUINavigationInput = Vector2Int.right * (int)Mathf.Sign(InputHandler.instance.UIPrimaryAxes.x + InputHandler.instance.UISecondaryAxes.x);
                _navigationInputState = ENavigationInputState.WaitingForRepeat;
                _lastJoystickInputTick = Time.time;
            }
            else if (flag2)
            {
                _currentUINavigationInput = Vector2Int.up * (int)Mathf.Sign(InputHandler.instance.UIPrimaryAxes.y + InputHandler.instance.UISecondaryAxes.y);
                _navigationInputState = ENavigationInputState.WaitingForRepeat;
                _lastJoystickInputTick = Time.time;
            }
            else if (InputHandler.instance.JumpDown || InputHandler.instance.UISubmit || UIInputManager.instance.playerInput != null && UIInputManager.instance.playerInput != InputHandler.instance && (UIInputManager.instance.playerInput.JumpDown || UIInputManager.instance.playerInput.UISubmit))
            {
                // With no stick input, a Jump or UISubmit press reports a submit as true with a
                // zero direction. The press can come from the scene's InputHandler, or from
                // UIInputManager's player input when that is a different handler.
                inputDirection = Vector2Int.zero;
                return true;
            }
        }
        else if (_navigationInputState == ENavigationInputState.WaitingForRepeat)
        {
            // Initial repeat delay of 0.45 s before the first step is reported.
            if (Time.time - _lastJoystickInputTick > 0.45f)
            {
                _navigationInputState = ENavigationInputState.Repeating;
                _lastJoystickInputTick = Time.time;
                inputDirection = _currentUINavigationInput;
                return true;
            }
        }
        else if (_navigationInputState == ENavigationInputState.Repeating && Time.time - _lastJoystickInputTick > 0.1f)
        {
            // The timestamp resets on each step, so the 0.1 s interval is measured from the
            // previous report.
            _lastJoystickInputTick = Time.time;
            inputDirection = _currentUINavigationInput;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Changes one rule set, found by tag and id, and applies the map enabler only when the value
    /// actually changes; an unmatched pair is ignored. Any real change also clears all remembered
    /// interaction overrides, so a later ApplyFilter(Interaction) will not restore them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetMapRuleSet(string ruleSetTag, int ruleSetID, bool value)
    {
        ControllerMapEnabler.RuleSet ruleSet = this.input.controllers.maps.mapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet item) => item.tag == ruleSetTag && item.id == ruleSetID);
        if (ruleSet != null && ruleSet.enabled != value)
        {
            ruleSet.enabled = value;
            this.input.controllers.maps.mapEnabler.Apply();
            activeInteractionOverrides.Clear();
        }
    }

    /// <summary>
    /// Disables every rule set first, then enables a filter-specific group and sets the filter's
    /// main rule set to able before applying. With able false, only the TopSlot sets (build filter)
    /// or the remembered ContextInteraction overrides (interaction filter) stay on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyFilter(InputHandler.FilterMacro filterMacro, bool able)
    {
        ControllerMapEnabler controllerMapEnabler = this.input.controllers.maps.mapEnabler;
        foreach (ControllerMapEnabler.RuleSet ruleSet in controllerMapEnabler.ruleSets)
        {
            ruleSet.enabled = false;
        }
        ControllerMapEnabler.RuleSet ruleSet2 = new ControllerMapEnabler.RuleSet();
        // Relies on FilterMacro's numeric order. Values above TerrainManipulator (9) are
        // Interaction (10) and OverheadView (11); TerrainManipulator itself and any lower value
        // take the build branch below.
        if (filterMacro > InputHandler.FilterMacro.TerrainManipulator)
        {
            if (filterMacro != InputHandler.FilterMacro.Interaction)
            {
                if (filterMacro != InputHandler.FilterMacro.OverheadView)
                {
                    // A value past OverheadView returns with every rule set's flag cleared but
                    // without calling Apply.
                    return;
                }
                ruleSet2 = controllerMapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet rule) => rule.tag == "OverheadView");
            }
            else
            {
                ruleSet2 = controllerMapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet rule) => rule.tag == "ControllerEncounter");
                // Each remembered override id is re-enabled under the ContextInteraction tag,
                // whatever tag it was registered with in SetInteractionOverride.
                if (activeInteractionOverrides.Count > 0)
                {
                    foreach (int num in activeInteractionOverrides)
                    {
                        int overrideValue = num;
                        ControllerMapEnabler.RuleSet ruleSet3 = controllerMapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet rule) => rule.tag == "ContextInteraction" && rule.id == overrideValue);
                        ruleSet3.enabled = true;
                    }
                }
            }
        }
        else
        {
            // The build filter enables every rule set whose tag starts with TopSlot regardless of
            // able, so only ControllerBuild follows the able argument.
            foreach (ControllerMapEnabler.RuleSet ruleSet4 in controllerMapEnabler.ruleSets)
            {
                if (ruleSet4.tag.StartsWith("TopSlot"))
                {
                    ruleSet4.enabled = true;
                }
            }
            ruleSet2 = controllerMapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet rule) => rule.tag == "ControllerBuild");
        }
        ruleSet2.enabled = able;
        controllerMapEnabler.Apply();
    }

    /// <summary>
    /// Infers the filter from the enabled rule sets in priority order: OverheadView, then
    /// ControllerEncounter. Otherwise it reports TerrainManipulator, even if ControllerBuild is
    /// off. The int is the enum value, e.g. 10 for Interaction, which SetInteractionOverride casts
    /// back.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentRuleSet()
    {
        ControllerMapEnabler controllerMapEnabler = this.input.controllers.maps.mapEnabler;
        if (controllerMapEnabler.ruleSets.Exists((ControllerMapEnabler.RuleSet rule) => rule.enabled && rule.tag == "OverheadView"))
        {
            return (int)InputHandler.FilterMacro.OverheadView;
        }
        if (controllerMapEnabler.ruleSets.Exists((ControllerMapEnabler.RuleSet rule) => rule.enabled && rule.tag == "ControllerEncounter"))
        {
            return (int)InputHandler.FilterMacro.Interaction;
        }
        return (int)InputHandler.FilterMacro.TerrainManipulator;
    }

    /// <summary>
    /// Remembers or forgets the id in activeInteractionOverrides whatever filter is active. It
    /// changes the live rule set only when the camera's player input reports the Interaction
    /// filter; otherwise the next ApplyFilter(Interaction) picks up the stored id. When enabling a
    /// rule set that is already on, nothing happens, so the id is not added then.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetInteractionOverride(string ruleSetTag, int ruleSetID, bool value)
    {
        ControllerMapEnabler.RuleSet ruleSet = this.input.controllers.maps.mapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet item) => item.tag == ruleSetTag && item.id == ruleSetID);
        if (ruleSet != null)
        {
            if (value && !ruleSet.enabled)
            {
                if (!activeInteractionOverrides.Contains(ruleSetID))
                {
                    activeInteractionOverrides.Add(ruleSetID);
                }
                // The filter is read from CameraController's player input, which may be a
                // different handler from this one, while the change is applied to this handler's
                // map enabler.
                if (InputHandler.FilterMacro.Interaction == (InputHandler.FilterMacro)CameraController.instance.playerInput.GetCurrentRuleSet())
                {
                    ruleSet.enabled = true;
                    this.input.controllers.maps.mapEnabler.Apply();
                }
            }
            else if (!value)
            {
                if (activeInteractionOverrides.Contains(ruleSetID))
                {
                    activeInteractionOverrides.Remove(ruleSetID);
                }
                if (InputHandler.FilterMacro.Interaction == (InputHandler.FilterMacro)CameraController.instance.playerInput.GetCurrentRuleSet())
                {
                    ruleSet.enabled = false;
                    this.input.controllers.maps.mapEnabler.Apply();
                }
            }
        }
    }

    /// <summary>
    /// Unlike ApplyFilter, leaves other rule sets as they are and only switches the TopSlot sets
    /// and ControllerBuild on before applying.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBuildMode()
    {
        foreach (ControllerMapEnabler.RuleSet ruleSet in this.input.controllers.maps.mapEnabler.ruleSets)
        {
            if (ruleSet.tag.StartsWith("TopSlot"))
            {
                ruleSet.enabled = true;
            }
        }
        this.input.controllers.maps.mapEnabler.ruleSets.Find((ControllerMapEnabler.RuleSet rule) => rule.tag == "ControllerBuild").enabled = true;
        this.input.controllers.maps.mapEnabler.Apply();
    }

    /// <summary>
    /// Reflects the last intensities sent through SetVibration, not whether a coroutine is still
    /// running.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsShaking()
    {
        return this.isShaking;
    }

    /// <summary>
    /// Static entry point; the coroutine runs on the scene's handler, which the instance getter
    /// creates if needed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ShakeController(float leftIntensity, float rightIntensity, float duration, bool decay = false)
    {
        InputHandler handler = InputHandler.instance;
        if (handler == null)
        {
            return;
        }
        handler.StartCoroutine(handler.ShakeControllerCoroutine(leftIntensity, rightIntensity, duration, decay));
    }

    /// <summary>
    /// Starts at full intensity, then each frame advances an unscaled timer, so rumble continues
    /// while timeScale is zero. Without decay the intensity stays constant until the duration
    /// passes; with decay it falls linearly, e.g. left 1.0 over 0.5 s is 0.5 at 0.25 s. Both paths
    /// zero the motors at the end. Overlapping calls write to the same gamepad: the latest write
    /// wins, and the first call to finish stops both motors.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator ShakeControllerCoroutine(float leftIntensity, float rightIntensity, float duration, bool decay)
    {
        this.SetVibration(leftIntensity, rightIntensity);
        float timer = 0f;
        while (true)
        {
            timer += Time.unscaledDeltaTime;
            if (!decay)
            {
                if (timer >= duration)
                {
                    this.SetVibration(0f, 0f);
                    yield break;
                }
            }
            else
            {
                // Mathf.Lerp clamps its factor to 0..1, so a timer past duration gives zero rather
                // than a negative intensity.
                this.SetVibration(Mathf.Lerp(leftIntensity, 0f, timer / duration), Mathf.Lerp(rightIntensity, 0f, timer / duration));
                if (timer >= duration)
                {
                    this.SetVibration(0f, 0f);
                    yield break;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Drives only the first XInput gamepad, whichever controller Rewired considers active.
    /// isShaking is true when either motor is above zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetVibration(float leftIntensity, float rightIntensity)
    {
        this.isShaking = leftIntensity > 0f || rightIntensity > 0f;
        GamePad.SetVibration(PlayerIndex.One, leftIntensity, rightIntensity);
    }

    /// <summary>
    /// Saves PlayerPrefs before notifying listeners, so settings changed in the control mapper are
    /// stored by the time anyone reacts.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ControlMapperScreenClosedCallback()
    {
        PlayerPrefs.Save();
        UnityAction controlMapperClosed = this.ControlMapperClosed;
        if (controlMapperClosed == null)
        {
            return;
        }
        controlMapperClosed.Invoke();
    }

    /// <summary>
    /// Counts joysticks and custom controllers only. A keyboard and mouse alone give false, as does
    /// a null input.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsControllerConnected()
    {
        if (this.input != null)
        {
            foreach (Controller ctrl in this.input.controllers.Controllers)
            {
                if (ctrl.type == ControllerType.Joystick || ctrl.type == ControllerType.Custom)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Any controller disconnect sends the handler back to mouse and keyboard when it is not
    /// already there. The event argument is not read, so this happens even when the disconnected
    /// device was not the active one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ControllerDisconnectCallback(ControllerStatusChangedEventArgs obj)
    {
        if (this.activeController != this.input.controllers.Mouse)
        {
            this.input.controllers.SetLastActiveController(this.input.controllers.Mouse);
            this.activeController = this.input.controllers.Mouse;
            this.SetInputDetectMode(InputHandler.InputDetectMode.MKB);
            this.wasMKB = true;
            this.ActiveControllerChanged?.Invoke();
        }
    }

    /// <summary>
    /// Multiplier for vertical look: -1 when invertY is set, otherwise 1.
    /// </summary>
    public float invertMod
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (!this.invertY) ? 1f : -1f;
        }
    }

    [Header("Assigns")]
    public ControlDefines controlDefines;

    public Rewired.UI.ControlMapper.ControlMapper controlMapper;

    [Header("Options")]
    public bool playerInputBlocked;

    public bool playerAimStickBlocked;

    public bool playerInputBlockedOverride;

    public bool uiInputBlocked;

    public bool sprintInputBlocked;

    public bool invertY;

    public bool interactionLongBlocked;

    public bool useBlocked;

    /// <summary>
    /// Rewired player that every action query reads; the instance getter assigns player 0 only when
    /// it creates the handler.
    /// </summary>
    [NaughtyAttributes.ReadOnly]
    public Rewired.Player input;

    /// <summary>
    /// Raised after a device switch, from Update, UpdateControllers or the disconnect callback.
    /// </summary>
    public UnityAction ActiveControllerChanged;

    /// <summary>
    /// Raised from ControlMapperScreenClosedCallback after prefs are saved.
    /// </summary>
    public UnityAction ControlMapperClosed;

    /// <summary>
    /// Device the handler currently treats as active, compared against Rewired's last-active
    /// controller each frame.
    /// </summary>
    public Controller activeController;

    public float timeJumpHeld;

    public const float TEMPORARY_MOUSE_SENSITIVITY_FIX = 10f;

    /// <summary>
    /// The sensitivity members use literal keys equal to these constants rather than referencing
    /// them, so renaming a key means editing those literals too.
    /// </summary>
    public const string k_MouseSensitivityKey = "SettingsMouseSensitivity";

    public const string k_ControllerSensitivityKey = "SettingsControllerSensitivity";

    /// <summary>
    /// Starts at Autodetect, the first enum member, unless set otherwise. Update or a disconnect
    /// moves it to MKB or Controller.
    /// </summary>
    public InputDetectMode inputDetectMode;

    /// <summary>
    /// Shared threshold in seconds for the long-press checks on Interact, Cancel, Use and Pause.
    /// </summary>
    public float interactHoldDuration;

    public float jumpLongHold;

    /// <summary>
    /// Upper limit on QuickAccess hold time for UIQuickAccess to count the release as a tap.
    /// </summary>
    public float quickAccessHold;

    public List<int> actionsRequiringMapping;

    /// <summary>
    /// Repeat state for GetRepeatingUINavigationInput, used together with the timestamp and held
    /// direction below.
    /// </summary>
    public ENavigationInputState _navigationInputState;

    public float _lastJoystickInputTick;

    public Vector2Int _currentUINavigationInput;

    /// <summary>
    /// Rule set ids to re-enable under ContextInteraction when ApplyFilter selects Interaction.
    /// SetMapRuleSet clears them whenever it changes a rule set.
    /// </summary>
    public HashSet<int> activeInteractionOverrides = new HashSet<int>();

    public bool isShaking = false;

    /// <summary>
    /// Set true on a switch to the mouse and false on a switch to a controller; UpdateControllers
    /// uses it to decide which direction of switch it accepts.
    /// </summary>
    public bool wasMKB;

    /// <summary>
    /// Numbered from 9, and the order matters: ApplyFilter compares with &gt; and GetCurrentRuleSet
    /// returns the values as ints.
    /// </summary>
    public enum FilterMacro
    {
        TerrainManipulator = 9,
        Interaction,
        OverheadView
    }

    public enum InputDetectMode
    {
        Autodetect,
        MKB,
        Controller
    }

    public enum ENavigationInputState
    {
        None,
        WaitingForRepeat,
        Repeating
    }

    public InputIntent myIntent = new InputIntent();

    public class InputIntent
    {
        public ItemIntentData rotateAroundX;
        public ItemIntentData rotateAroundY;
    }
}
