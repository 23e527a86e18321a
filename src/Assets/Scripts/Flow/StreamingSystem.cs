/*
 * Scales a global precision value with the current frame rate.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class StreamingSystem
{
    public const float TARGET_FPS = 60f;
    public const float MIN_PRECISION = 0.25f;
    public static float precision = 1f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AdaptPrecisionToFPS()
    {
        // The 0.0001 floor avoids dividing by zero. A 0.025 s frame gives 40 fps, so precision is
        // 0.667; a 0.1 s frame gives 10 fps, so precision is clamped up to 0.25.
        var fps = 1f / Mathf.Max(Time.unscaledDeltaTime, 0.0001f);
        precision = Mathf.Clamp(fps / TARGET_FPS, MIN_PRECISION, 1f);
    }
}
