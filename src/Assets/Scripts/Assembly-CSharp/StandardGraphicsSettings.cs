/*
 * Resets a RectTransform's local scale to one and leaves all else unchanged.
 */
using UnityEngine;

public static class StandardGraphicsSettings
{
	public static void Layout(RectTransform rect)
	{
		rect.localScale = Vector3.one;
	}
}
