/*
 * A value type linking a conveyor to another machine through a generic machine reference plus a
 * connector index. Equality with another connection needs both to match, while comparing against a
 * bare reference checks only the machine. The port helpers treat the referenced machine as an
 * AssemblerInstance and return early when the reference is no longer valid.
 * PropagateConnectionState pushes an intake or output flag through ports that are connected to
 * each other.
 */
using System;
using UnityEngine;
using Mirror;
using Pumpkin.Conveyors;

[System.Serializable]
public struct ConveyorConnection : IEquatable<GenericMachineInstanceRef>, IEquatable<IMachineInstanceRef>, IEquatable<ConveyorConnection>
{
  /// <summary>
  /// The default value, with a default reference and connector index 0.
  /// </summary>
  public static readonly ConveyorConnection INVALID_REFERENCE;

  public GenericMachineInstanceRef machineRef;
  public int connectorIndex;
  public bool dontOutputToBelts;

  public ConveyorConnection(GenericMachineInstanceRef newMachineRef, int index = 0) : this()
  {
    machineRef = newMachineRef;
    connectorIndex = index;
  }

  public ConveyorConnection(MachineInstanceRef<ConveyorInstance> newMachineRef) : this()
  {
    machineRef = newMachineRef;
    connectorIndex = 0;
  }

  public void Set(in MachineInstanceRef<ConveyorInstance> newMachineRef)
  {
    machineRef = newMachineRef;
    connectorIndex = 0;
  }

  public void Set(in GenericMachineInstanceRef newMachineRef, int index = 0)
  {
    machineRef = newMachineRef;
    connectorIndex = index;
  }

  public ConveyorConnection(MachineInstanceRef<TransitDepotInstance> depotRef, Vector3Int connectionPoint) : this()
  {
    machineRef = depotRef;
    // Depots use a hash of the cell as the connector index, with unchecked overflow: cell (1,0,0)
    // gives 73856093. OnBuild computes the same hash from the depot's lookup point.
    connectorIndex = unchecked((connectionPoint.x * 73856093) ^ (connectionPoint.y * 19349663) ^ (connectionPoint.z * 83492791));
  }

  public ref T Get<T>() where T : struct, IMachineInstance<T>
  {
    return ref machineRef.GetTyped<T>();
  }
  public MachineInstanceRef<T> Cast<T>() where T : struct, IMachineInstance<T>
  {
    return machineRef.Cast<T>();
  }

  public bool IsConveyor()
  {
    return machineRef.IsConveyor();
  }

  public bool IsPort()
  {
    return machineRef.IsPort();
  }


  public void TryHandleIncomingFromConnectedOutputPort(float maxPos, ref ConveyorInstance belt)
  {
    if (!machineRef.IsValid())
    {
      // port is no longer valid, dont do anything...
      return;
    }
    ref var portInst = ref machineRef.GetTyped<AssemblerInstance>();
    ref readonly var portDef = ref portInst.GetDefCached();


    // gotta remove this restriction if this is a resource transport port
    if (portInst.takeInputsFromBelts)
    {
      Pumpkin.ProfilerManager.StartProfile();
      ConveyorFuncs.HandleToPort(portInst, portDef, machineRef, portInst.GetInputInventory());
      Pumpkin.ProfilerManager.EndProfile($"Conveyor to port input: {portDef.name} - {machineRef.index}");
    }
  }

  public bool TryHandleOutgoingIntoIntakePort(int resId, float offsetPos)
  {
    if (!machineRef.IsValid())
    {
      // port is no longer valid, dont move or do anything...
      return false;
    }
    ref var portInst = ref machineRef.GetTyped<AssemblerInstance>();
    if (portInst.dontOutputToBelts)
    {
      // we're a disabled intake port, return false and remove us...
      return false;
    }

    ref var portResState = ref portInst.GetInputInventory();
    // The resource leaves the belt only if HandleFromPort accepts it into the port's input
    // inventory.
    return ConveyorFuncs.HandleFromPort(machineRef, resId, portResState, offsetPos);
  }

  public void PropagateConnectionState(bool isIntakePort, MachineInstanceRef<ConveyorInstance> myRef)
  {
    if (!machineRef.IsValid())
      return;

    ref var portRef = ref machineRef.GetTyped<AssemblerInstance>();
    // An intake wants dontOutputToBelts false, so intake true with the flag already false returns
    // here; this early exit also stops the recursion below from looping back through ports it
    // already set.
    if (portRef.dontOutputToBelts == !isIntakePort)
      return; // already set


    // set the current port AND every port connected to it (predetermined)
    portRef.dontOutputToBelts = !isIntakePort;
    portRef.outputBeltRef = myRef;
    ref var conveyorRef = ref GlobalMachineManager.GetRef<SimpleMachineList<ConveyorInstance, ConveyorDefinition>>();
    // Recursion runs only when the port's index is below the conveyor list capacity, and only into
    // neighbours whose reference is still valid.
    if (machineRef.index < conveyorRef.Capacity)
    {
      // redundant way of checking if a machine is a conveyor
      foreach (var c in portRef.connections)
        if (c.machineRef.IsValid())
          c.PropagateConnectionState(isIntakePort, myRef);
    }
  }

  public bool IsValid()
  {
    return machineRef.Verify();
  }

  public bool Equals(ConveyorConnection other)
  {
    // Both the connector and the machine must match, so two links to one depot at different cells
    // differ.
    return connectorIndex == other.connectorIndex && machineRef == other.machineRef;
  }

  public bool Equals(GenericMachineInstanceRef other)
  {
    return machineRef == other;
  }

  public bool Equals(IMachineInstanceRef other)
  {
    return machineRef.Equals(other);
  }
}
