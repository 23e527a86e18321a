/*
 * Carries the parameters of one mass transit build request, including cable chaining points and
 * cable ids and connections, and routes it to the MassTransitBuilder. Clone produces a copy whose
 * lists can be changed independently.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MassTransitBuildInfo : SimpleBuildInfo {
    public int overrideHeight;
    public Vector3Int cableStartPoint;
    public Vector3Int nextCableChainPoint;
    public bool useCableChain;

    public uint erasedCableId;
    public List<uint> cableIds;
    public List<uint> cableConnections;
    public List<bool> cableConnectionSides;
    public bool canSplit;
    public int Quantity;

    public override BuilderInfo.BuilderType builderType {get{ return BuilderInfo.BuilderType.MassTransitBuilder;}}
    public override NetworkBuildInfo Clone() {
        MassTransitBuildInfo ret = new MassTransitBuildInfo();
        ret.worldPos = worldPos;
        ret.rotation = rotation;
        ret.machineId = machineId;
        ret.cableStartPoint = cableStartPoint;
        ret.overrideHeight = overrideHeight;
        ret.nextCableChainPoint = nextCableChainPoint;
        ret.useCableChain = useCableChain;
        ret.erasedCableId = erasedCableId;
        // Each list is duplicated so the clone and the original can be edited separately; a null
        // list stays null.
        ret.cableIds = cableIds == null ? null : new List<uint>(cableIds);
        ret.cableConnections = cableConnections == null ? null : new List<uint>(cableConnections);
        ret.cableConnectionSides = cableConnectionSides == null ? null : new List<bool>(cableConnectionSides);
        ret.canSplit = canSplit;
        ret.Quantity = Quantity;
        return ret;
    }

    /// <summary>
    /// Only the position and rotation appear in the text.
    /// </summary>
    public override string ToString() {
        return "Mass Transit Build Info: " + worldPos + ", " + rotation;
    }
}
