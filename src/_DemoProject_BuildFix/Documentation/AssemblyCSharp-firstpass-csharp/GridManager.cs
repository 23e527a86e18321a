using Mirror;
using PropStreaming;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using static GridManager;

[AddComponentMenu("Managers/Grid Manager", 100)]
public class GridManager : MonoBehaviour
{
    public const int DEFAULT_WATER_CLEARANCE = 5;

    [NonSerialized]
    public int _startingChunk;
    [NonSerialized]
    public int _xNumChunks;
    [NonSerialized]
    public int _yNumChunks;
    [NonSerialized]
    public int _zNumChunks;
    public ChunkGridData[] chunkDatas;
    public Dictionary<GenericMachineInstanceRef, GridBuildData> objToCoords;
    public ZoneRange[] protectedRangeCoords;
    public int numProtectedRangeCoords;
    public PropInstanceVoxelLookup coordToFrill;
    public bool updatedPlayerVoxels;
    public HashSet<Vector3Int> playerVoxels;
    public readonly HashSet<Vector3Int> _cachedPlayerVoxelsChanges = new HashSet<Vector3Int>();
    public List<Vector3Int> _customFootprintCoords = new List<Vector3Int>();
    public const int PROTECTION_VOXEL_GROUP_THRESHOLD = 4;
    public const int BUILD_OVER_FRILL_HARDNESS_THRESHOLD = 1;

    public struct ZoneRange
    {
        public int ax;
        public int ay;
        public int az;
        public int bx;
        public int by;
        public int bz;
    }

    public struct ChunkGridData
    {
        public Dictionary<ushort, int> coordClearanceCheck;
        public Dictionary<ushort, GenericMachineInstanceRef> coordToObj;
        public Dictionary<ushort, HashSet<MachineInstanceRef<InserterInstance>>> inserterConnections;
        public HashSet<ushort> protectedIndividualCoords;
        public HashSet<ushort> waterCoords;
        public Dictionary<ushort, int> coordToObstruction;
    }

    public struct GridBuildData
    {
        public int gridClearance;
        public Vector3Int minCoord;
        public Vector3Int maxCoord;
        public Vector3Int[] extraCoords;
        public bool usesModifyOperations;
        public ModifyOperationData[] modOperations;
    }
}
