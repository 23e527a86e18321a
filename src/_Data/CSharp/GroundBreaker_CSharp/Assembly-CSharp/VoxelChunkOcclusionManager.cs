/*
 * Singleton component holding per-chunk visibility, audio-range and collider-range flags, the
 * three range distances and the grid width in chunks. Its queue of chunk indices, matching queue
 * of side flags and visited map fit a breadth-first search over chunks. It declares data only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class VoxelChunkOcclusionManager : MonoBehaviour
{
    /// <summary>
    /// Values are distinct bits starting at 2, so several sides can be OR'ed together even without
    /// a Flags attribute.
    /// </summary>
    public enum VisitingSide
    {
        None = 0,
        Front = 2,
        Back = 4,
        Right = 8,
        Left = 0x10
    }

    public struct ChunkOcclusionData
    {
        public Vector3 chunkCenter;
        public bool isVisible;
        public bool inVisibleRangeOfPlayer;
        public bool inAudibleRangeOfPlayer;
        public bool inCollidersRangeOfPlayer;
    }

    public float cameraRange;
    public float audioRange;
    public float collidersRange;
    public ChunkOcclusionData[] occlusionData;
    public int chunksPerRow;
    public int FORWARD_INDICES;
    public int BACK_INDICES;
    public int RIGHT_INDICES;
    public int LEFT_INDICES;
    public Vector3 chunkHalfSize;
    public static VoxelChunkOcclusionManager instance;
    [NonSerialized]
    public List<IVoxelChunkOccludable> subscribedOccludables;
    [NonSerialized]
    public bool hasInit;
    public Queue<int> searchQueue;
    public Queue<VisitingSide> visitingSideQueue;
    public Dictionary<int, VisitingSide> visitedChunks;
}
