/*
 * Shows a radial menu for choosing a terrain manipulator mode. `ProcessInput` turns the stick
 * direction into an index over `validMenuOptions`, and `SoftRefresh` shows the chosen option's
 * sprite and name.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorOptionsUI : UIMenu
{
	[Serializable]
	public class MenuOption
	{
		public TerrainManipulator.Mode mode;
		public NamedSprite namedSprite;
	}

	[SerializeField]
	public Image selectedImg;

	[SerializeField]
	public TextMeshProUGUI selectedName;

	[SerializeField]
	public RectTransform buttonParent;

	[SerializeField]
	public RadialMenuButtonUI radialButtonPrefab;

	[Space(10f)]
	[SerializeField]
	public List<MenuOption> menuOptions = new List<MenuOption>();

	public readonly List<MenuOption> validMenuOptions = new List<MenuOption>();

	public List<RadialMenuButtonUI> radialButtons = new List<RadialMenuButtonUI>();

	public float joystickThreshold = 0.64f;

	/// <summary>
	/// -1 means nothing is selected.
	/// </summary>
	public int selectedIndex = -1;

	public override void ProcessInput()
	{
		int stickSelection = RadialMenuButtonUI.GetStickSelection(joystickThreshold, validMenuOptions.Count);
		// A stick below the threshold keeps the previous selection rather than clearing it.
		if (stickSelection < 0)
		{
			return;
		}
		selectedIndex = stickSelection;
		SoftRefresh();
	}

	public override void SoftRefresh()
	{
		// An index outside `validMenuOptions` clears the sprite and name.
		bool hasSelection = selectedIndex >= 0 && selectedIndex < validMenuOptions.Count;
		selectedImg.sprite = hasSelection ? validMenuOptions[selectedIndex].namedSprite.sprite : null;
		selectedName.text = hasSelection ? validMenuOptions[selectedIndex].namedSprite.displayName : "";
	}
}
