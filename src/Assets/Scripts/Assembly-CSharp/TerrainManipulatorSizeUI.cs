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

	public int selectedIndex = -1;
}
