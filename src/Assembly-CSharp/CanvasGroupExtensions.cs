/*
 * Extension methods that fully hide or show a CanvasGroup, changing alpha, interactivity and
 * raycast blocking together with the GameObject's active state. Enable activates the object first
 * and then restores the group values.
 */
using UnityEngine;

public static class CanvasGroupExtensions
{
	public static void DisableAndInactivate(this CanvasGroup canvasGroup)
	{
		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
		canvasGroup.gameObject.SetActive(false);
	}

	public static void EnableAndActivate(this CanvasGroup canvasGroup)
	{
		canvasGroup.gameObject.SetActive(true);
		canvasGroup.alpha = 1f;
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;
	}
}
