using UnityEngine;

public partial class MachineMenuInteraction : MonoBehaviour, IInteractable
{
	[SerializeField]
	public MachineBasedLogisticsObject _logisticsObject;

	[SerializeField]
	public string _objectType;

	public GenericMachineInstanceRef _machineRefOverride;
}
