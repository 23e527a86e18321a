/*
 * Describes a chained transit build: machine locations in order, ending at the final depot, the
 * cable and machine ids placed along the chain, and the final depot's type and rotation. Clone
 * copies the lists into new ones.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MassTransitChainBuildInfo : NetworkBuildInfo {
    public uint startCableConnection; // Connection at moment of chain
    public uint finalCableConnection;
    public int initialRotation;
    public int finalDepotType;
    public int finalDepotRotation;
    public List<Vector3Int> machineLocations;  // last point is final depot, first point is pair with startCableConnection
    public List<uint> cableIds;
    public List<uint> machineIds;

    public override BuilderInfo.BuilderType builderType {get{ return BuilderInfo.BuilderType.MassTransitBuilder;}}
    public override NetworkBuildInfo Clone() {
        MassTransitChainBuildInfo ret = new MassTransitChainBuildInfo();
        ret.startCableConnection = startCableConnection;
        ret.finalCableConnection = finalCableConnection;
        // machineLocations, cableIds and machineIds must be non-null, since the List copy
        // constructor throws on null.
        ret.machineLocations = new List<Vector3Int>(machineLocations);
        ret.cableIds = new List<uint>(cableIds);
        ret.machineIds = new List<uint>(machineIds);
        ret.initialRotation = initialRotation;
        ret.finalDepotType = finalDepotType;
        ret.finalDepotRotation = finalDepotRotation;
        return ret;
    }

    public override string ToString() {
        // Needs at least one location; prints the first and the last.
        return "Mass Transit Chain Build Info: " + machineLocations[0] + ", " + machineLocations[machineLocations.Count - 1];
    }
}
