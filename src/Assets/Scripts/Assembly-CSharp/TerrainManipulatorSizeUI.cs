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

	public override void ProcessInput()
	{
		Rewired.Player player = ReInput.players.GetPlayer(0);
		Vector2 stick = new Vector2(player.GetAxis(RewiredConsts.Action.UI_Horizontal_Primary), player.GetAxis(RewiredConsts.Action.UI_Vertical_Primary));
		if (stick.magnitude < joystickThreshold || validOptions.Count == 0)
		{
			return;
		}
		float angle = Mathf.Repeat(Mathf.Atan2(stick.x, stick.y) * Mathf.Rad2Deg, 360f);
		selectedIndex = Mathf.FloorToInt(angle / (360f / validOptions.Count)) % validOptions.Count;
		SoftRefresh();
	}

	public override void SoftRefresh()
	{
		bool hasSelection = selectedIndex >= 0 && selectedIndex < validOptions.Count;
		selectedImg.sprite = hasSelection ? validOptions[selectedIndex].namedSprite.sprite : null;
		selectedName.text = hasSelection ? validOptions[selectedIndex].namedSprite.displayName : "";
	}
}
