/*
 * Gathers fixed joystick timing and threshold constants together with static stick-state
 * properties. Every threshold property returns false and curDirection returns Direction_4Way.Up,
 * whatever the stick is doing.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class JoystickHelper
{
    /// <summary>
    /// These are compile-time constants, so any assembly that reads them embeds the values and must
    /// be rebuilt if they change.
    /// </summary>
    public const float longWait = 0.24f;
    public const float shortWait = 0.1f;
    public const float threshold = 0.1f;
    public const float repeatDelay = 0.3f;
    public const float repeatSpeed = 0.15f;

    public static bool stick1OverThreshold {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    public static bool stick1OverThreshold_x {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    public static bool stick1OverThreshold_y {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    public static bool stick2OVerThreshold {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    public static bool stick2OverThreshold_x {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    public static bool stick2OverThreshold_y {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }
    /// <summary>
    /// Always reports Direction_4Way.Up, independent of any stick input.
    /// </summary>
    public static Direction_4Way curDirection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Direction_4Way.Up;
    }
}
