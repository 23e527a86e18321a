using System.Collections.Generic;
using UnityEngine;

public class PowerGeneratorBuilder : MachineInstanceDefaultBuilder
{
	public PowerGeneratorDefinition myDef => (PowerGeneratorDefinition) curBuilderInfo;

	private bool foundAxlePort;

	/// <summary>
	/// Only crank-driven generators are snapped. Each update reads the hologram position, adjusts
	/// it and writes it back.
	/// </summary>
	public override void OnUpdate()
	{
		// Only adjust the transform for crank generators, they are the ones with axle ports.
		if (!myDef.isCrankDriven) { return; }

		Vector3 pos = myHolo.transform.position;
		TryAlignAxlePort(ref pos);

		myHolo.transform.position = pos;
	}

	/// <summary>
	/// A crank-driven generator qualifies. A water wheel qualifies only when this definition allows
	/// at most one axle extension.
	/// </summary>
	public bool ValidMachineToCheckAxlePortAlignmentWith(GenericMachineInstanceRef foundMachine, int currentExtension)
	{
		if (foundMachine.typeIndex == MachineTypeEnum.PowerGenerator)
		{
			ref PowerGeneratorInstance foundGenerator = ref foundMachine.GetTyped<PowerGeneratorInstance>();
			return (foundGenerator.myDef.isCrankDriven);
		} 

		return (foundMachine.typeIndex == MachineTypeEnum.WaterWheel) && (myDef.maxAxleExtensionAmount == 1);
	}

	/// <summary>
	/// Aligns against the ports of the machine that LastRef() returns. It does nothing when that
	/// machine has no axle port list.
	/// </summary>
	public void TryAlignAxlePort(ref Vector3 placementPosition)
	{
		GenericMachineInstanceRef targetMachine = MachineManager.instance.GetMachineList<PowerGeneratorInstance, PowerGeneratorDefinition>(MachineTypeEnum.PowerGenerator).LastRef();
		GridInfo targetGridInfo = targetMachine.GetGridInfo();
		if (targetGridInfo.axlePortConnections == null) { return; }
		AlignPosition(ref placementPosition, ref targetGridInfo, ref targetMachine);
	}

	/// <summary>
	/// GetAxlePort writes foundAxlePort, so it must run before the check below. The method returns
	/// true only when it snaps to the anchor. With no port found, it returns false and leaves the
	/// position unchanged.
	/// </summary>
	public bool AlignPosition(ref Vector3 placementPosition, ref GridInfo gridInfo, ref GenericMachineInstanceRef targetMachine, bool closestPort = true)
	{
		AxlePortConnection nearestPort = GetAxlePort(ref gridInfo, placementPosition, closestPort);
		if (!foundAxlePort) { return false; }

		// If we are too close to the one we are following snap it using the relative anchor.
		// Relative anchors mean we can do this trickery.
		if (Vector3.Distance(placementPosition, nearestPort.port.gridCenter) <= 0.1f)
		{
			placementPosition = targetMachine.GetGridInfo().GetOuterRadialGeoRelativeAnchor(nearestPort.port.GetGridRelativeAnchor(gridInfo.worldGridPosition), nearestPort.port.gridDims, gridInfo.outerRadius);
			return true;
		}
		else 
		{
			// No snap, just move the object xz cord to match that port, use to currently selected height (Y).
			placementPosition.x = nearestPort.port.gridCenter.x;
			placementPosition.z = nearestPort.port.gridCenter.z;

			return false;
		}
	}

	/// <summary>
	/// Only Input ports are considered, and ports within grid distance 1 of the hologram are
	/// skipped. Because the comparison is &lt;=, ties go to the later port. When closestPort is
	/// false, a port is taken only if ValidMachineToCheckAxlePortAlignmentWith is false for its
	/// machine. With no match, a default AxlePortConnection is returned and foundAxlePort stays
	/// false.
	/// </summary>
	public AxlePortConnection GetAxlePort(ref GridInfo targetGridInfo, Vector3 targetPosition, bool closestPort)
	{
		AxlePortConnection nearestPort = new AxlePortConnection();
		foundAxlePort = false;
		ref List<AxlePortConnection> targetPorts = ref targetGridInfo.axlePortConnections;
		int targetPortCount = targetPorts.Count;

		for (int i = 0; i < targetPortCount; i++)
		{
			AxlePortConnection port = targetPorts[i];

			// Can't have them directly attatch to the port.
			if (GridDataHashless.GridDistance(port.port.gridCenter, myHolo.transform.position) <= 1) 
			{
				continue; 
			}
			
			if (port.interactDir != InOutEnum.Input) { continue; }

			if (!foundAxlePort || GridDataHashless.GridDistance(port.port.gridCenter, targetPosition) <= GridDataHashless.GridDistance(nearestPort.port.gridCenter, targetPosition))
			{
				// If this is true we are either looking for the closestPort or it is off limits.
				if (closestPort || !ValidMachineToCheckAxlePortAlignmentWith(port.connectedMachine, port.connectedMachine.GetTyped<PowerGeneratorInstance>().gridInfo.axleCount))
				{
					nearestPort = port;
					foundAxlePort = true;
				}
				else
				{
					// The port was off limits and we are looking for a new one.
					continue;
				}
			}
		}

		return nearestPort;
	}
}
