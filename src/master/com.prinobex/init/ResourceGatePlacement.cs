/*
 * Component on a pre-built machine, where RequireComponent makes Unity add a PreBuiltMachine. It
 * links that machine to a production terminal config, gated door configurations and menu
 * interactions. Its setup entry points take a generic machine, production terminal, repairable
 * elevator or resource gate reference.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[RequireComponent(typeof(PreBuiltMachine))]
public class ResourceGatePlacement : MonoBehaviour {
	public PreBuiltMachine prebuilt;
	public ProdTerminalConfig prodTerminalConfig;
	public List<GatedDoorConfiguration> configs;
	public List<MachineMenuInteraction> interactions;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnValidate() {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetupGateConfiguration(in GenericMachineInstanceRef newRef) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetupProductionTerminal(in MachineInstanceRef<ProductionTerminalInstance> newRef) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetupRepairableElevator(in MachineInstanceRef<RepairableElevatorInstance> newRef) {}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetupResourceGate(in MachineInstanceRef<ResourceGateInstance> newRef) {}
}
