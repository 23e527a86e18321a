/*
 * Arrow button: Set stores the left-click callback, and ToggleHighlight sets the highlight group's
 * alpha to 1 or 0.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TechTreeMouseArrows : MouseInteraction
{
	public void Set(Action clickCallback)
	{
		base.mouseLeftClickCallback = clickCallback;
	}

	public void ToggleHighlight(bool on)
	{
		this.highlight.alpha = Convert.ToInt32(on);
	}

    [SerializeField]
    public CanvasGroup highlight;
}
