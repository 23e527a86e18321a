/*
 * Drives one main-menu entry's look. Init wires the mouse callbacks into the MouseInteraction base
 * and sets the resting colours. Select then swaps the highlight canvas groups and text colour,
 * while grayed-out entries keep their gray look whatever their selection state.
 */
using System;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuItem : MouseInteraction
{
	[SerializeField]
	public CanvasGroup selectionGroup;

	[SerializeField]
	public CanvasGroup grayedOutSelectionGroup;

	[SerializeField]
	public TextMeshProUGUI itemText;

	[SerializeField]
	public Color selectedColor;

	[SerializeField]
	public Color unselectedColor;

	[SerializeField]
	public Color grayedOutColor;

	public bool _selected;

	public bool grayOut;

	public bool selected
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _selected;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Init(bool grayOut = false, Action mouseEnterCallback = null, Action mouseExitCallback = null, Action mouseClickCallback = null)
	{
		// Null callbacks are passed through unchanged, so an entry created with defaults reacts to
		// no mouse events.
		base.mouseEnterCallback = mouseEnterCallback;
		base.mouseExitCallback = mouseExitCallback;
		base.mouseLeftClickCallback = mouseClickCallback;
		this.grayOut = grayOut;
		selectionGroup.alpha = 0f;
		// A grayed-out entry starts with its gray highlight fully shown; a normal one starts with
		// both highlights hidden.
		if (grayOut)
		{
			itemText.color = grayedOutColor;
			grayedOutSelectionGroup.alpha = 1f;
		}
		else
		{
			itemText.color = unselectedColor;
			grayedOutSelectionGroup.alpha = 0f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Select(bool selected)
	{
		_selected = selected;
		// The selected flag is always stored, but for grayed-out entries only the gray highlight
		// is kept visible and the text colour is not changed.
		if (!grayOut)
		{
			if (selected)
			{
				selectionGroup.alpha = 1f;
				grayedOutSelectionGroup.alpha = 0f;
				itemText.color = selectedColor;
			}
			else
			{
				selectionGroup.alpha = 0f;
				grayedOutSelectionGroup.alpha = 0f;
				itemText.color = unselectedColor;
			}
		}
		else
		{
			grayedOutSelectionGroup.alpha = 1f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateText(string newText)
	{
		itemText.text = newText;
	}
}
