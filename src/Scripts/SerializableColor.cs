/*
 * A plain four-float copy of a Color, marked Serializable, with implicit conversions both ways.
 * Either type can be passed where the other is expected, and components are copied unchanged with
 * no clamping.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public struct SerializableColor
{
	public float r, g, b, a;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SerializableColor(float newR, float newG, float newB, float newA)
    {
		r = newR;
		g = newG;
		b = newB;
		a = newA;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SerializableColor(Color color)
    {
		r = color.r;
		g = color.g;
		b = color.b;
		a = color.a;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator SerializableColor(Color color)
    {
		return new SerializableColor(color);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static implicit operator Color(SerializableColor color)
    {
		return new Color(color.r, color.g, color.b, color.a);
	}
}
