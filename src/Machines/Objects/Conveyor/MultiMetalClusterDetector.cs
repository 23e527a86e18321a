/*
 * Runs a caller-supplied pathfinder from a conveyor and splits its result into a transit depot
 * reference and the remaining connections.
 */
using System;
using System.Collections.Generic;

public static class MultiMetalClusterDetector
{
  public static List<ConveyorConnection> CheckConnections(MachineInstanceRef<ConveyorInstance> instRef, Func<MachineInstanceRef<ConveyorInstance>, List<ConveyorConnection>> pathfinder, out MachineInstanceRef<TransitDepotInstance> depot)
  {
    // The pathfinder's own list is changed in place and returned.
    var connections = pathfinder(instRef);
    depot = MachineInstanceRef<TransitDepotInstance>.INVALID_REFERENCE;
    // Walks backward so RemoveAt skips nothing; with several depots, the one nearest the list
    // start ends up in depot.
    for (int i = connections.Count - 1; i >= 0; i--)
    {
      if (connections[i].machineRef.typeIndex == MachineTypeEnum.TransitDepot)
      {
        depot = connections[i].Cast<TransitDepotInstance>();
        connections.RemoveAt(i);
      }
    }
    return connections;
  }
}
