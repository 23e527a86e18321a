/*
 * Holds the images, canvas groups and labels of one radial menu button, and maps the first
 * player's primary UI stick to a button index around the ring.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
public class RadialMenuButtonUI : MonoBehaviour
{
	[SerializeField]
	public Image ringSection;
	[SerializeField]
	public Image ringSectionSelected;
	[SerializeField]
	public Image ringSectionHovering;
	[SerializeField]
	public CanvasGroup selectedGroup;
	[SerializeField]
	public CanvasGroup hoveringGroup;
	[SerializeField]
	public Transform iconPivot;
	[SerializeField]
	public Image resourceIcon;
	[SerializeField]
	public TextMeshProUGUI resourceName;
	public float arcSpacing;
	public bool _isHighlighted;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int GetStickSelection(float joystickThreshold, int numButtons)
	{
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
		Vector2 stick = new Vector2(player.GetAxis(RewiredConsts.Action.UI_Horizontal_Primary), player.GetAxis(RewiredConsts.Action.UI_Vertical_Primary));
		if (stick.magnitude < joystickThreshold || numButtons == 0)
		{
			return -1;
		}
		// Atan2(x, y) measures clockwise from straight up, and Repeat folds negatives into 0..360;
		// e.g. stick (-1, 0) gives -90, then 270, and with 4 buttons 270 / 90 = sector 3.
		float angle = Mathf.Repeat(Mathf.Atan2(stick.x, stick.y) * Mathf.Rad2Deg, 360f);
		// The modulo keeps the index within 0..numButtons-1.
		return Mathf.FloorToInt(angle / (360f / numButtons)) % numButtons;
	}
}
