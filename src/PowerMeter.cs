/*
 * Shows or hides the meter by switching its own GameObject active or inactive.
 */
using UnityEngine;

public class PowerMeter : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
