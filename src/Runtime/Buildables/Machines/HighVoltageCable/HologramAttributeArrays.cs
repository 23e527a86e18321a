/*
 * Holds extra per-instance shader data; ClearArrays zeroes every element in place, keeping the
 * same array and length.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramAttributeArrays
{
    public Vector4[] PerInstanceAdditionalDataArray = new Vector4[1];

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearArrays()
    {
        Array.Clear(PerInstanceAdditionalDataArray, 0, PerInstanceAdditionalDataArray.Length);
    }
}
