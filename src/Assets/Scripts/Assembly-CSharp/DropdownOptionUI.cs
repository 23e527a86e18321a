/*
 * Shows one option's text and, through the inherited MouseInteraction left-click callback, runs a
 * supplied action when clicked.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.CompilerServices;
public class DropdownOptionUI : MouseInteraction
{
	public TextMeshProUGUI text;
	public RectTransform rXfm;
	public CanvasGroup highlight;

	public void Init(string entry, GameObject owner, System.Action clickCallback)
	{
		text.SetText(entry);
		mouseLeftClickCallback = clickCallback;
	}
}
