/*
 * Asset holding compressed voxel bytes plus one occlusion byte per chunk. The chunk count is
 * always taken from the length of occlusionFlags. ReadData gives a SavedVoxelDataCollection that
 * many empty chunk entries. CopyOcclusionFlags decodes each flag byte into an OcclusionChunkInfo.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Diagnostics;
using Voxeland5;
using Debug = UnityEngine.Debug;


[CreateAssetMenu(fileName = "CompressedVoxelData_", menuName = "Voxel Terrain/Compressed Voxel Data")]
public class CompressedVoxelData : ScriptableObject
{
    [SerializeField]
    [HideInInspector]
    public byte[] compressedData;

    [SerializeField]
    [Range(1, 30)]
    public int occlusionColumnSize;

    [SerializeField]
    public byte[] filledChunksData;

    [SerializeField]
    public byte[] occlusionFlags;

    public int numBytes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // 27000 bytes per chunk times the chunk count, so 8 chunks give 216000.
            return SavedVoxelDataCollection.NUM_BYTES_IN_CHUNK * occlusionFlags.Length;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReadData(ref SavedVoxelDataCollection dataToInit)
    {
        // Replaces any existing array. compressedBytes is left null here, and compressedData is
        // not read, so the chunk bytes have to be supplied elsewhere.
        dataToInit.rawData = new SavedVoxelDataCollection.ChunkData[occlusionFlags.Length];

        for (int i = 0; i < occlusionFlags.Length; i++)
        {
            dataToInit.rawData[i].isAreaActive = false;
            dataToInit.rawData[i].isDataReady = false;
            dataToInit.rawData[i].compressedBytes = null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyOcclusionFlags(ref Voxels.Occlusion.OcclusionChunkInfo[] target)
    {
        // target must have at least as many entries as occlusionFlags.
        for (int i = 0; i < occlusionFlags.Length; i++)
        {
            target[i] = new Voxels.Occlusion.OcclusionChunkInfo();
            // Bit 7 clear means filled, and the low 7 bits hold the opaque height (0–127). 45
            // gives filled with height 45. 133 gives not filled with height 0.
            target[i].isFilled = occlusionFlags[i] < 128;

            if (!target[i].isFilled)
            {
                target[i].opaqueHeight = 0;
                continue;
            }

            target[i].opaqueHeight = (ushort)(occlusionFlags[i] & 127);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetColumnsAndBytesPerChunk(int newOcclusionColumnSize, out int numColumnsPerChunk, out int numBytesPerChunk)
    {
        // Clamped to at least one column. Bytes per chunk is fixed at 27000 whatever the column
        // size.
        numColumnsPerChunk = CalculateColumnsInChunkForColumnSize(newOcclusionColumnSize);

        if (numColumnsPerChunk < 1)
            numColumnsPerChunk = 1;

        numBytesPerChunk = SavedVoxelDataCollection.NUM_BYTES_IN_CHUNK; 
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int CalculateColumnsInChunkForColumnSize(int columnSize)
    {
        // 30 divided by the column size, floored, then squared. Size 7 gives 4 per side, so 16
        // columns. Size 31 gives 0, which GetColumnsAndBytesPerChunk raises to 1.
        int columnsPerSide = SavedVoxelDataCollection.CHUNK_SIZE / Mathf.Max(columnSize, 1);
        return columnsPerSide * columnsPerSide;
    }
}
