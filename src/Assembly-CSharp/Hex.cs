/*
 * Dist returns the absolute difference of two integers; for example, Dist(2, 7) is 5.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Hex
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int Dist(int a, int b)
	{
		return Mathf.Abs(a - b);
	}
}
