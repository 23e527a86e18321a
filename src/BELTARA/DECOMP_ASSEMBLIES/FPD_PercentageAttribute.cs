/*
 * Property attribute with a readonly range, a suffix text and three display flags, plus a nested
 * suffix mode enum.
 */
using UnityEngine;

public class FPD_PercentageAttribute : PropertyAttribute
{
	public readonly float Min;

	public readonly float Max;

	public readonly string Suffix;

	public readonly bool from0to100;

	public readonly bool editableValue;

	public readonly bool basic;

	public enum SuffixMode
	{
		From0to100,
		PercentageUnclamped,
		FromMinToMax,
		FromMinToMaxRounded
	}
}
