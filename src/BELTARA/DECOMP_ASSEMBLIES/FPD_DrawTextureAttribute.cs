/*
 * Property attribute holding a texture path and the widths and heights for drawing it.
 */
using UnityEngine;

public class FPD_DrawTextureAttribute : PropertyAttribute
{
	public string path;

	public float width;

	public float height;

	public float labelWidth;

	public float fieldWidth;
}
