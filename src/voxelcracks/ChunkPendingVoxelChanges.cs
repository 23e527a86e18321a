/*
 * Collects pending voxel writes for a single chunk before they are applied. cachedCoords lists
 * local voxel indices whose current value has been read into the same slot of coordData, held in
 * its age field. modifiedCoordIndices lists which of those slots were changed in the current
 * round, and numCachedCoords and numModifiedCoords count each. SetForChunk must run before
 * GetOrAdd or CacheForCoord so the chunk coordinates and 1000-entry arrays exist; callers then
 * edit values through GetOrAdd, write them out with Apply or ApplyToMatrixArray, and call Reset to
 * start a new round while keeping the cache. CopyFrom hands another instance's cache to the voxel
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Because this is a struct, a copy duplicates the counters but shares the arrays. Methods must be
/// called on the stored instance, for example through a ref, or count changes are lost.
/// </summary>
[Serializable]
public struct ChunkPendingVoxelChanges
{
    public bool madeChanges;
    public int originalTick;
    public int chunkIndex;
    public int chunkX;
    public int chunkY;
    public int chunkZ;
    public int numModifiedCoords;
    public int numCachedCoords;
    public int[] cachedCoords;
    public int[] modifiedCoordIndices;
    public ModifiedCoordData[] coordData;

    [MethodImpl(MethodImplOptions.NoInlining)] public void Init()
    {
        // Index -1 marks no chunk; the arrays and the madeChanges and originalTick fields are left
        // as they are.
        chunkIndex = -1;
        chunkX = 0;
        chunkY = 0;
        chunkZ = 0;
        numModifiedCoords = 0;
        numCachedCoords = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetForChunk(int newChunk)
    {
        chunkIndex = newChunk;
        LevelGenerator.Instance.workspace.voxelManager.utility.GetChunkCoordsFromIndex(chunkIndex, out chunkX, out chunkY, out chunkZ);
        // The arrays are allocated once at 1000 entries each and reused when the struct is pointed
        // at another chunk. The counts are not reset here.
        if (cachedCoords == null)
        {
            cachedCoords = new int[1000];
        }
        if (modifiedCoordIndices == null)
        {
            modifiedCoordIndices = new int[1000];
        }
        if (coordData == null)
        {
            coordData = new ModifiedCoordData[1000];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void CopyFrom(in ChunkPendingVoxelChanges src)
    {
        // copy metadata
        chunkIndex = src.chunkIndex;
        chunkX = src.chunkX;
        chunkY = src.chunkY;
        chunkZ = src.chunkZ;
        numCachedCoords = src.numCachedCoords;

        // Copies the source's cached coordinates and values into a free VoxelModificationCache and
        // registers it for chunkIndex, first releasing any cache already registered. A too-small
        // cache is resized to exactly numCachedCoords, so size always equals the remaining count
        // and the loop runs once: 250 cached entries and a 100-entry cache give one copy of all
        // 250. numCachedCoords ends at 0, numModifiedCoords is not copied, and with no cached
        // entries nothing is registered.
        while (numCachedCoords > 0)
        {
            VoxelModificationCache cache = LevelGenerator.Instance.workspace.voxelManager.GetFreeModificationCache();
            if (cache.cacheCoords.Length < numCachedCoords)
            {
                Array.Resize(ref cache.cacheCoords, numCachedCoords);
                Array.Resize(ref cache.coordData, numCachedCoords);
            }
            int size = Mathf.Min(cache.cacheCoords.Length, numCachedCoords);
            Array.Copy(src.cachedCoords, numCachedCoords - size, cache.cacheCoords, 0, size);
            cache.numCacheCoords = size;

            Array.Copy(src.coordData, numCachedCoords - size, cache.coordData, 0, size);

            if (LevelGenerator.Instance.workspace.voxelManager.coordToCacheInChunk.TryGetValue(chunkIndex, out VoxelModificationCache oldCache))
            {
                oldCache.Release();
                LevelGenerator.Instance.workspace.voxelManager.coordToCacheInChunk.Remove(chunkIndex);
            }
            LevelGenerator.Instance.workspace.voxelManager.coordToCacheInChunk.Add(chunkIndex, cache);
            numCachedCoords -= size;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void Reset()
    {
        // Only the modified list is cleared. Cached slots keep the values last written to them, so
        // a later GetOrAdd for the same index starts from that value instead of rereading the
        // chunk.
        numModifiedCoords = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void ApplyToMatrixArray(ref byte[] matArray)
    {
        // matArray is indexed by local voxel index and receives the pending value of each modified
        // coordinate. Other entries are left unchanged.
        for (int i = 0; i < numModifiedCoords; ++i)
        {
            int j = modifiedCoordIndices[i];
            ModifiedCoordData data = coordData[j];
            int index = cachedCoords[j];
            matArray[index] = data.age;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void Apply()
    {
        for (int i = 0; i < numModifiedCoords; ++i)
        {
            int j = modifiedCoordIndices[i];
            ModifiedCoordData data = coordData[j];
            int index = cachedCoords[j];
            // Writes go through the voxel manager, using the chunk coordinates set by SetForChunk.
            LevelGenerator.Instance.workspace.voxelManager.SetVoxelAtIndex(chunkX, chunkY, chunkZ, index, data.age);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void GetCoord(int index, out int x, out int y, out int z)
    {
        // These locals shadow the struct's chunkX, chunkY and chunkZ fields and recompute them
        // from chunkIndex. The local index uses the layout x + z*S + y*S*S with S =
        // VoxelChunkSize: with S = 16, index 595 gives x = 595 % 16 = 3, y = 595 / 256 = 2 and z =
        // (595 - 512) / 16 = 5.
        int chunkX = chunkIndex % LevelGenerator.Instance.workspace.voxelManager.worldSizeInChunks.x;
        int chunkY = chunkIndex / LevelGenerator.Instance.workspace.voxelManager.horizontalWorldSizeInChunks;
        int chunkZ = (chunkIndex - chunkY * LevelGenerator.Instance.workspace.voxelManager.horizontalWorldSizeInChunks) / LevelGenerator.Instance.workspace.voxelManager.worldSizeInChunks.x;

        int localX = index % VoxelManager.VoxelChunkSize;
        int localY = index / (VoxelManager.VoxelChunkSize * VoxelManager.VoxelChunkSize);
        int localZ = (index - localY * (VoxelManager.VoxelChunkSize * VoxelManager.VoxelChunkSize)) / VoxelManager.VoxelChunkSize;

        x = chunkX * VoxelManager.VoxelChunkSize + localX;
        y = chunkY * VoxelManager.VoxelChunkSize + localY;
        z = chunkZ * VoxelManager.VoxelChunkSize + localZ;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public Vector3Int GetCoord(int index)
    {
        // Same decoding as the out-parameter overload, returned as a Vector3Int.
        int chunkX = chunkIndex % LevelGenerator.Instance.workspace.voxelManager.worldSizeInChunks.x;
        int chunkY = chunkIndex / LevelGenerator.Instance.workspace.voxelManager.horizontalWorldSizeInChunks;
        int chunkZ = (chunkIndex - chunkY * LevelGenerator.Instance.workspace.voxelManager.horizontalWorldSizeInChunks) / LevelGenerator.Instance.workspace.voxelManager.worldSizeInChunks.x;

        int localX = index % VoxelManager.VoxelChunkSize;
        int localY = index / (VoxelManager.VoxelChunkSize * VoxelManager.VoxelChunkSize);
        int localZ = (index - localY * (VoxelManager.VoxelChunkSize * VoxelManager.VoxelChunkSize)) / VoxelManager.VoxelChunkSize;

        int x = chunkX * VoxelManager.VoxelChunkSize + localX;
        int y = chunkY * VoxelManager.VoxelChunkSize + localY;
        int z = chunkZ * VoxelManager.VoxelChunkSize + localZ;
        return new Vector3Int(x, y, z);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public int GetIndex(in int x, in int y, in int z)
    {
        // C#'s % keeps the sign of the dividend, so only non-negative world coordinates give a
        // valid local index. With S = 16, (35, 18, 5) gives local (3, 2, 5) and index 595.
        int localX = x % VoxelManager.VoxelChunkSize;
        int localY = y % VoxelManager.VoxelChunkSize;
        int localZ = z % VoxelManager.VoxelChunkSize;
        return localX + (localZ * VoxelManager.VoxelChunkSize) + (localY * VoxelManager.VoxelChunkSize * VoxelManager.VoxelChunkSize);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public ref ModifiedCoordData GetOrAdd(in int x, in int y, in int z)
    {
        int coordIndex = GetIndex(in x, in y, in z);
        return ref GetOrAdd(coordIndex);
    }

    /// <summary>
    /// Returns a reference into coordData for the given local index. It reuses a slot already
    /// modified this round, else marks an existing cached slot as modified, else captures the
    /// voxel's current value into a new cached slot. Each call that finds no modified slot raises
    /// numModifiedCoords by one. The reference points into the current array, so it must not be
    /// kept across a later call that may resize coordData.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public ref ModifiedCoordData GetOrAdd(int index)
    {
        // Modified slots are searched first, which keeps one coordinate from being listed twice in
        // modifiedCoordIndices.
        for (int i = 0; i < numModifiedCoords; ++i)
        {
            int j = modifiedCoordIndices[i];
            // if we have already cached this modification, return it
            // n.b. We always cache a modification if we store it in this data, so we don't check for cached coords.
            if (index == cachedCoords[j])
            {
                return ref coordData[j];
            }
        }

        // we don't have a cached version for the coordinate(s) we want to work with, so create an entry for it
        if (numModifiedCoords >= modifiedCoordIndices.Length)
        {
            // Growing any buffer doubles it and fires this kind of assertion, so the 1000-entry
            // sizing is expected to suffice.
            Debug.Assert(false, "Expanding modification buffer");
            Array.Resize(ref modifiedCoordIndices, modifiedCoordIndices.Length * 2);
        }
        // -1 marks the new modified entry as unresolved until the cached search below fills it.
        modifiedCoordIndices[numModifiedCoords] = -1;

        // check if we have a cached version
        for (int i = 0; i < numCachedCoords; ++i)
        {
            int cacheIndex = cachedCoords[i];
            if (index == cacheIndex)
            {
                // we have one, so we don't need to add another cache
                modifiedCoordIndices[numModifiedCoords] = i;
                break;
            }
        }

        // we don't have a cached version, so add it
        if (modifiedCoordIndices[numModifiedCoords] == -1)
        {
            if (numCachedCoords >= cachedCoords.Length)
            {
                Debug.Assert(false, "Expanding cached coords buffer");
                Array.Resize(ref cachedCoords, cachedCoords.Length * 2);
            }

            cachedCoords[numCachedCoords] = index;
            modifiedCoordIndices[numModifiedCoords] = numCachedCoords;

            if (numCachedCoords >= coordData.Length)
            {
                Debug.Assert(false, "Expanding cached data buffer");
                Array.Resize(ref coordData, coordData.Length * 2);
            }
            // The value is read from the chunk data, so the slot starts with the voxel's value at
            // the time it is first touched.
            coordData[numCachedCoords] = new ModifiedCoordData();
            coordData[numCachedCoords].age = LevelGenerator.Instance.workspace.voxelManager.chunkData[chunkIndex].voxels[index];

            ++numCachedCoords;
        }
        // Post-increment: the new modified entry is read at the old count, then the count goes up.
        return ref coordData[modifiedCoordIndices[numModifiedCoords++]];
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void CacheForCoord(in int x, in int y, in int z)
    {
        // Captures the voxel's current value without marking it modified, so Apply and
        // ApplyToMatrixArray skip it until GetOrAdd selects it. A coordinate already cached is
        // left unchanged.
        int coordIndex = GetIndex(x, y, z);

        // check if we have a cached version
        for (int i = 0; i < numCachedCoords; ++i)
        {
            int cacheIndex = cachedCoords[i];
            if (coordIndex == cacheIndex)
            {
                return;
            }
        }

        // we don't have a cached version, so add it
        if (numCachedCoords >= cachedCoords.Length)
        {
            Debug.Assert(false, "Expanding cached coords buffer");
            Array.Resize(ref cachedCoords, cachedCoords.Length * 2);
        }
        if (numCachedCoords >= coordData.Length)
        {
            Debug.Assert(false, "Expanding cached data buffer");
            Array.Resize(ref coordData, coordData.Length * 2);
        }

        cachedCoords[numCachedCoords] = coordIndex;
        coordData[numCachedCoords].age = LevelGenerator.Instance.workspace.voxelManager.chunkData[chunkIndex].voxels[coordIndex];

        ++numCachedCoords;
    }
}
