/*
 * Property attribute holding header text, upper and bottom padding, and a height.
 */
using UnityEngine;

public class FPD_HeaderAttribute : PropertyAttribute
{
	public string HeaderText;

	public float UpperPadding;

	public float BottomPadding;

	public float Height;
}
