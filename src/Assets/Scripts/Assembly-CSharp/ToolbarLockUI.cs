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
}
