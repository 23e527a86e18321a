/*
 * Shows a toolbar lock icon that reflects the player's primary or secondary toolbar lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolbarLockUI : MouseInteraction
{
	[SerializeField]
	public Image lockImage;

	[SerializeField]
	public Sprite lockedSprite;

	[SerializeField]
	public Sprite unlockedSprite;

	public void Refresh()
	{
		ToolbarUI toolbarUI = base.GetComponentInParent<ToolbarUI>();
		if (toolbarUI == null || Player.instance == null)
		{
			return;
		}
		// Only the instance registered as `primaryLockUI` reads the primary lock; every other
		// instance reads the secondary lock.
		bool locked = toolbarUI.primaryLockUI == this ? Player.instance.toolbar.primaryLocked : Player.instance.toolbar.secondaryLocked;
		this.lockImage.sprite = locked ? this.lockedSprite : this.unlockedSprite;
	}
}
