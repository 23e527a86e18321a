/*
 * Property attribute with a readonly range, a suffix mode picking one of four display styles, a
 * suffix text and an editable flag.
 */
using UnityEngine;

public class FPD_SuffixAttribute : PropertyAttribute
{
	public readonly float Min;

	public readonly float Max;

	public readonly FPD_SuffixAttribute.SuffixMode Mode;

	public readonly string Suffix;

	public readonly bool editableValue;

	public enum SuffixMode
	{
		From0to100,
		PercentageUnclamped,
		FromMinToMax,
		FromMinToMaxRounded
	}
}
