/*
 * Interactable that offers its machine reference to every registered UI menu, and is interactable
 * and prompted only while that reference is valid.
 */
using UnityEngine;

public partial class InventoryInteraction : MonoBehaviour, IInteractable
{
	public MachineBasedLogisticsObject parentLogisticsObject;

	public GenericMachineInstanceRef _machineRefOverride;

	public GenericMachineInstanceRef myMachineRef => _machineRefOverride;

	public string interactButtonPromptOverride => null;

	public bool interactable => myMachineRef.IsValid();

	public bool showHudPrompt => interactable;

	public void Interact()
	{
		// The loop does not stop early, so every menu gets the call even after one has opened.
		foreach (UIMenu menu in UIMenuManager.menus)
		{
			menu.TryOpen(myMachineRef);
		}
	}
}
