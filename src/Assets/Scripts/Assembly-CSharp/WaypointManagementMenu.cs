/*
 * Menu for adding compass waypoints: while it is open, CompassUI is in adding mode, and its input
 * loop reacts to the menu back key.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class WaypointManagementMenu : UIMenu
{
	public static WaypointManagementMenu instance;

	public void Awake()
	{
		// The last instance to wake becomes the static instance.
		instance = this;
	}

	public override void Start()
	{
		base.Start();
	}

	public void Open()
	{
		CompassUI.adding = true;
	}

	/// <summary>
	/// Hides UIMenu.Close for calls made through this type: it only leaves adding mode and clears
	/// the focused machine, without transitioning out.
	/// </summary>
	public void Close()
	{
		WorldInteractionController.focusedMachine = null;
		CompassUI.adding = false;
	}

	public override void ProcessInput()
	{
		// The Rewired map is switched to menus even while the menu is closed or transitioning.
		if (RewiredUIWrapper.instance.controlMapCategory != RewiredUIWrapper.ControlMapCategory.Menus)
		{
			RewiredUIWrapper.instance.EnableMenuInputs();
		}
		if (!this.isOpen || this.inTransition)
		{
			return;
		}
		this.ProcessJoystick();
		this.ProcessButtonPresses();
	}

	public void ProcessJoystick()
	{
	}

	public void ProcessButtonPresses()
	{
		// The back key is ignored while the cursor is over UI; base.OnClose runs only the shared
		// close hook.
		if (!CursorManager.overUI)
		{
			if (KeybindingManager.instance.MenuBackKeyPressed())
			{
				base.OnClose(true);
			}
		}
	}

	public override void SoftRefresh()
	{
	}
}
