/*
 * Shows activeCG or inactiveCG by setting one alpha to 1 and the other to 0, and skips any null
 * group.
 */
using UnityEngine;

public class ActiveStatus : MonoBehaviour
{
	[SerializeField] public CanvasGroup activeCG;
	[SerializeField] public CanvasGroup inactiveCG;

	public void SetActive(bool isActive)
	{
		if (activeCG != null)
		{
			activeCG.alpha = isActive ? 1f : 0f;
		}

		if (inactiveCG != null)
		{
			inactiveCG.alpha = isActive ? 0f : 1f;
		}
	}
}
