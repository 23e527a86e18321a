/*
 * Serializable base for networked build actions, holding a machine id, grid position and rotation,
 * an integer box given as per-axis minimum and size, the world position, a power flag, the
 * selected hotbar index and a machine id list. Subclasses supply the builder type and Clone;
 * DataClone copies every field declared here onto another instance.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public abstract class NetworkBuildInfo : NetworkActionInfo {
    public uint machineId;
    public Vector3 posGrid;
    public Quaternion rotation = Quaternion.identity;
    public int rotationAmount;
    public int xMin;
    public int yMin;
    public int zMin;
    public int xSize;
    public int ySize;
    public int zSize;
    public Vector3 worldPos;
    public bool needsPowerToBuild;

    public abstract BuilderInfo.BuilderType builderType { get; }

    public abstract NetworkBuildInfo Clone();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DataClone(NetworkBuildInfo result) {
        result.machineId = machineId;
        result.posGrid = posGrid;
        result.rotation = rotation;
        result.rotationAmount = rotationAmount;
        result.xMin = xMin;
        result.yMin = yMin;
        result.zMin = zMin;
        result.xSize = xSize;
        result.ySize = ySize;
        result.zSize = zSize;
        result.worldPos = worldPos;
        result.needsPowerToBuild = needsPowerToBuild;
        result.playerSelectedHotBarIndex = playerSelectedHotBarIndex;
        // The array is duplicated so the copy can change its ids independently; a null list stays
        // null.
        result.machineIDs = machineIDs == null ? null : (uint[])machineIDs.Clone();
    }

    public int playerSelectedHotBarIndex;
    public uint[] machineIDs;
}
