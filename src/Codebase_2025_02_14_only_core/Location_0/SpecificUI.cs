using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using UnityEngine.InputSystem;
using Rewired;
using TMPro;
using UnityEngine.UI;
using UnityEngine.UIElements;

public static class BuildModeExtensions
{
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
    public Flashlight flashlight { [MethodImpl(MethodImplOptions.NoInlining)] get => equipPrefab as Flashlight; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnHold()
    {
        if (PlayerInventory.GetItemCount(id, 0) <= 0)
        {
            Rewired.Player rPlayer = ReInput.players.GetPlayer(RewiredConsts.Player.One);
            if (rPlayer.GetButtonDown(RewiredConsts.Action.UseEquip))
                AudioManager.Play("sfx_core_ui_negative", "event:/UI/sfx_core_ui_negative");
            return;
        }
        if (!TechtonicaMachineFixes.IsComputerInteracting(die: true))
        {
            if (ShouldRotate())
            {
                ActionVisualizer._OverrideHoldText($"flashlightStuff", "Rotate Flashlight <sprite name=\"Input_Move\">", this);
            }

            if (ShouldToggle())
                ActionVisualizer._OverrideHoldText($"flashlightEquipStuff", "Toggle Flashlight <sprite name=\"useEquipButton\">", this);
        }

        if (ShouldRotate()) {
            Rewired.Player rPlayer = ReInput.players.GetPlayer(RewiredConsts.Player.One);
            var v2 = rPlayer.GetAxis2D(RewiredConsts.Action.Look_Horizontal, RewiredConsts.Action.Look_Vertical);
            if (Mathf.Abs(v2.y) > 0.01f) {
                var xAmount = -v2.y * 5;
                var yAmount = v2.x * 5;

                var fpController = PlayerMovement.instance._fpController;
                fpController.desiredRotationX += yAmount;
                fpController.effectiveRotationX += yAmount;
                fpController.desiredRotationY += xAmount;
                fpController.effectiveRotationY += xAmount;

                var pitchObject = flashlight.animatorParent.transform;
                pitchObject.localEulerAngles += Vector3.right * xAmount;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnPress()
    {
        if(ShouldToggle())
            (equipPrefab as Flashlight).ToggleOnOff();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEquip()
    {
        flashlight.lightBeams.SetActive(false);
        flashlight.animatorParent.SetBool("equipped", value: true);
        if (!initializedFlashlight)
        {
            initializedFlashlight = true;
            // do an initial update so nothing goes down in the first frame
            flashlight.RuntimeUpdate();
            flashlight.Toggle(preventSfx3p: true);
        }
        if(flashlight.pendingTurnOn) {
            flashlight.pendingTurnOn = false;
            flashlight.toggled = true;
            flashlight.lightBeams.SetActive(flashlight.toggled);
            flashlight.RuntimeUpdate();
            flashlight.Toggle(preventSfx3p: true);
        }
        AudioManager.Play("sfx_player_flashlight_equip");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUnequip()
    {
        if(ShouldReset()) {
			flashlight.pitchObject.localRotation = Quaternion.identity;
			flashlight.yawObject.localRotation = Quaternion.identity;
		}

        flashlight.animatorParent.SetBool("equipped", value: false);
        flashlight.RuntimeUpdate();
        AudioManager.Play("sfx_player_flashlight_unequip");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate(bool isSelected)
    {
        if (!TechtonicaMachineFixes.IsComputerInteracting(die: true))
        {
            if (ShouldRotate())
            {
                ActionVisualizer._OverrideHoldText($"flashlightStuff", "Rotate Flashlight <sprite name=\"Input_Move\">", this);
            }
            if (ShouldToggle()) {
                ActionVisualizer._OverrideHoldText($"flashlightEquipStuff", "Toggle Flashlight <sprite name=\"useEquipButton\">", this);
            }
        }
    }
}

public class HCDInfo : EquippableResourceInfo
{
    public NarrativeEntryData.Speaker speaker = NarrativeEntryData.Speaker.Unknown;

    public HCD hcd { [MethodImpl(MethodImplOptions.NoInlining)] get => equipPrefab as HCD; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnHold()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnPress()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnEquip()
    {
        var emitter = GetComponent<StudioEventEmitter>();
        emitter.enabled = true;

        if(emitterTrackGameObject)
            emitter.SetInitialParameter("is_vr", 0);
        else
            emitter.SetInitialParameter("is_vr", 1);

        NarrativeTrigger.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUnequip()
    {
        hcd.handleObject.SetID(handId, 1f);
		hcd.backButton.transform.localPosition = new Vector3(0, 0, 0);
		hcd.emitter.Stop();

		var emitter = GetComponent<StudioEventEmitter>();
        if (emitter)
            emitter.enabled = false;

        NarrativeUI.Close();

        NarrativeTrigger.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate(bool isSelected)
    {
        if (!isSelected && hcd.animatorParent.GetBool("isPopped")) {
            NarrativeUI.Close();
        }
    }
}
