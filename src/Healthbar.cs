/*
 * Component holding a health bar image, a target fill amount and a shared static fill rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{
	public static float fillRate = 0.01f;

	[SerializeField]
	public Image healthBar;

	public float targetFillAmount;

	public float GetTargetFillAmount()
	{
		return targetFillAmount;
	}
}
