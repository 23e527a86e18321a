/*
 * Stores the voxel world as a fixed grid of 32-voxel cube chunks holding byte material ids, and
 * answers queries over it. Awake allocates every chunk from worldSizeInChunks. LoadLevelTerrain
 * clears them and writes the level's boxes into both the chunks and the Voxeland matrix, and
 * ReadFromVoxeland copies values back from that matrix. Reads and digs go through
 * TryGetChunkAndIndex, so any coordinate outside the world reads as 0. Id n refers to
 * voxelMaterials[n], and 0 stands for air.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelManager : MonoBehaviour
{
    /// <summary>
    /// Chunk edge length in voxels, so each chunk holds 32 × 32 × 32 = 32768 bytes.
    /// </summary>
    public const int VoxelChunkSize = 32;
    public const int DURABILITY_POINT_PER_CHARGE_LEVEL = 20;
    public const int CARVED_TYPE_START = 200;

    public struct ChunkData
    {
        /// <summary>
        /// Holds one byte per voxel, with x varying fastest, then z, then y, as TryGetChunkAndIndex
        /// lays them out.
        /// </summary>
        public byte[] voxels;
    }

    /// <summary>
    /// Box bounds are inclusive at both ends, so min (0,0,0) to max (1,1,1) covers 8 voxels.
    /// </summary>
    public struct TerrainBox
    {
        public Vector3Int min;
        public Vector3Int max;
        public byte material;
    }

    public class ChunkUtility
    {
        public VoxelManager manager;

        /// <summary>
        /// Reverses the chunk layout. With 8×4×8 chunks (64 per layer), index 75 gives y = 1, z =
        /// (75 − 64) / 8 = 1 and x = 75 % 8 = 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetChunkCoordsFromIndex(int chunkIndex, out int chunkX, out int chunkY, out int chunkZ)
        {
            chunkY = chunkIndex / manager.horizontalWorldSizeInChunks;
            chunkZ = (chunkIndex - chunkY * manager.horizontalWorldSizeInChunks) / manager.worldSizeInChunks.x;
            chunkX = chunkIndex % manager.worldSizeInChunks.x;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3Int RoundInt3(Vector3 position)
        {
            // Rounds to the nearest cell, whereas GetShapeMaterial floors.
            return Vector3Int.RoundToInt(position);
        }
    }

    public static VoxelManager _instance;

    public static VoxelManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelManager").AddComponent<VoxelManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Sized in chunks. The default gives 256 chunks, about 8 MB once Awake allocates them. Awake
    /// fixes the chunkData size, so this must be set before then.
    /// </summary>
    public Vector3Int worldSizeInChunks = new Vector3Int(8, 4, 8);
    /// <summary>
    /// A material's position in this list is the byte value stored for it; after LoadLevelTerrain,
    /// entry 0 is Air.
    /// </summary>
    public List<VoxelMaterial> voxelMaterials = new List<VoxelMaterial>();
    public ChunkData[] chunkData;
    public ChunkUtility utility;
    public Dictionary<int, VoxelModificationCache> coordToCacheInChunk = new Dictionary<int, VoxelModificationCache>();
    /// <summary>
    /// GetFreeModificationCache pops caches from this stack for reuse.
    /// </summary>
    public Stack<VoxelModificationCache> freeModificationCaches = new Stack<VoxelModificationCache>();
    public float mineRadius = 0.5f;
    public float voxelSize = 1f;
    public float waterHeight;

    public int horizontalWorldSizeInChunks
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => worldSizeInChunks.x * worldSizeInChunks.z;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _instance = this;
        // Creates a new shared Air material each time Awake runs, before LoadLevelTerrain places
        // it at entry 0.
        VoxelMaterial.Air = ScriptableObject.CreateInstance<VoxelMaterial>();
        utility = new ChunkUtility { manager = this };
        // Layers times height, so 64 × 4 = 256 chunks with the defaults.
        chunkData = new ChunkData[horizontalWorldSizeInChunks * worldSizeInChunks.y];
        for (int i = 0; i < chunkData.Length; i++)
        {
            chunkData[i].voxels = new byte[VoxelChunkSize * VoxelChunkSize * VoxelChunkSize];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadLevelTerrain(LevelDefinition level)
    {
        // Air goes at index 0 so byte 0 maps to air and biome materials start at 1. Only the first
        // 255 biome materials can be addressed by a byte.
        voxelMaterials = new List<VoxelMaterial> { VoxelMaterial.Air };
        voxelMaterials.AddRange(level.biome.materials);
        // Replaces the biome list with this level's biome alone.
        VoxelandManager.instance.biomes = new List<BiomeDefinition> { level.biome };
        Voxeland5.Voxeland voxeland = VoxelandManager.instance.voxeland;
        voxeland.sizeX = worldSizeInChunks.x * VoxelChunkSize;
        voxeland.sizeY = worldSizeInChunks.y * VoxelChunkSize;
        voxeland.sizeZ = worldSizeInChunks.z * VoxelChunkSize;
        // A new matrix sized to the world in voxels, 256 × 128 × 256 with the defaults, so old
        // terrain data is not carried over.
        voxeland.mat = new Voxeland5.Matrix3<byte>(voxeland.sizeX, voxeland.sizeY, voxeland.sizeZ);
        voxeland.chunkSize = VoxelChunkSize;
        voxeland.chunks = new Voxeland5.VoxelChunkInfo[chunkData.Length];
        for (int i = 0; i < chunkData.Length; i++)
        {
            // Clears the previous level's voxels so that any cell outside every box is air.
            System.Array.Clear(chunkData[i].voxels, 0, chunkData[i].voxels.Length);
            // Works out the chunk origin from i: x = i % width, y = i / layer and z = (i / width)
            // % depth, each times 32. For i = 75 that gives (3,1,1) × 32 = (96, 32, 32).
            Vector3Int chunkMin = new Vector3Int(i % worldSizeInChunks.x, i / horizontalWorldSizeInChunks, i / worldSizeInChunks.x % worldSizeInChunks.z) * VoxelChunkSize;
            voxeland.chunks[i] = new Voxeland5.VoxelChunkInfo { Min = chunkMin, centerPt = chunkMin };
        }
        // Later boxes overwrite earlier ones where they overlap. Cells outside the world are
        // skipped, and each value goes to both the chunks and the matrix, which keeps the two
        // matched.
        foreach (TerrainBox box in level.terrain)
        {
            for (int x = box.min.x; x <= box.max.x; x++)
                for (int y = box.min.y; y <= box.max.y; y++)
                    for (int z = box.min.z; z <= box.max.z; z++)
                    {
                        if (TryGetChunkAndIndex(new Vector3Int(x, y, z), out int chunkIndex, out int index))
                        {
                            chunkData[chunkIndex].voxels[index] = box.material;
                            voxeland.mat.Data[x, y, z] = box.material;
                        }
                    }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReadFromVoxeland(Vector3Int min, Vector3Int max)
    {
        // Copies the matrix into the chunks over an inclusive box, skipping cells outside the
        // world; it is the reverse of the copy in LoadLevelTerrain.
        Voxeland5.Matrix3<byte> mat = VoxelandManager.instance.voxeland.mat;
        for (int x = min.x; x <= max.x; x++)
            for (int y = min.y; y <= max.y; y++)
                for (int z = min.z; z <= max.z; z++)
                {
                    if (TryGetChunkAndIndex(new Vector3Int(x, y, z), out int chunkIndex, out int index))
                    {
                        chunkData[chunkIndex].voxels[index] = mat.Data[x, y, z];
                    }
                }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelModificationCache GetFreeModificationCache()
    {
        // Reuses a pooled cache when one is free, and otherwise makes one owned by this manager.
        // numCacheCoords is reset in both cases, so the cache starts empty.
        VoxelModificationCache cache = freeModificationCaches.Count > 0 ? freeModificationCaches.Pop() : new VoxelModificationCache { owner = this };
        cache.numCacheCoords = 0;
        return cache;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetChunkAndIndex(Vector3Int coord, out int chunkIndex, out int index)
    {
        chunkIndex = -1;
        index = -1;
        // Negative coordinates are rejected first because C# integer division truncates toward
        // zero: x = −1 would give chunk 0 and a remainder of −1.
        if (coord.x < 0 || coord.y < 0 || coord.z < 0)
        {
            return false;
        }
        int chunkX = coord.x / VoxelChunkSize;
        int chunkY = coord.y / VoxelChunkSize;
        int chunkZ = coord.z / VoxelChunkSize;
        // Upper bound check in chunks; with the defaults, x = 256 falls in chunk 8 and is
        // rejected.
        if (chunkX >= worldSizeInChunks.x || chunkY >= worldSizeInChunks.y || chunkZ >= worldSizeInChunks.z)
        {
            return false;
        }
        // For cell (100, 40, 70), the chunk is (3, 1, 2), so chunkIndex = 3 + 2×8 + 1×64 = 83. The
        // index is 4 + 6×32 + 8×1024 = 8388.
        chunkIndex = chunkX + chunkZ * worldSizeInChunks.x + chunkY * horizontalWorldSizeInChunks;
        index = coord.x % VoxelChunkSize + (coord.z % VoxelChunkSize) * VoxelChunkSize + (coord.y % VoxelChunkSize) * VoxelChunkSize * VoxelChunkSize;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte GetVoxel(Vector3Int coord)
    {
        // A cell outside the world returns 0, the same as air.
        return TryGetChunkAndIndex(coord, out int chunkIndex, out int index) ? chunkData[chunkIndex].voxels[index] : (byte)0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetVoxelAtIndex(int chunkX, int chunkY, int chunkZ, int index, byte value)
    {
        // Uses the same layout as TryGetChunkAndIndex but checks nothing, so the chunk coordinates
        // and the index must already be in range, for example taken from that method or from
        // GetChunkCoordsFromIndex.
        chunkData[chunkX + chunkZ * worldSizeInChunks.x + chunkY * horizontalWorldSizeInChunks].voxels[index] = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasAnyVoxelNominal(Vector3Int coord)
    {
        // Any nonzero id counts as filled. Cells outside the world read 0, so they count as empty.
        return GetVoxel(coord) != 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyCorner_SetTrue(Vector3Int coord, Vector3 objDimensions)
    {
        // The far corner is the last cell the object covers once its size is rounded up; dims
        // (1.5, 2, 1) placed at (10, 0, 5) give far (11, 1, 5).
        Vector3Int far = coord + new Vector3Int(Mathf.CeilToInt(objDimensions.x), Mathf.CeilToInt(objDimensions.y), Mathf.CeilToInt(objDimensions.z)) - Vector3Int.one;
        for (int i = 0; i < 8; i++)
        {
            // Bits 0, 1 and 2 of i choose the near or far value on x, y and z, visiting all 8
            // corners. Only the corners are tested, not interior or face cells.
            Vector3Int corner = new Vector3Int((i & 1) == 0 ? coord.x : far.x, (i & 2) == 0 ? coord.y : far.y, (i & 4) == 0 ? coord.z : far.z);
            if (HasAnyVoxelNominal(corner))
            {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetShapeMaterial(Vector3 pos, bool includeEmpty = true)
    {
        // The position is floored, so 2.9 maps to cell 2 and −0.1 maps to −1, which is outside the
        // world and reads 0.
        return GetVoxel(Vector3Int.FloorToInt(pos));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelMaterial GetMaterialAt(Vector3Int coord)
    {
        int value = GetVoxel(coord);
        // An id of 0 or one past the end of the list gives Air instead of throwing.
        return value > 0 && value < voxelMaterials.Count ? voxelMaterials[value] : VoxelMaterial.Air;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelSimType GetSimType(VoxelMaterial material)
    {
        // Any positive crackHealth makes the material destructible; zero or less makes it
        // indestructible.
        return material.crackHealth > 0 ? VoxelSimType.Destructible : VoxelSimType.Indestructible;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelMaterial GetMaterialFromVal(int value)
    {
        // The same mapping as GetMaterialAt, but from a raw id.
        return value > 0 && value < voxelMaterials.Count ? voxelMaterials[value] : VoxelMaterial.Air;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int CompareHierarchyOrder(Transform a, Transform b)
    {
        // Builds a path from the root to each transform, then compares sibling indices at the
        // first level where the paths differ. When one path is a prefix of the other, the ancestor
        // sorts first, and identical transforms return 0.
        List<Transform> pathA = new List<Transform>();
        for (Transform t = a; t != null; t = t.parent)
        {
            pathA.Insert(0, t);
        }
        List<Transform> pathB = new List<Transform>();
        for (Transform t = b; t != null; t = t.parent)
        {
            pathB.Insert(0, t);
        }
        for (int i = 0; i < Mathf.Min(pathA.Count, pathB.Count); i++)
        {
            if (pathA[i] != pathB[i])
            {
                return pathA[i].GetSiblingIndex().CompareTo(pathB[i].GetSiblingIndex());
            }
        }
        return pathA.Count.CompareTo(pathB.Count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceInfo QueryOre(Vector3Int coord)
    {
        // Returns the material through its ResourceInfo base, so air cells give the Air material
        // rather than null.
        return GetMaterialAt(coord);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelMaterial GetVoxelType(ResourceInfo ore, Vector3Int coord, bool matchOre = true)
    {
        VoxelMaterial material = GetMaterialAt(coord);
        // When matchOre is false, whatever material is there is returned; otherwise the result is
        // Air unless it equals ore.
        return !matchOre || material == ore ? material : VoxelMaterial.Air;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Dig(Vector3Int coord, Inventory? output, BuilderInfo digger, VoxelMaterial material)
    {
        // Cells outside the world or already empty return false and change nothing.
        if (!TryGetChunkAndIndex(coord, out int chunkIndex, out int index) || chunkData[chunkIndex].voxels[index] == 0)
        {
            return false;
        }
        // Dig writes only to chunkData; it does not write to the Voxeland matrix.
        chunkData[chunkIndex].voxels[index] = 0;
        // Resources are added only when both an output and a material are supplied, and they come
        // from the material passed in, not from the cell.
        if (output.HasValue && material != null)
        {
            Inventory inv = output.Value;
            inv.AddResources(material);
        }
        return true;
    }

    public List<IVoxelChunkOccludable> occludables = new List<IVoxelChunkOccludable>();
    public Dictionary<int, int> _occludableColumns;

    public Dictionary<int, int> occludableColumns
    {
        get
        {
            // Built once, on first access, mapping each chunk index to its column as index mod the
            // layer size, so 75 maps to 75 % 64 = 11. Changes to world size after that are not
            // picked up.
            if (_occludableColumns == null)
            {
                _occludableColumns = new Dictionary<int, int>();
                for (int chunkIndex = 0; chunkIndex < horizontalWorldSizeInChunks * worldSizeInChunks.y; chunkIndex++)
                {
                    _occludableColumns[chunkIndex] = chunkIndex % horizontalWorldSizeInChunks;
                }
            }
            return _occludableColumns;
        }
    }

    public void AddOccludable(IVoxelChunkOccludable occludable)
    {
        // The Contains check keeps the list free of duplicates, at linear cost per add.
        if (!occludables.Contains(occludable))
        {
            occludables.Add(occludable);
        }
    }

    public void ManageOccludedChunks(DeactivateStaticObjects occludable)
    {
        // The object is marked visible before the state is applied, so this always enables it; no
        // occlusion test happens here.
        occludable.currentlyVisible = true;
        occludable.ApplyDisableState();
    }

    public HashSet<Vector3Int> floorMap = new HashSet<Vector3Int>();

    public Dictionary<Vector3Int, VoxelSurfaceColorFactor> surfaceColorFactors = new Dictionary<Vector3Int, VoxelSurfaceColorFactor>();
    public VoxelDataMap layerDataMap;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetSurfaceColorFactor(Vector3Int coord, out VoxelSurfaceColorFactor factor)
    {
        // A coordinate with no entry returns false and a default factor.
        return surfaceColorFactors.TryGetValue(coord, out factor);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelDataMap GetLayerDataMapDefinition()
    {
        return layerDataMap;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Voxeland5.Voxeland.VoxelProject GetVoxelProjectByIndex(int chunkIndex)
    {
        // Returns a new empty project on each call, whatever the index.
        return new Voxeland5.Voxeland.VoxelProject();
    }

}
