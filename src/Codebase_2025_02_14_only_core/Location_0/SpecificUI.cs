/*
 * Classifies single BuildMode values through extension methods, and defines what two equippable
 * tools do when equipped, unequipped, pressed, held and updated. Both tool classes look up their
 * live component through the local player's equipment on every property read, so each read yields
 * null when no player exists. The flashlight tool toggles its light and pitches it with look
 * input. The HCD tool enables an audio emitter and stops the dialogue popup when it is put away or
 * deselected.
 */
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using Rewired;
using TMPro;
using UnityEngine.UI;

public static class BuildModeExtensions
{
    /// <summary>
    /// Groups modes as 0 for Default, 1 for any plane and 2 for any line. None, the forced-axis
    /// lines and combined flag values all fall through to 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int ToIndex(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.Default:
                return 0;
            
            case BuilderInfo.BuildMode.HorizontalPlane:
            case BuilderInfo.BuildMode.VerticalPlane:
            case BuilderInfo.BuildMode.DiagonalPlane:
                return 1;

            case BuilderInfo.BuildMode.HorizontalLine:
            case BuilderInfo.BuildMode.VerticalLine:
            case BuilderInfo.BuildMode.DiagonalLine:
                return 2;
        }
        return 0;
    }

    /// <summary>
    /// True only for the three plane and three line modes. Default, the forced-axis lines and
    /// combined values return false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool CanBeMultiPlaced(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.HorizontalPlane:
            case BuilderInfo.BuildMode.VerticalPlane:
            case BuilderInfo.BuildMode.DiagonalPlane:
            case BuilderInfo.BuildMode.HorizontalLine:
            case BuilderInfo.BuildMode.VerticalLine:
            case BuilderInfo.BuildMode.DiagonalLine:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Besides the horizontal plane and line, Default and both forced-axis lines count as
    /// horizontal here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsHorizontal(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.Default:
            case BuilderInfo.BuildMode.HorizontalPlane:
            case BuilderInfo.BuildMode.HorizontalLine:
            case BuilderInfo.BuildMode.HorizontalLineForcedX:
            case BuilderInfo.BuildMode.HorizontalLineForcedZ:
                return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsVertical(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.VerticalPlane:
            case BuilderInfo.BuildMode.VerticalLine:
                return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsDiagonal(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.DiagonalPlane:
            case BuilderInfo.BuildMode.DiagonalLine:
                return true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsLine(this BuilderInfo.BuildMode buildMode)
    {
        switch (buildMode)
        {
            case BuilderInfo.BuildMode.HorizontalLine:
            case BuilderInfo.BuildMode.VerticalLine:
            case BuilderInfo.BuildMode.DiagonalLine:
                return true;
        }
        return false;
    }
}

public class FlashlightInfo : EquippableResourceInfo
{
    /// <summary>
    /// Resolved again on every read. ShouldToggle and ShouldReset both come down to this being
    /// non-null.
    /// </summary>
    public Flashlight flashlight { [MethodImpl(MethodImplOptions.NoInlining)] get => Player.instance != null ? Player.instance.equipment.GetEquipment<Flashlight>(this) : null; }

    [System.NonSerialized] public bool initializedFlashlight;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldToggle()
    {
        return flashlight != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldRotate()
    {
        return flashlight != null && flashlight.isOn;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ShouldReset()
    {
        return flashlight != null;
    }

    /// <summary>
    /// With no player, or with no units of this item held, a Use press only plays a negative sound
    /// and nothing else happens. Otherwise, while the light is on, vertical look input past a 0.01
    /// dead zone pitches the light about its local x axis by 5 per unit of input on each call.
    /// Example: a y input of 0.5 subtracts 2.5 degrees.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnHold()
    {
        if (Player.instance == null || Player.instance.equipment.TotalResourceCount(this) <= 0)
        {
            Rewired.Player rPlayer = ReInput.players.GetPlayer(0);
            if (rPlayer.GetButtonDown(RewiredConsts.Action.Use))
                RuntimeManager.PlayOneShot("event:/UI/sfx_core_ui_negative");
            return;
        }

        if (ShouldRotate()) {
            Rewired.Player rPlayer = ReInput.players.GetPlayer(0);
            var v2 = rPlayer.GetAxis2D(RewiredConsts.Action.Look_Horizontal, RewiredConsts.Action.Look_Vertical);
            if (Mathf.Abs(v2.y) > 0.01f) {
                var xAmount = -v2.y * 5;
                var yAmount = v2.x * 5;

                var pitchObject = flashlight.lightObj.transform;
                pitchObject.localEulerAngles += Vector3.right * xAmount;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnPress()
    {
        if(ShouldToggle())
            flashlight.ToggleLight();
    }

    /// <summary>
    /// Starts with the light object hidden. The first equip for this asset runs one update and one
    /// toggle, and initializedFlashlight makes that happen once. A pending turn-on is then
    /// consumed: the flag is cleared first so it cannot repeat, and the light is forced on and
    /// shown before another update and toggle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEquip()
    {
        flashlight.lightObj.SetActive(false);
        flashlight.equippedToToolbar = true;
        if (!initializedFlashlight)
        {
            initializedFlashlight = true;
            // do an initial update so nothing goes down in the first frame
            flashlight.OnUpdate();
            flashlight.ToggleLight();
        }
        if(flashlight.pendingTurnOn) {
            flashlight.pendingTurnOn = false;
            flashlight._isOn = true;
            flashlight.lightObj.SetActive(flashlight._isOn);
            flashlight.OnUpdate();
            flashlight.ToggleLight();
        }
        AudioManager.instance?.PlayOneShotpAtPos("sfx_player_flashlight_equip", flashlight.transform.position);
    }

    /// <summary>
    /// Undoes the pitch that OnHold applied, then marks the light as off the toolbar and updates it
    /// so it reacts at once.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUnequip()
    {
        if(ShouldReset()) {
			flashlight.lightObj.transform.localRotation = Quaternion.identity;
		}

        flashlight.equippedToToolbar = false;
        flashlight.OnUpdate();
        AudioManager.instance?.PlayOneShotpAtPos("sfx_player_flashlight_unequip", flashlight.transform.position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate(bool isSelected)
    {
    }
}

public class HCDInfo : EquippableResourceInfo
{
    public NarrativeEntryData.Speaker speaker = NarrativeEntryData.Speaker.Unknown;

    public HCD hcd { [MethodImpl(MethodImplOptions.NoInlining)] get => Player.instance != null ? Player.instance.equipment.GetEquipment<HCD>(this) : null; }

    public bool emitterTrackGameObject;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnHold()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnPress()
    {

    }

    /// <summary>
    /// Enables the component's StudioEventEmitter. The is_vr parameter is the inverse of
    /// emitterTrackGameObject: 0 when it is set and 1 otherwise. hcd must resolve to a live
    /// component here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEquip()
    {
        var emitter = hcd.GetComponent<StudioEventEmitter>();
        emitter.enabled = true;

        if(emitterTrackGameObject)
            emitter.SetParameter("is_vr", 0);
        else
            emitter.SetParameter("is_vr", 1);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUnequip()
    {
		// The emitter is checked before it is disabled; the dialogue popup is stopped whether or
		// not an emitter was found.
		var emitter = hcd.GetComponent<StudioEventEmitter>();
        if (emitter)
            emitter.enabled = false;

        Object.FindObjectOfType<DialogueEntryPopupUI>()?.Stop();
    }

    /// <summary>
    /// While the HCD is on but not selected, every update call stops any dialogue popup found in
    /// the scene.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate(bool isSelected)
    {
        if (!isSelected && hcd.isOn) {
            Object.FindObjectOfType<DialogueEntryPopupUI>()?.Stop();
        }
    }
}
