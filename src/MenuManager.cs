/*
 * Gives global access to one MenuManager, whose properties hand back the main menu and pause menu
 * singletons. The getter creates a host GameObject when no instance exists, and Awake makes the
 * awakened component the instance.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
	public static MenuManager _instance;

	public static MenuManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MenuManager").AddComponent<MenuManager>();
			}
			return _instance;
		}
	}

	public MainMenuUI mainMenu
	{
		get
		{
			return MainMenuUI.instance;
		}
	}

	public PauseMenuController pauseMenu
	{
		get
		{
			return PauseMenuController.instance;
		}
	}

	public void Awake()
	{
		_instance = this;
	}
}
