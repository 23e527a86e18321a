/*
 * Lazily created singleton that derives input modes from other managers. Keyboard mode means no
 * controller is in use, and each menu flag also needs an open menu. The back key is Escape, read
 * through the legacy Input API.
 */
using UnityEngine;

public class KeybindingManager : MonoBehaviour
{
	public static KeybindingManager _instance;

	public static KeybindingManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("KeybindingManager").AddComponent<KeybindingManager>();
			}
			return _instance;
		}
	}

	public bool keyboardModeActive
	{
		get
		{
			// Reading this can create the InControlManager object as a side effect.
			return !InControlManager.instance.usingController;
		}
	}

	public bool keyboardMenusActive
	{
		get
		{
			return this.keyboardModeActive && UIMenuManager.isInMenu;
		}
	}

	public bool controllerMenusActive
	{
		get
		{
			return !this.keyboardModeActive && UIMenuManager.isInMenu;
		}
	}

	public bool MenuBackKeyPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}
}
