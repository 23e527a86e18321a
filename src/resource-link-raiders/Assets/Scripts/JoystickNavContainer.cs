using UnityEngine;

public class JoystickNavContainer : MonoBehaviour
{
	public int index;
}
