/*
 * Build request for one high voltage cable: its start and end connections, the instance built from
 * them and its chunk ref. Each connection setter resets the network ref to the processing index
 * and the chunk ref to the null chunk. The grid overloads turn a position relative to the grid
 * into a port connection. UpdateMachineData copies both connections into machineInst.
 */
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;


[System.Serializable]
public class HvcBuildInfo : SimpleBuildInfo
{
    public MessagableHVCPortConnection startConnection;
    public MessagableHVCPortConnection endConnection;
    public HighVoltageCableInstance machineInst;
    public ChunkRef containingChunkRef;
    
    public override BuilderInfo.BuilderType builderType
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => BuilderInfo.BuilderType.HighVoltageCableBuilder;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkBuildInfo Clone()
    {
        // Shallow copy: fields holding reference types are shared between the clone and the
        // original.
        return (HvcBuildInfo)MemberwiseClone();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStartConnection(Vector3Int cableAttachPos, int yawRot)
    {
        machineInst.commonInfo.containingNetworkRef = NetworkMapShared.ProcessingIdx;
        containingChunkRef = ChunkRef.NullChunk;
        // The attach position is offset by the grid bounds' array position. For example,
        // (100,0,100) plus (2,1,3) gives (102,1,103).
        this.SetStartConnection(HVCPortConnection.DEBUG_InitWithGrid(WorldManager.instance.gridBounds.GetIntPosInGridArr()+cableAttachPos, yawRot));
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetStartConnection(HVCPortConnection targetPort)
    {
        machineInst.commonInfo.containingNetworkRef = NetworkMapShared.ProcessingIdx;
        containingChunkRef = ChunkRef.NullChunk;
        startConnection = new MessagableHVCPortConnection(targetPort);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetEndConnection(Vector3Int cableAttachPos, int yawRot)
    {
        machineInst.commonInfo.containingNetworkRef = NetworkMapShared.ProcessingIdx;
        containingChunkRef = ChunkRef.NullChunk;
        this.SetEndConnection(HVCPortConnection.DEBUG_InitWithGrid(WorldManager.instance.gridBounds.GetIntPosInGridArr()+cableAttachPos, yawRot));
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetEndConnection(HVCPortConnection targetPort)
    {
        machineInst.commonInfo.containingNetworkRef = NetworkMapShared.ProcessingIdx;
        containingChunkRef = ChunkRef.NullChunk;
        endConnection = new MessagableHVCPortConnection(targetPort);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateMachineData()
    {
        // Needed before machineInst is used, because the setters only change the serializable
        // connections.
        machineInst.startConn = startConnection.AsHvcPortConnection();
        machineInst.endConn   = endConnection.AsHvcPortConnection();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"startConnection: {startConnection}\tendConnection: {endConnection}";
    }
}
