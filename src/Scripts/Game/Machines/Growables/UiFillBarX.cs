using UnityEngine;

public class UiFillBarX : MonoBehaviour
{
	public float fillAmount;

	public void DestroySelf()
	{
		Destroy(gameObject);
	}
}
