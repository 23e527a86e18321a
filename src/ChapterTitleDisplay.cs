using UnityEngine;

public class ChapterTitleDisplay : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public float lastToggleTime;

	public void ShowMostRecent()
	{
		canvasGroup.alpha = 1f;
	}

	public void Hide()
	{
		canvasGroup.alpha = 0f;
	}
}
