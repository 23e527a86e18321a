/*
 * Holds static hotbar selection state and a carousel menu reference for the local controller,
 * which Awake registers.
 */
using System;
using UnityEngine;

public class WorldInteractionController : MonoBehaviour
{
	public static WorldInteractionController localController;

	public static int hotbarIndex;

	public static bool primaryHotbarActive = true;

	public static IUntypedMachineInstance focusedMachine;

	public static event Action OnEquipmentChange;

	public UIMenu carouselMenu;

	public WaypointManager waypointManager = new WaypointManager();

	public void Awake()
	{
		localController = this;
	}

	public void TryClearHotbar(int toolbar)
	{
		// Only the active toolbar is cleared: toolbar 0 when primary is active, otherwise 1. The
		// index becomes -1 and equipment listeners are notified.
		if (toolbar == (primaryHotbarActive ? 0 : 1))
		{
			hotbarIndex = -1;
			OnEquipmentChange?.Invoke();
		}
	}

	public void ToggleCarouselMenu(bool open, UIMenu menu)
	{
		// Closing clears the reference whatever menu is passed.
		this.carouselMenu = (open ? menu : null);
	}
}
