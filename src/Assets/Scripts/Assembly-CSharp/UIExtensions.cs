/*
 * Stateless extension helpers for canvas groups, screen-space hit tests, vector components and
 * component lookups. Each works only on its arguments.
 */
using UnityEngine;

public static class UIExtensions
{
	public static void ToggleCanvasGroup(this CanvasGroup canvasGroup, bool on)
	{
		canvasGroup.alpha = on ? 1f : 0f;
		canvasGroup.interactable = on;
		// Turning a group off also stops interaction and raycast blocking, not just visibility.
		canvasGroup.blocksRaycasts = on;
	}

	public static bool RectTransformContainsScreenPoint(this Transform xfm, Vector3 screenPoint, Camera cam)
	{
		RectTransform rectTransform = xfm as RectTransform;
		if (rectTransform == null)
		{
			return false;
		}
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);
		// Corners 0 and 2 are bottom-left and top-right. A rotated rect is therefore tested by its
		// axis-aligned screen box, with edges inclusive.
		Vector2 min = RectTransformUtility.WorldToScreenPoint(cam, corners[0]);
		Vector2 max = RectTransformUtility.WorldToScreenPoint(cam, corners[2]);
		return screenPoint.x >= min.x && screenPoint.x <= max.x && screenPoint.y >= min.y && screenPoint.y <= max.y;
	}

	public static Vector3 SetAxis(this Vector3 vector, float value, FaceAxis axis)
	{
		// The axis value is used as a component index, and the vector is a copy, so callers must
		// use the return value.
		vector[(int)axis] = value;
		return vector;
	}

	public static Vector2Int TruncateVector2IntPos(this Vector3 position)
	{
		// The cast truncates toward zero, so (-1.7, 2.9) becomes (-1, 2).
		return new Vector2Int((int)position.x, (int)position.y);
	}

	public static T MakeSureReferenceIsSet<T>(this Component component, ref T reference) where T : Component
	{
		if (reference == null)
		{
			// Looks the component up only while the cached reference is null, then stores it in
			// the caller's field.
			reference = component.GetComponent<T>();
		}
		return reference;
	}
}
