using UnityEngine;

public partial class InventoryInteraction : MonoBehaviour, IInteractable
{
	public MachineBasedLogisticsObject parentLogisticsObject;

	public GenericMachineInstanceRef _machineRefOverride;
}
