/*
 * Button-like component that records which page content, root button and list element it belongs
 * to, and steps through UI levels. ResetButtons shows or hides every descendant button, inactive
 * ones included, while leaving itself untouched.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BasePseudoButton : MonoBehaviour
{
	public int playerActiveSlot = -1;

	public int uiLevel;

	public BasePseudoButton root;

	public PickerSceneListDataElement elementInfo;

	public UIPage.ContentID contentId;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ResetButtons(bool active)
	{
		BasePseudoButton[] buttons = GetComponentsInChildren<BasePseudoButton>(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			if (buttons[i] != this)
			{
				buttons[i].gameObject.SetActive(active);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetElementData(UIPage.ContentID newContentId, BasePseudoButton rootButton, PickerSceneListDataElement element)
	{
		contentId = newContentId;
		root = rootButton;
		elementInfo = element;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ProgressToNextUILevel(OnTapCallback callback)
	{
		// Each call raises uiLevel by one and remembers the tapped slot; playerActiveSlot stays at
		// -1 until the first call.
		uiLevel++;
		playerActiveSlot = callback.slot;
	}
}
