/*
 * Property attribute holding the lower and upper bounds for a min-max slider.
 */
using UnityEngine;

public class FPD_MinMaxSliderAttribute : PropertyAttribute
{
	public float MinValue;

	public float MaxValue;
}
