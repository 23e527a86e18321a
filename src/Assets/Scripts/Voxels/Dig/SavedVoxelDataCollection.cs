/*
 * Stores a level's chunks as compressed byte arrays, each 30³ = 27000 bytes when decompressed. It
 * can encode to a stream and decode back, and converts between chunk IDs and array positions
 * offset by startingChunk. Out-of-range IDs fall back to defaultFillForExternal. GetCachedMatData
 * decompresses into a small pool of matrices and reuses each slot by frame count. InitCacheData
 * must run, and cachedMats must hold NUM_CACHED_MATRICES entries, before that method is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using Voxeland5;
using System.IO;
using Voxels.Occlusion;
using Debug = UnityEngine.Debug;

[Serializable]
public struct SavedVoxelDataCollection
{
    public const int CHUNK_SIZE = 30;
    public const int NUM_BYTES_IN_CHUNK =
        CHUNK_SIZE * CHUNK_SIZE * CHUNK_SIZE;

    [Serializable]
    public struct ChunkData
    {
        public bool isAreaActive;
        public bool isDataReady;
        public byte[] cachedBytes;
        public byte[] compressedBytes;
    }

    public int startingChunk;

    public int xNum;
    public int yNum;
    public int zNum;

    public int DEBUG_xMin;
    public int DEBUG_yMin;
    public int DEBUG_zMin;

    public int DEBUG_xMax;
    public int DEBUG_yMax;
    public int DEBUG_zMax;

    public int numColumnsPerChunk;
    public int numBytesPerChunk;

    public ChunkData[] rawData;

    //default data to use for chunk ids out of bounds on our data
    public ChunkData defaultFillForExternal;

    /// <summary>
    /// Its indexes match the cacheIndex of each slot in cachedChunkStates.
    /// </summary>
    public Matrix3<byte>[] cachedMats;

    /// <summary>
    /// Maps a chunk ID to the slot currently holding it. Only chunks that are actually in a slot
    /// appear here.
    /// </summary>
    public Dictionary<int, ChunkCacheData> cacheLookup;

    public List<ChunkCacheData> cachedChunkStates;

    public const int NUM_CACHED_MATRICES = 10;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitCacheData()
    {
        //init cache representation for this data
        cacheLookup = new Dictionary<int, ChunkCacheData>();
        cachedChunkStates = new List<ChunkCacheData>();
        // Every slot starts unassigned, with chunkIndex -1 and lastAccessed 0.
        for (int i = 0; i < NUM_CACHED_MATRICES; i++)
        {
            ChunkCacheData c = new ChunkCacheData();
            c.chunkIndex = -1;
            c.lastAccessed = 0;
            c.cacheIndex = i;
            c.isLowPriority = false;
            cachedChunkStates.Add(c);
        }
    }

    public class ChunkCacheData : IComparable<ChunkCacheData>, IEquatable<ChunkCacheData>
    {
        public int chunkIndex;
        public int cacheIndex;
        public int lastAccessed;
        public bool isLowPriority;
        
        /// <summary>
        /// Orders slots by lastAccessed alone, oldest first. A SortedSet built with this ordering
        /// keeps only one of several slots that share the same lastAccessed value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(ChunkCacheData other)
        {
            if (lastAccessed == other.lastAccessed)
                return 0;
            else if (lastAccessed > other.lastAccessed)
            {
                return 1;
            }
            else
                return -1;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is ChunkCacheData && this.Equals((ChunkCacheData)obj);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(ChunkCacheData other)
        {
            // Equality and the hash use chunkIndex, while ordering uses lastAccessed.
            return other != null ? chunkIndex == other.chunkIndex : false;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return chunkIndex;
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EncodeToByteStream(Stream stream)
    {
        // Managed serialization.
        stream.Write(BitConverter.GetBytes(startingChunk), 0, sizeof(int));
        stream.Write(BitConverter.GetBytes(xNum), 0, sizeof(int));
        stream.Write(BitConverter.GetBytes(yNum), 0, sizeof(int));
        stream.Write(BitConverter.GetBytes(zNum), 0, sizeof(int));

        stream.Write(BitConverter.GetBytes(numColumnsPerChunk), 0, sizeof(int));
        stream.Write(BitConverter.GetBytes(numBytesPerChunk), 0, sizeof(int));
        
        int len = rawData.Length;
        Scribe.WriteInt32(stream, len);

        for (int i = 0; i < len; i++)
        {
            int compressedBytesLen = rawData[i].compressedBytes != null ? rawData[i].compressedBytes.Length : 0;
            Scribe.WriteInt32(stream, compressedBytesLen);

            for (int j = 0; j < compressedBytesLen; j++)
                Scribe.WriteByte(stream, rawData[i].compressedBytes[j]);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SavedVoxelDataCollection DecodeFromByteStream(Stream memStream)
    {
        SavedVoxelDataCollection c = new SavedVoxelDataCollection();

        byte[] intBuffer = new byte[sizeof(int)];

        // Reads the fields back in the same order that EncodeToByteStream writes them.
        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.startingChunk = BitConverter.ToInt32(intBuffer, 0);

        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.xNum = BitConverter.ToInt32(intBuffer, 0);

        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.yNum = BitConverter.ToInt32(intBuffer, 0);

        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.zNum = BitConverter.ToInt32(intBuffer, 0);


        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.numColumnsPerChunk = BitConverter.ToInt32(intBuffer, 0);

        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        c.numBytesPerChunk = BitConverter.ToInt32(intBuffer, 0);

        Scribe.TryDeserializeInt32(memStream, ref intBuffer);
        int len = BitConverter.ToInt32(intBuffer, 0);

        c.rawData = new ChunkData[len];
        for (int i = 0; i < len; i++)
        {
            c.rawData[i] = new ChunkData();

            Scribe.TryDeserializeInt32(memStream, ref intBuffer);
            int lenComp = BitConverter.ToInt32(intBuffer, 0);

            // A length of 0 leaves compressedBytes null, so an empty array comes back as null.
            if (lenComp > 0)
            {
                c.rawData[i].compressedBytes = new byte[lenComp];
                Scribe.TryDeserializeChunk(memStream, ref c.rawData[i].compressedBytes, lenComp);
            }

            c.rawData[i].cachedBytes = null;
            c.rawData[i].isAreaActive = false;
            c.rawData[i].isDataReady = false;

        }

        return c;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static SavedVoxelDataCollection InitForFilledInVox()
    {
        // A single active chunk with no bytes. The external fallback is marked data-ready but
        // inactive and has no bytes, and both per-chunk counts are 0.
        SavedVoxelDataCollection tempData = new SavedVoxelDataCollection();
        tempData.rawData = new ChunkData[1];
        tempData.rawData[0] = new ChunkData();
        tempData.rawData[0].isAreaActive = true;

        tempData.defaultFillForExternal = new ChunkData();
        tempData.defaultFillForExternal.isAreaActive = false;
        tempData.defaultFillForExternal.isDataReady = true;

        tempData.xNum = 1;
        tempData.zNum = 1;
        tempData.yNum = 1;

        tempData.numColumnsPerChunk = 0;
        tempData.numBytesPerChunk = 0;
        return tempData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitForExternalFill()
    {
        defaultFillForExternal = new ChunkData();
        // Builds one full matrix filled with 40 and compresses it once, for use with any
        // out-of-range chunk ID.
        defaultFillForExternal.compressedBytes = Voxeland.CreateDefaultFillMatrix(40).Compress();
        defaultFillForExternal.isAreaActive = true;
        defaultFillForExternal.isDataReady = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyMatData(int chunkId, in Matrix3<byte> matData)
    {
        // Once set, cachedBytes is preferred over compressedBytes in GetMatData, but
        // GetCachedMatData ignores it.
        rawData[chunkId].cachedBytes = new byte[matData.vertexBytes.Length];
        rawData[chunkId].cachedBytes = ReadExtensions.ArrayClone(matData.vertexBytes);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Matrix3<byte> GetCachedMatData(int chunkId)
    {
        byte[] compressed;
        if (chunkId < 0 || chunkId >= rawData.Length)
        {
            // An out-of-range ID still gets a slot, cached under that same ID, holding the default
            // bytes.
            Debug.LogError($"Data missing! chunkId " + chunkId);
            compressed = defaultFillForExternal.compressedBytes;
        }
        else
            compressed = rawData[chunkId].compressedBytes;

        // The frame number acts as the access time. A cache hit refreshes the slot's time and
        // returns the stored matrix without decompressing again.
        int key = Time.frameCount;

        /* CACHE CODE */
        int cacheIndex = -1;
        if (cacheLookup.TryGetValue(chunkId, out var c))
        {
            cacheIndex = c.cacheIndex;
            c.lastAccessed = key;
            return ref cachedMats[cacheIndex];
        }
        else
        {
            //cache miss, decompress
            SortedSet<ChunkCacheData> sortedData = new SortedSet<ChunkCacheData>(cachedChunkStates);

            ChunkCacheData slot = null;
            foreach (ChunkCacheData data in sortedData)
            {
                // Slots are checked oldest first, and any slot used within the last 8 frames is
                // skipped. At frame 100, a slot last used at 92 is kept and one used at 91 is
                // taken.
                if (data.lastAccessed + 8 >= key)
                {
                    continue;
                }

                slot = data;
                break;
            }

            if (slot == null)
            {
                Debug.LogWarning("COULDN'T FIND A MATRIX TO USE IN CACHE??");
                // When every slot was used recently, the oldest one is taken anyway. A ref
                // returned earlier for it then sees the new chunk's bytes.
                slot = sortedData.Min;
            }

            // The slot's previous chunk is dropped from the lookup. For a slot that was never
            // assigned, that key is -1.
            cacheLookup.Remove(slot.chunkIndex);
            slot.chunkIndex = chunkId;
            slot.lastAccessed = key;
            slot.isLowPriority = false;
            cacheLookup[chunkId] = slot;
            cacheIndex = slot.cacheIndex;

            ref Matrix3<byte> matrix = ref cachedMats[cacheIndex];
            compressed.Decompress(out matrix.vertexBytes);

            return ref matrix;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Matrix3<byte> GetMatData(int chunkId)
    {
        // Gives the caller its own matrix and never touches the cache slots.
        Matrix3<byte> decompressed = default;
        GetMatData(chunkId, ref decompressed);
        return decompressed;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetMatData(int chunkId, ref Matrix3<byte> matData)
    {
        if (chunkId < 0 || chunkId >= rawData.Length)
        {
            Debug.LogError($"Data missing! chunkId " + chunkId);
            defaultFillForExternal.compressedBytes.Decompress(out matData.vertexBytes);
            return;
        }

        // Bytes set with ApplyMatData take precedence over the compressed data.
        if (rawData[chunkId].cachedBytes != null)
        {
            matData = new Matrix3<byte>(rawData[chunkId].cachedBytes);
            return;
        }

        rawData[chunkId].compressedBytes.Decompress(out matData.vertexBytes);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    [Obsolete]
    public bool CheckFilledFlagWithLocalModifications(in int chunkId)
    {
        if (chunkId < 0 || chunkId >= rawData.Length)
        {
            Debug.LogError($"Data missing! chunkId " + chunkId);
            // Reports only whether the ID is out of range; any valid ID gives false.
            return true;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetChunkArrayIndexFromId(in int chunkId)
    {
        // With startingChunk 100, ID 105 maps to array index 5.
        return chunkId - startingChunk;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetChunkIdFromArrayIndex(in int chunkIndex)
    {
        return chunkIndex + startingChunk;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ConvertChunkIdToColumnArrayIndex(in int chunkId)
    {
        // With startingChunk 100 and 16 columns per chunk, ID 103 starts at column 48.
        return (chunkId - startingChunk) * numColumnsPerChunk;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ConvertColumnArrayIndexToChunkId(in int chunkIndex)
    {
        // Integer division maps every column of a chunk back to its ID: both 48 and 50 give 103 in
        // the example above.
        return (chunkIndex / numColumnsPerChunk) + startingChunk;
    }
}
