/*
 * Property attribute holding a single label width for the marked field.
 */
using UnityEngine;

public class FPD_WidthAttribute : PropertyAttribute
{
	public float LabelWidth;
}
