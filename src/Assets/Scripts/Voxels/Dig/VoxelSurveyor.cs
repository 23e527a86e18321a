/*
 * Lazily created singleton that holds saved voxel state and level data. Its helpers turn a voxel
 * coordinate into a chunk number and an index inside that chunk.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelSurveyor : MonoBehaviour
{
    public static VoxelSurveyor _instance;

    public SaveState serializedState;

    public SavedVoxelDataCollection voxelData;

    public LevelData preloadedLevelData = new LevelData();

    public static VoxelSurveyor instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelSurveyor").AddComponent<VoxelSurveyor>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetChunkFromCoord(int x, int y, int z)
    {
        int size = SavedVoxelDataCollection.CHUNK_SIZE;
        // Chunks are ordered x fastest, then y, then z, offset by startingChunk. For a chunk size
        // of 16, (20,0,0) gives startingChunk + 1. Coordinates must be non-negative, since /
        // truncates toward zero.
        return voxelData.startingChunk + x / size + (y / size) * voxelData.xNum + (z / size) * voxelData.xNum * voxelData.yNum;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetIndexWithinChunk(int x, int y, int z)
    {
        int size = SavedVoxelDataCollection.CHUNK_SIZE;
        // Uses the same x-fastest order inside a chunk: for size 16, (20,1,0) gives 4 + 16 = 20.
        return x % size + (y % size) * size + (z % size) * size * size;
    }
}
