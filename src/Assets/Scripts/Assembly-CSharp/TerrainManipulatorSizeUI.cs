/*
 * Shows a radial menu for choosing a size option. The stick picks an index into `validOptions`,
 * and `SoftRefresh` shows that option's sprite and name, or clears both when the index is out of
 * range.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorSizeUI : UIMenu
{
	[SerializeField]
	public Image selectedImg;

	[SerializeField]
	public TextMeshProUGUI selectedName;

	[SerializeField]
	public RectTransform buttonParent;

	[SerializeField]
	public RadialMenuButtonUI radialButtonPrefab;

	public List<TerrainManipulatorMode.DimensionOption> validOptions = new List<TerrainManipulatorMode.DimensionOption>();

	public List<RadialMenuButtonUI> radialButtons = new List<RadialMenuButtonUI>();

	public float joystickThreshold = 0.64f;

	/// <summary>
	/// -1 means no size is selected.
	/// </summary>
	public int selectedIndex = -1;

	public override void ProcessInput()
	{
		int stickSelection = RadialMenuButtonUI.GetStickSelection(joystickThreshold, validOptions.Count);
		// A stick below the threshold leaves the current choice unchanged.
		if (stickSelection < 0)
		{
			return;
		}
		selectedIndex = stickSelection;
		SoftRefresh();
	}

	public override void SoftRefresh()
	{
		bool hasSelection = selectedIndex >= 0 && selectedIndex < validOptions.Count;
		selectedImg.sprite = hasSelection ? validOptions[selectedIndex].namedSprite.sprite : null;
		selectedName.text = hasSelection ? validOptions[selectedIndex].namedSprite.displayName : "";
	}
}
