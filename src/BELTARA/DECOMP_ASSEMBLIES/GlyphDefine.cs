/*
 * Serializable glyph definition with an element id, name, key, axes and animation sprites.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

[Serializable]
public struct GlyphDefine
{
	public int elementId;

	public string glyphName;

	public KeyCode key;

	public List<GlyphAxis> listOfAxes;

	public Sprite[] animationFrames;

	/// <summary>
	/// frame must lie within 0 to animationFrames.Length - 1, or the array access throws.
	/// </summary>
	public Sprite GetAnimationFrame(int frame)
	{
		return animationFrames[frame];
	}
}
