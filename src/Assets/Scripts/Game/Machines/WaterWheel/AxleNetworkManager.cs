/*
 * Links axle connectors into networks according to where their ports end. Each registered
 * connector is filed under its port key, which is its coord plus direction × (length − 1), and
 * connectors that share a key are joined. Register and Unregister flood-fill from the change and
 * write the network's summed torque and member count to every member. The other methods are
 * neighbor and port-count queries over the same map.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AxleNetworkManager
{
    public struct InternalPortInfo
    {
        public int totalNumInternalConnectorPorts;
    }

    /// <summary>
    /// Each key is a port end coordinate, and its list holds every connector ending there, possibly
    /// from several owners.
    /// </summary>
    public readonly Dictionary<Vector3Int, List<AxleConnector.Connector>> ports = new Dictionary<Vector3Int, List<AxleConnector.Connector>>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializeAxleChild<T>(ref AxleConnector axleConnector, GridInfo gridInfo, int portIndex, int length) where T : IDefinitionWithAxlePorts
    {
        // Directions point away from the box center. gridMin (0,0,0) and gridMax (2,0,0) give
        // center (1,0,0), so a port at (2,0,0) gets direction (1,0,0).
        Vector3 center = (Vector3)(gridInfo.gridMin + gridInfo.gridMax) * 0.5f;
        int i = 0;
        foreach (Vector3Int coord in axleConnector._axleNetworkDefinition.GetAxlePortSetCoordinates(gridInfo))
        {
            // Connectors pair with port coordinates by position, so connectors needs at least as
            // many entries as there are coordinates.
            AxleConnector.Connector connector = axleConnector.connectors[i];
            connector.direction = VectorUtils.V3ToV3Int(((Vector3)coord - center).normalized);
            // Only the connector at portIndex looks up a neighbor and takes the given length,
            // raised to at least 1. Every other connector gets -1 and length 1.
            connector.ConnectToAxlePortAtIndex(this, i == portIndex ? GetNeighborPortIndex(connector, coord) : -1, i == portIndex ? Mathf.Max(length, 1) : 1, coord);
            i++;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Register(AxleConnector.Connector connector, Vector3Int coord, int length)
    {
        connector.manager = this;
        connector.coord = coord;
        connector.AxlePortLength = length;
        // Coord (5,0,0), direction (1,0,0) and length 3 give key (7,0,0); length 1 keys a
        // connector at its own coord.
        Vector3Int portCoord = coord + connector.direction * (length - 1);
        if (!ports.TryGetValue(portCoord, out List<AxleConnector.Connector> list))
        {
            list = new List<AxleConnector.Connector>();
            ports[portCoord] = list;
        }
        list.Add(connector);
        RefreshNetwork(connector);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Unregister(AxleConnector.Connector connector, bool refreshNetwork)
    {
        // The key is rebuilt from the stored fields, so they must not change after Register;
        // otherwise the connector is not found and nothing happens.
        Vector3Int portCoord = connector.coord + connector.direction * (connector.AxlePortLength - 1);
        if (!ports.TryGetValue(portCoord, out List<AxleConnector.Connector> list) || !list.Remove(connector))
            return;
        connector.owner.connectionGroup.Clear();
        if (refreshNetwork)
        {
            // Each remaining connector at the port starts its own refresh, so a network reachable
            // from several of them is recomputed once per start.
            foreach (AxleConnector.Connector neighbor in list)
                RefreshNetwork(neighbor);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AxleConnector.Connector FindNeighbor(AxleConnector.Connector connector, Vector3Int coord, int min, int max, out int length)
    {
        // Probing starts at max(min, 1), so min 0 and max 3 test offsets 0, 1 and 2. The first
        // connector from another owner wins and its probe length is returned. With no match, the
        // method returns null with length 0.
        for (length = Mathf.Max(min, 1); length <= max; length++)
        {
            if (ports.TryGetValue(coord + connector.direction * (length - 1), out List<AxleConnector.Connector> list))
            {
                foreach (AxleConnector.Connector other in list)
                {
                    if (other.owner != connector.owner)
                        return other;
                }
            }
        }
        length = 0;
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasNeighbor(AxleConnector.Connector connector, Vector3Int coord, int min, int max, out int length)
    {
        return FindNeighbor(connector, coord, min, max, out length) != null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasNeighbor(GridInfo gridInfo, BuilderInfo.Type myType, BuilderInfo.Type neighborType, out int portIndex, out int length)
    {
        foreach (KeyValuePair<Vector3Int, List<AxleConnector.Connector>> port in ports)
        {
            Vector3Int c = port.Key;
            // The box is widened by one cell in x and z but not in y. The first nonempty port in
            // dictionary order supplies the index of its first connector.
            if (port.Value.Count > 0 && c.x >= gridInfo.gridMin.x - 1 && c.x <= gridInfo.gridMax.x + 1 && c.y >= gridInfo.gridMin.y && c.y <= gridInfo.gridMax.y && c.z >= gridInfo.gridMin.z - 1 && c.z <= gridInfo.gridMax.z + 1)
            {
                portIndex = port.Value[0].myPortIndex;
                length = 1;
                return true;
            }
        }
        portIndex = -1;
        length = 0;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetNeighborPortIndex(AxleConnector.Connector connector, Vector3Int coord)
    {
        AxleConnector.Connector neighbor = FindNeighbor(connector, coord, connector.owner._axleNetworkDefinition.PortLengthMin, connector.owner._axleNetworkDefinition.PortLengthMax, out _);
        return neighbor != null ? neighbor.myPortIndex : -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public InternalPortInfo GetAxlePortInternalDirty(GridInfo gridInfo)
    {
        InternalPortInfo info = new InternalPortInfo();
        foreach (KeyValuePair<Vector3Int, List<AxleConnector.Connector>> port in ports)
        {
            Vector3Int c = port.Key;
            // Here the bounds are inclusive and not widened, and every connector at a matching key
            // is counted.
            if (c.x >= gridInfo.gridMin.x && c.x <= gridInfo.gridMax.x && c.y >= gridInfo.gridMin.y && c.y <= gridInfo.gridMax.y && c.z >= gridInfo.gridMin.z && c.z <= gridInfo.gridMax.z)
                info.totalNumInternalConnectorPorts += port.Value.Count;
        }
        return info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshNetwork(AxleConnector.Connector start)
    {
        HashSet<AxleConnector> members = new HashSet<AxleConnector>();
        Stack<AxleConnector> toVisit = new Stack<AxleConnector>();
        toVisit.Push(start.owner);
        while (toVisit.Count > 0)
        {
            AxleConnector axle = toVisit.Pop();
            // Add returns false for an owner already visited, which stops the walk on cycles.
            if (!members.Add(axle))
                continue;
            foreach (AxleConnector.Connector connector in axle.connectors)
            {
                if (connector.manager == null)
                    continue;
                // Looking up the connector's own key reaches every owner with a connector ending
                // at the same coordinate, including this owner.
                if (ports.TryGetValue(connector.coord + connector.direction * (connector.AxlePortLength - 1), out List<AxleConnector.Connector> list))
                {
                    foreach (AxleConnector.Connector other in list)
                        toVisit.Push(other.owner);
                }
            }
        }
        // Members producing 2, 0 and 3 give every member torqueProduction 5 and
        // numberOfWaterWheels 3.
        float torqueProduction = 0f;
        foreach (AxleConnector axle in members)
            torqueProduction += axle._axleNetworkDefinition.GetTorqueProduction();
        foreach (AxleConnector axle in members)
        {
            axle.connectionGroup.torqueProduction = torqueProduction;
            axle.connectionGroup.numberOfWaterWheels = members.Count;
        }
    }
}
