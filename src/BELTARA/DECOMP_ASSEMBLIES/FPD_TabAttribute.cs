/*
 * Property attribute holding tab header text, RGB color parts, an icon source and size, and a fold
 * variable.
 */
using UnityEngine;

public class FPD_TabAttribute : PropertyAttribute
{
	public string HeaderText;

	public float R;

	public float G;

	public float B;

	public string IconContent;

	public string ResourcesIconPath;

	public int IconSize;

	public string FoldVariable;
}
