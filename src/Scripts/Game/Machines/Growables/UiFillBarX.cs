/*
 * A component whose only behaviour is destroying its own GameObject on request.
 */
using UnityEngine;

public class UiFillBarX : MonoBehaviour
{
	public void DestroySelf()
	{
		Destroy(gameObject);
	}
}
