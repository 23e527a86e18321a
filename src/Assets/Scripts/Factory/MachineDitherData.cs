/*
 * Stores the dither data for one machine category: a chunk-bucketed int map, plus per-entry dirty
 * flags and float2 dither values.
 */
using Buckets;
using Unity.Mathematics;

public class MachineDitherData
{
    public ChunkBuckets<int> chunkIndexToVoxelPositionToMapID = new ChunkBuckets<int>();
    public bool[] isDirty = new bool[0];
    public float2[] ditherValues = new float2[0];
}
