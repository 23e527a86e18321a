/*
 * Draws one toolbar index marker, primary or secondary. Its selected state drives its text colour,
 * connection colour and background visibility. Clicking a marker makes its toolbar the active
 * hotbar and updates both markers to match.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToolbarIndexUI : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI toolbarIndex;

	[SerializeField]
	public Color textSelectedColor;

	[SerializeField]
	public Color textUnselectedColor;

	[Space(10f)]
	[SerializeField]
	public Image navigationImage;

	[SerializeField]
	public Image connectionImage;

	[SerializeField]
	public Color connectionSelectedColor;

	[SerializeField]
	public Color connectionUnselectedColor;

	[Space(10f)]
	[SerializeField]
	public CanvasGroup toolbarIndexBGActiveGroup;

	[Space(10f)]
	[SerializeField]
	public RectTransform toolbarIndexBG;

	[SerializeField]
	public RectTransform toolbarNavigatorConnection;

	[Space(10f)]
	[SerializeField]
	public Vector2 minConnectionPosition;

	[SerializeField]
	public Vector2 maxConnectionPosition;

	[SerializeField]
	public Vector2 minBGPosition;

	[SerializeField]
	public Vector2 maxBGPosition;

	public bool _selected;

	/// <summary>
	/// The setter repaints immediately, so assigning the same value again still reapplies the
	/// colours.
	/// </summary>
	public bool selected
	{
		get
		{
			return this._selected;
		}
		set
		{
			this._selected = value;
			this.toolbarIndex.color = value ? this.textSelectedColor : this.textUnselectedColor;
			this.connectionImage.color = value ? this.connectionSelectedColor : this.connectionUnselectedColor;
			this.toolbarIndexBGActiveGroup.alpha = value ? 1f : 0f;
		}
	}

	/// <summary>
	/// Does nothing outside a `ToolbarUI`. Any marker that is not the primary one makes the
	/// secondary hotbar active. Both markers are set from the same flag, so exactly one ends up
	/// selected before the toolbar refreshes.
	/// </summary>
	public void OnClickIndex()
	{
		ToolbarUI toolbarUI = base.GetComponentInParent<ToolbarUI>();
		if (toolbarUI == null)
		{
			return;
		}
		WorldInteractionController.primaryHotbarActive = toolbarUI.primaryToolbarIndexUI == this;
		toolbarUI.primaryToolbarIndexUI.selected = WorldInteractionController.primaryHotbarActive;
		toolbarUI.secondaryToolbarIndexUI.selected = !WorldInteractionController.primaryHotbarActive;
		toolbarUI.UpdateSelection(false);
	}
}
