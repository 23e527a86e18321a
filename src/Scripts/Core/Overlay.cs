/*
 * Animates a 0-to-1 overlay intensity with coroutines. Activate adds all inventory slots first and
 * then raises the intensity along the activation curve over its duration. Deactivate lowers it
 * with the same curve and removes the slots only at the end. The integer constants name
 * background, machine status and icon indices.
 */
using System.Collections;
using Mirror;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class OverlayModeManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    public float range;

    [SerializeField]
    public float hardness;

    [SerializeField]
    public float perimeterEmission;

    [Header("Animation")]
    [SerializeField]
    public float overlayModeActivationDuration;

    [SerializeField]
    public float overlayModeDeactivationDuration;

    [Space(10)]
    [SerializeField]
    public AnimationCurve overlayModeActivationCurve;

    public const int workingBgIndex = 0;
    public const int filterBgIndex = 1;
    public const int pauseBgIndex = 2;
    public const int errorBgIndex = 3;

    public const int workingMachineStatusIndex = 0;
    public const int errorMachineStatusIndex = 1;
    public const int pauseMachineStatusIndex = 2;

    public const int pauseIconIndex = 0;
    public const int needFuelIcon = 1;
    public const int needPowerIcon = 2;
    public const int noRecipeIcon = 3;
    public const int damagedIcon = 4;
    public const int needCrankingIcon = 5;
    public const int needAccumEnergyIcon = 6;
    
    public bool overlayModeActive = false;

    public float overlayModeIntensity = 0f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Activate()
    {
        float timer = 0;

        InventoryManager.main.ForceAddAllSlots();
        
        // A duration of zero or less skips the loop and jumps straight to full intensity.
        while (timer < overlayModeActivationDuration)
        {
            timer += Time.deltaTime;

            // Normalized time feeds the curve, for example a duration of 0.5 with timer 0.25
            // evaluates it at 0.5.
            overlayModeIntensity = overlayModeActivationCurve.Evaluate( timer / overlayModeActivationDuration );

            yield return null;
        }

        // Snaps to exactly 1, since the last frame's timer usually overshoots the duration.
        overlayModeIntensity = 1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator Deactivate()
    {
        float timer = 0;

        while (timer < overlayModeDeactivationDuration)
        {
            timer += Time.deltaTime;

            // Uses the activation curve inverted rather than a separate curve: with a linear
            // curve, t = 0.25 gives 0.75.
            overlayModeIntensity = 1.0f - overlayModeActivationCurve.Evaluate( timer / overlayModeDeactivationDuration );

            yield return null;
        }

        overlayModeIntensity = 0;

        // Slots are removed only after the fade finishes; if the coroutine is stopped early, they
        // stay added.
        InventoryManager.main.ForceRemoveAllSlots();
    }
}
