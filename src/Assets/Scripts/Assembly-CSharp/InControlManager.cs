/*
 * Creates the singleton lazily on a new GameObject. Unity's null check also catches a destroyed
 * instance, so a destroyed one is recreated. usingController starts false.
 */
using UnityEngine;

public class InControlManager : MonoBehaviour
{
	public static InControlManager _instance;

	public bool usingController;

	public static InControlManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("InControlManager").AddComponent<InControlManager>();
			}
			return _instance;
		}
	}
}
