/*
 * A static buffer stores per-light floats in one flat list. Each light occupies
 * MachineLightProxy.NUM_FLOATS consecutive slots, addressed by offset.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MachineLightManager
{
    public static LightBuffer light = new LightBuffer();

    public class LightBuffer
    {
        public List<float> data = new List<float>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetFloat(int lightIndex, int offset, float value)
        {
            int index = lightIndex * MachineLightProxy.NUM_FLOATS + offset;
            // Pads the list with zeros up to index, so writing a high light index first also
            // creates zeroed slots for every lower light.
            while (data.Count <= index)
            {
                data.Add(0f);
            }
            data[index] = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColor(int lightIndex, int offset, Color value)
        {
            // A colour takes four consecutive slots from offset, in the order r, g, b, a.
            SetFloat(lightIndex, offset, value.r);
            SetFloat(lightIndex, offset + 1, value.g);
            SetFloat(lightIndex, offset + 2, value.b);
            SetFloat(lightIndex, offset + 3, value.a);
        }
    }
}
