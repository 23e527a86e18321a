/*
 * Serializable gradient wrapper; Evaluate returns the gradient's colour at the given time value.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class ColorToColorCurve
{
    public Gradient gradient = new Gradient();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Color Evaluate(float value)
    {
        return gradient.Evaluate(value);
    }
}
