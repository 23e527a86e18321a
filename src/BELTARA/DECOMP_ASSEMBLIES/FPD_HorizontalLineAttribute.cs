/*
 * Property attribute whose only data is the color of a horizontal line.
 */
using UnityEngine;

public class FPD_HorizontalLineAttribute : PropertyAttribute
{
	public Color color;
}
