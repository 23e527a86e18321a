/*
 * Holds a durability value and computes it after one use: 0.01 lower per use, clamped at zero.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public struct DurabilityModel
{
	public const float DECAY_PER_USE = 0.01f;

	public float durability;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public DurabilityModel(float durability)
	{
		this.durability = durability;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float DecayDurability()
	{
		// Returns the result without storing it, so callers must assign it back: 0.5 gives 0.49,
		// and 0.005 gives 0.
		return Mathf.Max(0f, durability - DECAY_PER_USE);
	}
}
