/*
 * Property attribute holding an indent count, a label width and space after the field.
 */
using UnityEngine;

public class FPD_IndentAttribute : PropertyAttribute
{
	public int IndentCount;

	public int LabelsWidth;

	public int SpaceAfter;
}
