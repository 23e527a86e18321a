/*
 * Exponential ease-out: value 0 gives start, 0.5 gives about 97% of the way (1 - 1/32), and 1 or
 * more gives exactly end.
 */
using UnityEngine;

public static class EasingFunctions
{
    public static float EaseOutExpo(float start, float end, float value)
    {
        if (value >= 1f)
            return end;
        return (end - start) * (1f - Mathf.Pow(2f, -10f * value)) + start;
    }
}
