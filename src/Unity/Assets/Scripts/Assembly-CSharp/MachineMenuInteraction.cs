/*
 * Interactable that passes its machine reference to each UI menu's TryOpen and remembers a menu
 * that reports itself open; its HUD prompt text is the serialized object type string.
 */
using UnityEngine;

public partial class MachineMenuInteraction : MonoBehaviour, IInteractable
{
	[SerializeField]
	public MachineBasedLogisticsObject _logisticsObject;

	[SerializeField]
	public string _objectType;

	public GenericMachineInstanceRef _machineRefOverride;

	public UIMenu cachedMenu;

	public GenericMachineInstanceRef myMachineRef => _machineRefOverride;

	public string interactButtonPromptOverride => _objectType;

	/// <summary>
	/// This is virtual, and showHudPrompt reads it, so an override changes both interaction and
	/// prompt visibility.
	/// </summary>
	public virtual bool interactable => myMachineRef.IsValid();

	public bool showHudPrompt => interactable;

	public void Interact()
	{
		foreach (UIMenu menu in UIMenuManager.menus)
		{
			menu.TryOpen(myMachineRef);
			// When several menus report open, cachedMenu ends up as the last one in the list; when
			// none does, it keeps its previous value.
			if (menu.isOpen)
			{
				cachedMenu = menu;
			}
		}
	}
}
