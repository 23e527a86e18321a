/*
 * Records which voxels have been dug out, so the changes can be saved and reapplied. VoxelFillData
 * stores a set of voxel indexes within one chunk as sorted, inclusive ranges. Each range is packed
 * into a uint: the start sits above bit 15 and the end in the low 15 bits. AppliedChunkDataChanges
 * wraps one such set per chunk. AppliedVoxelChanges maps chunk IDs to those sets, lives in
 * VoxelSurveyor's serialized state, and writes the cleared ranges into decompressed chunk byte
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MessagePack;
using TMPro;
using UnityEngine;
using Voxeland5;

[Serializable]
[MessagePackObject(true)]
public class AppliedChunkDataChanges
{

    [Serializable]
    [MessagePackObject(true)]
    public class VoxelFillData
    {
        /// <summary>
        /// Fifteen bits allow indexes up to 32767, which covers the 27000 voxels in a 30³ chunk.
        /// </summary>
        public const uint MASK = 32767;

        /// <summary>
        /// Kept ascending and non-overlapping by Add and Remove. Contains and the insertion logic
        /// in Add rely on that order.
        /// </summary>
        public List<uint> ranges;

        [IgnoreMember]
        public List<Vector2Int> DEBUG_Values;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ApplyToArray(byte voxValue, ref byte[] matArray)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                // Decoding example: range 10–12 is stored as 10 * 32768 + 12 = 327692.
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);
                // The end is inclusive, so matArray needs a length greater than every range end.
                for (int j = a; j <= b; j++)
                {
                    matArray[j] = voxValue;
                }

                SetDebugValues();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDebugValues()
        {
            // Rebuilt in full on each call. It is excluded from MessagePack output.
            DEBUG_Values = new List<Vector2Int>();
            for (int i = 0; i < ranges.Count; i++)
            {
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);

                Vector2Int r = new Vector2Int(a, b);

                DEBUG_Values.Add(r);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(int index)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);

                if (index >= a && index <= b)
                {
                    return true;
                }
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int index)
        {
            bool added = false;
            for (int i = 0; i < ranges.Count; i++)
            {
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);

                if (index >= a && index <= b)
                {
                    // An index already inside a range leaves the list unchanged.
                    return;
                }

                // Grows the range downward. [5–9] plus 4 becomes [4–9].
                if (index == a - 1)
                {
                    //replace this range a with index
                    ranges[i] = (ranges[i] & MASK) | ((uint)index << 15);
                    added = true;
                    break;
                }
                else if (index == b + 1)
                {
                    ranges[i] = (ranges[i] & ~MASK) | (uint)index;
                    added = true;
                    break;
                }
                else if (a - 1 > index)
                {
                    //add a new one here
                    uint newVal = ((uint)index << 15) | (uint)index;
                    ranges.Insert(i, newVal);
                    added = true;
                    break;
                }
            }

            if (!added)
            {
                //just add a new one at the end
                uint newVal = ((uint)index << 15) | (uint)index;
                ranges.Add(newVal);
            }

            // Walks backward so RemoveAt doesn't skip entries. Joins neighbours where one range's
            // start is the previous range's end plus one.
            for (int i = ranges.Count - 1; i >= 1; i--)
            {
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);

                int aPrev = (int)(ranges[i - 1] >> 15);
                int bPrev = (int)(ranges[i - 1] & MASK);

                if (a - 1 == bPrev)
                {
                    ranges[i - 1] = (ranges[i - 1] & ~MASK) | (uint)b;
                    ranges.RemoveAt(i);
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Remove(int index)
        {
            for (int i = 0; i < ranges.Count; i++)
            {
                int a = (int)(ranges[i] >> 15);
                int b = (int)(ranges[i] & MASK);

                if (index == a)
                {
                    // A one-element range is removed outright; a longer range has its start moved
                    // up by one.
                    if (a == b)
                    {
                        ranges.RemoveAt(i);
                    }
                    else
                    {
                        ranges[i] = (ranges[i] & MASK) | ((uint)(index + 1) << 15);
                    }
                    break;
                }
                else if (index == b)
                {
                    ranges[i] = (ranges[i] & ~MASK) | (uint)(index - 1);
                    break;
                }
                else if (index > a && index < b)
                {
                    uint newVal = ((uint)(index + 1) << 15) | (uint)b;
                    ranges[i] = (ranges[i] & ~MASK) | (uint)(index - 1);
                    ranges.Insert(i + 1, newVal);
                    break;
                }
            }

        }
    }

    /// <summary>
    /// Stays null until the first AddClearedVoxel.
    /// </summary>
    public VoxelFillData clearedVoxels;
    public Dictionary<int, ModifiedCoordData> modifiedVoxels;


    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasClearedVoxel(int index)
    {
        if (clearedVoxels != null)
        {
            return clearedVoxels.Contains(index);
        }
        else
            return false;

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddClearedVoxel(int index)
    {
        if (clearedVoxels == null)
        {
            clearedVoxels = new VoxelFillData();
            clearedVoxels.ranges = new List<uint>();
        }
        clearedVoxels.Add(index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveClearedVoxel(int index)
    {
        if (clearedVoxels != null)
        {
            clearedVoxels.Remove(index);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool WriteFilledVoxels(ref byte[] matArray)
    {
        if (clearedVoxels != null)
        {
            // Writes the value 40 into every cleared index. Returns false when there are no
            // cleared voxels, leaving the array untouched.
            clearedVoxels.ApplyToArray(40, ref matArray);
            return true;
        }
        return false;
    }
}

[Serializable]
[MessagePackObject(true)]
public class AppliedVoxelChanges
{
    public int originalTick;
    public Dictionary<int, AppliedChunkDataChanges> modifiedChunks;

    /// <summary>
    /// Not a stored singleton: it reads the object from VoxelSurveyor's serialized state on every
    /// access.
    /// </summary>
    public static AppliedVoxelChanges instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return VoxelSurveyor.instance.serializedState.voxelDigState;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveDigState(SaveState saveState)
    {
        // Stores this object itself in the save state, so later changes here show up there.
        saveState.voxelDigState = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadVoxelStateFromSave(SaveState saveState)
    {
        originalTick = saveState.voxelDigState.originalTick;
        // The dictionary reference is shared with the save state, not rebuilt.
        modifiedChunks = saveState.voxelDigState.modifiedChunks;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadAllVoxelChangesForChunk(in int chunkId, ref AppliedChunkDataChanges newChunkData, ref Matrix3<byte> mat)
    {
        // When the caller's chunk data already has cleared voxels, nothing happens. Otherwise that
        // data is replaced with an empty instance, and any saved clears for chunkId are written
        // into mat.
        if (newChunkData != null && newChunkData.clearedVoxels != null)
        {
        }
        else
        {
            newChunkData = new AppliedChunkDataChanges();

            if ((modifiedChunks != null && modifiedChunks.ContainsKey(chunkId)))
            {
                modifiedChunks[chunkId].WriteFilledVoxels(ref mat.vertexBytes);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAllVoxelData()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CheckForAnyDigsInChunk(in int chunkIndex)
    {
        if (modifiedChunks != null && modifiedChunks.ContainsKey(chunkIndex))
            return true;
        else
            return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AppliedChunkDataChanges GetChunkData(in int chunkIndex)
    {
        if (modifiedChunks != null && modifiedChunks.ContainsKey(chunkIndex))
            return modifiedChunks[chunkIndex];
        else
            return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyModificationsToChunkMatrix(in int chunkId, ref byte[] matArray)
    {
        if (modifiedChunks != null && modifiedChunks.ContainsKey(chunkId))
        {
            modifiedChunks[chunkId].WriteFilledVoxels(ref matArray);
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetVoxelData(in int x, in int y, in int z, ref ModifiedCoordData data)
    {
        VoxelSurveyor voxSurv = VoxelSurveyor.instance;
        int chunkId = voxSurv.GetChunkFromCoord(x, y, z);

        // Resets data to defaults. curVoxType becomes 10 only when the voxel is among a chunk's
        // cleared voxels; every other case leaves all fields zero.
        data = new ModifiedCoordData();

        int indexWithinChunk = voxSurv.GetIndexWithinChunk(x, y, z);

        if (modifiedChunks != null && modifiedChunks.ContainsKey(chunkId))
        {
            AppliedChunkDataChanges chunk = modifiedChunks[chunkId];

            if (chunk.clearedVoxels != null && chunk.clearedVoxels.Contains(indexWithinChunk))
            {
                data.curVoxType = 10;
                return;
            }
        }
    }
}

[Serializable]
[MessagePackObject(true)]
public struct ModifiedCoordData
{
    public int integrity;
    public int curVoxType;
    public byte age;
}

[Serializable]
public class PendingVoxelChanges
{
    public int originalTick;
    public int numModifiedChunks;
    public ChunkPendingVoxelChanges[] chunkData;
    public int[] modifiedChunks;
}
