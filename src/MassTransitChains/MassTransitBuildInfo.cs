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
        return ret;
    }

    public override string ToString() {
        return "Mass Transit Build Info: " + worldPos + ", " + rotation;
    }
}
