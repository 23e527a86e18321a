using UnityEngine;

public class InputWaitComponent : MonoBehaviour
{
	public enum InputWaitType
	{
		Cancel
	}

	public InputWaitType inputWaitType;
}
