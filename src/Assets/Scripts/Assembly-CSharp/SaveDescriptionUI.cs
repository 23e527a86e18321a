/*
 * Displays one save's metadata, namely play time, date, version and file name, and shows
 * highlighting by swapping two background colours. Select and Deselect change only labelBackground
 * and detailBackground. The text colours, the invalid-save mask and colours, and the
 * mouse-and-keyboard or controller canvas groups are configured fields that these two methods
 * leave alone.
 */
using System;
using System.Collections.Generic;
using Mirror;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public class SaveDescriptionUI : MouseInteraction
{
	[SerializeField]
	public TextMeshProUGUI playtimeText;
	[SerializeField]
	public TextMeshProUGUI saveDateText;
	[SerializeField]
	public TextMeshProUGUI version;
	[SerializeField]
	public TextMeshProUGUI fileName;
	[SerializeField]
	public Image labelBackground;
	[SerializeField]
	public Image detailBackground;
	[SerializeField]
	public Color labelColor;
	[SerializeField]
	public Color detailColor;
	[SerializeField]
	public Color labelBackgroundColor;
	[SerializeField]
	public Color detailBackgroundColor;
	[SerializeField]
	public Color labelHighlightColor;
	[SerializeField]
	public Color detailHighlightColor;
	[SerializeField]
	public Color labelHighlightBackgroundColor;
	[SerializeField]
	public Color detailHighlightBackgroundColor;
	public RectTransform xfm;
	[Header("Invalid Save Version Messaging")]
	[SerializeField]
	public List<TextMeshProUGUI> tmpsToRecolor;
	[SerializeField]
	public CanvasGroup invalidSaveMask;
	[SerializeField]
	public Color validSaveColor;
	[SerializeField]
	public Color invalidSaveColor;
	[Space(10f)]
	[SerializeField]
	public List<CanvasGroup> mkbCanvasGroups;
	[SerializeField]
	public List<CanvasGroup> controllerCanvasGroups;
	public float defaultXPos;
	public SaveState.SaveMetadata mySave;
	public Action xButtonCallback;
	public bool hasSetup;
	public bool useController;

	/// <summary>
	/// Assigns the highlight colours to both backgrounds; repeating the call changes nothing.
	/// </summary>
	public void Select()
	{
		labelBackground.color = labelHighlightBackgroundColor;
		detailBackground.color = detailHighlightBackgroundColor;
	}

	/// <summary>
	/// Restores the normal background colours only; text colours are not reset here.
	/// </summary>
	public void Deselect()
	{
		labelBackground.color = labelBackgroundColor;
		detailBackground.color = detailBackgroundColor;
	}
}
