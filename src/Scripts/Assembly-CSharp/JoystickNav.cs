/*
 * Serializable navigation settings for arrangement, color modulation and viewport, plus one static
 * flag shared by all instances.
 */
using System;
using UnityEngine;

[Serializable]
public class JoystickNav
{
	public static bool skipFirstIndex;

	public bool arrangeAsGrid;

	public int arrangeStyle;

	public bool arrangeAs;

	public bool applyModulationInArrangement;

	public ColorModulationStyle colorModulation;

	public Color moduleColor;

	public RectTransform viewportRect;
}
