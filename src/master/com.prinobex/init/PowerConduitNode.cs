/*
 * Serializable pair of a machine reference and a power network number.
 */
using System;

[Serializable]
public struct PowerConduitNode {
	public GenericMachineInstanceRef machineRef;
	public int powerNetwork;
}
