/*
 * Stateless curves for light flicker. Exponential and elastic eases move from start toward
 * start+change as t runs over 0..1. Normal maps Perlin noise to about -1..1, and SmoothMin blends
 * two values into a soft minimum.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Easing
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float Exponential(float t, float start, float change)
	{
		// A t outside 0..1 snaps to the matching endpoint.
		if (t <= 0.0f)
			return start;
		if (t >= 1.0f)
			return start + change;
		// Without the clamp above, t=0 would give start plus change/1024 instead of exactly start.
		return change * Mathf.Pow(2.0f, 10.0f * (t - 1.0f)) + start;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float Normal(float t)
	{
		return (Mathf.PerlinNoise(t, 0.0f) - 0.5f) * 2.0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float SmoothMin(float a, float b)
	{
		const float k = 0.1f;
		// k sets the blend width. When b exceeds a by k or more, h is 1 and the result is exactly
		// a. When a exceeds b by k or more, h is 0 and the result is b.
		float h = Mathf.Clamp01(0.5f + 0.5f * (b - a) / k);
		return Mathf.Lerp(b, a, h) - k * h * (1.0f - h);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float Elastic(float t, float start, float change, float period)
	{
		if (t <= 0.0f)
			return start;
		if (t >= 1.0f)
			return start + change;
		// s shifts the sine by a quarter period.
		float s = period / 4.0f;
		return change * Mathf.Pow(2.0f, -10.0f * t) * Mathf.Sin((t - s) * (2.0f * Mathf.PI) / period) + change + start;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3 Elastic(float t, Vector3 start, Vector3 change, float period)
	{
		// Eases each axis on its own with the same t and period.
		return new Vector3(
			Elastic(t, start.x, change.x, period),
			Elastic(t, start.y, change.y, period),
			Elastic(t, start.z, change.z, period));
	}
}
