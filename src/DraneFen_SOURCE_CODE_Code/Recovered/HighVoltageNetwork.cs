/*
 * Groups the machines that share one high-voltage network id. The constructor creates only the
 * machine set; the stepper, accumulator, debug and cache collections stay null until assigned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Random = UnityEngine.Random;
[Serializable]
public class HighVoltageNetwork
{
	public enum ExpandMode
	{
		ExpandAndRegister,
		TrackConnections
	}

	public readonly int id;

	public HashSet<GenericMachineInstanceRef> machines;

	public List<MachineInstanceRef<VoltageStepperInstance>> voltageSteppers;

	public List<MachineInstanceRef<AccumulatorInstance>> accumulators;

	public List<GenericMachineInstanceRef> DEBUG_machines;

	public HashSet<GenericMachineInstanceRef> cachedMachineSet;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public HighVoltageNetwork(int id)
	{
		this.id = id;
		machines = new HashSet<GenericMachineInstanceRef>();
	}
}
