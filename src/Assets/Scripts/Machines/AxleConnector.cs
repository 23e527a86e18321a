/*
 * Models the axle ports of one machine. Each port gets a Connector that records the remote port it
 * is tied to and registers itself with an AxleNetworkManager. ConnectionGroup holds torque demand
 * and production totals, machine counts and a list of connected machines, with connectionsRatio
 * set to production divided by demand. The sim fields and grid methods sit on the same object, and
 * gridInfo reads through the generic machine reference. Connectors are created in the constructor,
 * so each one knows its owner and index before any connect or disconnect call.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AxleConnector {
    public IDefinitionWithAxlePorts _axleNetworkDefinition;
    public Connector[] connectors;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AxleConnector(IDefinitionWithAxlePorts axleNetworkDefinition) {
        _axleNetworkDefinition = axleNetworkDefinition;
        // There is one Connector per port the definition reports; with zero ports the array is
        // empty. Port i's connector gets myPortIndex i, so connectors[i].myPortIndex == i holds
        // for every entry.
        connectors = new Connector[axleNetworkDefinition.GetNumAvailablePorts()];
        for (int i = 0; i < connectors.Length; i++) {
            connectors[i] = new Connector { owner = this, myPortIndex = i };
        }
    }

    public class Connector {
        public AxleConnector owner;
        public AxleNetworkManager manager;
        public int myPortIndex;
        /// <summary>
        /// -1 marks no connection. ConnectToAxlePortAtIndex sets it to the remote port index, and
        /// both disconnect paths put it back to -1.
        /// </summary>
        public int connectedPortIndex = -1;
        public Vector3Int coord;
        public Vector3Int direction;
        /// <summary>
        /// Starts at 1. DisconnectFromAxlePortsExternal resets it to 1 unless keepLength is true,
        /// while DisconnectFromAxlePorts leaves it unchanged.
        /// </summary>
        public int AxlePortLength = 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectToAxlePortAtIndex(AxleNetworkManager axleNetworkManager, int portIndex, int length, Vector3Int portCoord) {
            connectedPortIndex = portIndex;
            // Register receives this connector, the target cell and the length; this method does
            // not itself assign the manager field.
            axleNetworkManager.Register(this, portCoord, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisconnectFromAxlePorts() {
            // Uses the stored manager, so nothing is unregistered while manager is null; the
            // network refresh flag is always true on this path.
            manager?.Unregister(this, true);
            manager = null;
            connectedPortIndex = -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DisconnectFromAxlePortsExternal(AxleNetworkManager axleNetworkManager, bool refreshNetwork = true, bool keepLength = false) {
            // Unlike DisconnectFromAxlePorts, the caller names the manager here and can turn off
            // the network refresh.
            axleNetworkManager.Unregister(this, refreshNetwork);
            manager = null;
            connectedPortIndex = -1;
            if (!keepLength) {
                AxlePortLength = 1;
            }
        }
    }

    public struct ConnectionInfo
    {
        public Vector3Int connectionSpot;
        public GenericMachineInstanceRef connectedMachineRef;
        public int connectedMachinePortNumber;
        public int myPortIndex;
    }
    #region Connection Chain
    /// <summary>
    /// A struct holding a List reference: plain assignment copies the totals, but both copies then
    /// share one list. Clone gives the copy its own list.
    /// </summary>
    public struct ConnectionGroup {
        public float torqueDemand;
        public float torqueProduction;
        public int numberOfPowerConverters;
        public int numberOfWaterWheels;
        public List<GenericMachineInstanceRef> connectedMachines;
        public float connectionsRatio;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear() {
            torqueDemand = 0f;
            torqueProduction = 0f;
            numberOfPowerConverters = 0;
            numberOfWaterWheels = 0;
            // The list instance is emptied in place, not replaced. connectionsRatio is not reset
            // here, so UpdateConnectionsRatio must run again after the totals are refilled.
            connectedMachines?.Clear();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateConnectionsRatio() {
            // Float division: 30 production over 60 demand gives 0.5. Zero demand gives positive
            // infinity when production is positive and NaN when both are zero.
            connectionsRatio = torqueProduction / torqueDemand;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetEfficiencyMultiplier(float powerRatio) => 1;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConnectionGroup Clone() {
            return new ConnectionGroup() { 
                torqueDemand = torqueDemand,
                torqueProduction = torqueProduction,
                numberOfPowerConverters = numberOfPowerConverters,
                numberOfWaterWheels = numberOfWaterWheels,
                connectedMachines = connectedMachines != null ? new List<GenericMachineInstanceRef>(connectedMachines) : null,
                connectionsRatio = connectionsRatio,
            };
        }
    }
    #endregion

    #region SimUpdate
    public GenericMachineInstanceRef genericInstRef;
    public bool hasRegisteredConnections;
    public ConnectionInfo[] connections;
    public bool needRefreshConnections;
    public int maxAxleExtensionAmount;
    public ConnectionGroup connectionGroup;
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate() { }
    #endregion

    #region Grid Updates
    /// <summary>
    /// Returns a reference, not a copy, so assigning to gridInfo or its fields writes into the
    /// storage that GetGridInfo hands back for genericInstRef.
    /// </summary>
    public ref GridInfo gridInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ref genericInstRef.GetGridInfo();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearConnections() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterForConnections() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePortReference(GenericMachineInstanceRef newMachineRef, int newPortNum, ref ConnectionInfo conn, bool performClear = true) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePortReference(GenericMachineInstanceRef newMachineRef, int newPortNum, int myPortIndex, bool performClear = true) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshConnections() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckConnectionState(ref ConnectionInfo conn) { }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateConnectionGroup() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TraverseConnectionChain(GenericMachineInstanceRef machine, int portIndex) {
    }

    #endregion
}
