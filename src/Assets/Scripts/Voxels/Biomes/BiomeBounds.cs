/*
 * Describes an integer box that belongs to one biome and has a border role, and splits a shared
 * list of such boxes in place where biomes meet. SplitBound does all the cloning and insertion.
 * SplitIntoBorders, CutAndSplit and MarkBorderOverlap call it and then move the caller's ref
 * indexes by the number of entries it inserted. Biomes are resolved by name through
 * VoxelSurveyor's preloaded level data when the biome reference is null. linkedBiomes collects the
 * Unity instance IDs of biomes that share a border. voxMin and voxMax are not serialized and must
 * be set before TestMutualExternalBorder gives meaningful results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Profiling;
using Voxeland5;
using Debug = UnityEngine.Debug;

[Serializable]
public class BiomeBounds
{
    /// <summary>
    /// Depth by which the low-z wall slab in SplitBound reaches below the cut, giving a z range of
    /// cutMin.z - 2 up to cutMin.z.
    /// </summary>
    public const int BORDER_OVERLAP = 2;

    public string biomeName;

    public Vector3Int min;
    public Vector3Int max;

    /// <summary>
    /// Each nonzero component marks the side that faces outward: negative means the min face,
    /// positive the max face. SplitBound sets exactly one axis to ±1 when setBorderFacing is true.
    /// </summary>
    public Vector3Int borderFacing;
    [NonSerialized]
    public Vector3Int voxMin;
    [NonSerialized]
    public Vector3Int voxMax;

    public enum BorderType
    {
        Interior,
        OverlapBorder,
        ExternalBorder,
    }

    public BorderType borderType;

    [NonSerialized]
    public Biome biome;

    public List<int> linkedBiomes;


    /// <summary>
    /// Falls back to a lookup by name without storing the result in biome. Returns null when
    /// neither the reference nor the name resolves.
    /// </summary>
    public BiomeDefinition biomeDef
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            Biome biomeRef = biome;
            if (biomeRef == null && biomeName != null)
            {
                biomeRef = VoxelSurveyor.instance.preloadedLevelData.GetBiomeByName(biomeName);
            }

            if (biomeRef != null)
            {
                return biomeRef.biome;
            }

            return null;
        }
    }

    public Voxeland5.Voxeland voxeland
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (biome != null)
            {
                return biome.voxeland;
            }

            return null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        // The "alt method" part prints the x extent when borderFacing.x is nonzero, and the y
        // extent otherwise.
        return "biome Bounds : " + biomeName + " Type : " + borderType + " from " + min + " - " + max + " borderFacing : " + borderFacing + " alt method : " + ((borderFacing.x != 0) ? min.x : min.y) + "-" + ((borderFacing.x != 0) ? (max.x) : (max.y));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetVoxelandOffset(out int vx, out int vy, out int vz)
    {
        // World position divided by VOXEL_SIZE, truncated, minus 2 on each axis. A biome at x = 4
        // * VOXEL_SIZE gives vx = 2. Requires biome to be set.
        vx = (int)((biome.transform.position.x) / Voxeland.VOXEL_SIZE) - 2;
        vy = (int)((biome.transform.position.y) / Voxeland.VOXEL_SIZE) - 2;
        vz = (int)((biome.transform.position.z) / Voxeland.VOXEL_SIZE) - 2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Overlaps(BiomeBounds bb2)
    {
        int oldMinX = min.x; int oldMinY = min.y; int oldMinZ = min.z;
        int oldMaxX = max.x; int oldMaxY = max.y; int oldMaxZ = max.z;
        int newMinX = bb2.min.x; int newMinY = bb2.min.y; int newMinZ = bb2.min.z;
        int newMaxX = bb2.max.x; int newMaxY = bb2.max.y; int newMaxZ = bb2.max.z;

        bool result = false;

        // Strict comparisons, so boxes that only touch do not overlap. For example, x ranges 0–10
        // and 10–20 give false.
        if (
            newMinX < oldMaxX &&
            newMaxX > oldMinX &&
            newMinY < oldMaxY &&
            newMaxY > oldMinY &&
            newMinZ < oldMaxZ &&
            newMaxZ > oldMinZ)
        {
            result = true;
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Overlaps(Vector3Int minTest, Vector3Int maxTest)
    {
        // Inclusive comparisons, unlike the BiomeBounds overload, so boxes that share a face count
        // as overlapping.
        return (min.x <= maxTest.x &&
            max.x >= minTest.x &&
            min.y <= maxTest.y &&
            max.y >= minTest.y &&
            min.z <= maxTest.z &&
            max.z >= minTest.z);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetIntersect(BiomeBounds bb2, out Vector3Int cutMin, out Vector3Int cutMax)
    {
        cutMin = new Vector3Int();
        cutMax = new Vector3Int();

        int oldMinX = min.x; int oldMinY = min.y; int oldMinZ = min.z;
        int oldMaxX = max.x; int oldMaxY = max.y; int oldMaxZ = max.z;

        int newMinX = bb2.min.x; int newMinY = bb2.min.y; int newMinZ = bb2.min.z;
        int newMaxX = bb2.max.x; int newMaxY = bb2.max.y; int newMaxZ = bb2.max.z;

        // Takes the larger min and the smaller max on each axis. X ranges 0–10 and 6–20 give 6–10.
        // There is no check for disjoint boxes; for them cutMin ends up above cutMax on some axis.
        cutMin.x = Mathf.Max(oldMinX, newMinX); cutMax.x = Mathf.Min(oldMaxX, newMaxX);
        cutMin.y = Mathf.Max(oldMinY, newMinY); cutMax.y = Mathf.Min(oldMaxY, newMaxY);
        cutMin.z = Mathf.Max(oldMinZ, newMinZ); cutMax.z = Mathf.Min(oldMaxZ, newMaxZ);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsInside(Vector3Int testPt)
    {
        return IsInside(testPt.x, testPt.y, testPt.z);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsInside(int x, int y, int z)
    {
        // Half-open test: min is inclusive and max is exclusive on every axis.
        return (max.x > x &&
                min.x <= x &&
                max.y > y &&
                min.y <= y &&
                max.z > z &&
                min.z <= z);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SplitIntoBorders(List<BiomeBounds> biomeBounds, ref int index)
    {
        BiomeBounds baseBounds = biomeBounds[index];

        // The new entries are inserted at index, which pushes the base entry down by the returned
        // count. Adding that count keeps index pointing at the base entry.
        index += SplitBound(baseBounds, biomeBounds, baseBounds.min, baseBounds.max, index, true);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void MarkBorderOverlap(List<BiomeBounds> biomeBounds, ref int index, ref int otherIndex)
    {
        //see if there's the same external border amongst them
        //ok then carve out just the border between them

        BiomeBounds bb1 = biomeBounds[index];
        BiomeBounds bb2 = biomeBounds[otherIndex];

        // Nothing changes unless one box's facing side lies on the other's voxel extent.
        if (TestMutualExternalBorder(bb1, bb2))
        {
            Vector3Int min;
            Vector3Int max;

            bb1.GetIntersect(bb2, out min, out max);

            // If bb1 is lower on any axis, the walls go right after bb2. Otherwise they go in
            // bb2's place and push bb2 down.
            int insertionIndex = (bb1.min.x < bb2.min.x || bb1.min.y < bb2.min.y || bb1.min.z < bb2.min.z) ? otherIndex + 1 : otherIndex;

            // Inserts four wall slabs around the intersection, each with borderFacing pointing
            // toward its own side, and no centre entry.
            int insertedCount = SplitBound(bb1, biomeBounds, min, max, insertionIndex, false, true);
            // Both indexes move when the insertion is at or before them. In either insertion case,
            // biomeBounds[otherIndex] is bb2 again afterward.
            if (insertionIndex <= index)
                index += insertedCount;
            if (insertionIndex <= otherIndex)
                otherIndex += insertedCount;

            //switch otherIndex's one to an overlap border instead of interior border
            biomeBounds[otherIndex].borderType = BorderType.OverlapBorder;

            // The name lookup here guarantees that bb2.biome is set before the instance-ID calls
            // below. bb1.biome must already be set.
            if (biomeBounds[otherIndex].biome == null)
                biomeBounds[otherIndex].biome = VoxelSurveyor.instance.preloadedLevelData.GetBiomeByName(biomeBounds[otherIndex].biomeName);

            if (bb1.linkedBiomes == null)
            {
                bb1.linkedBiomes = new List<int>();
            }
            if (!bb1.linkedBiomes.Contains(bb2.biome.GetInstanceID()))
                bb1.linkedBiomes.Add(bb2.biome.GetInstanceID());

            if (biomeBounds[otherIndex].linkedBiomes == null)
            {
                biomeBounds[otherIndex].linkedBiomes = new List<int>();
            }
            if (!biomeBounds[otherIndex].linkedBiomes.Contains(bb1.biome.GetInstanceID()))
                biomeBounds[otherIndex].linkedBiomes.Add(bb1.biome.GetInstanceID());
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TestMutualExternalBorder(BiomeBounds bb1, BiomeBounds bb2)
    {
        // Checks each box's outward side against the other box's voxel extent, in both directions.
        return MutualExternalBorderTestHelper(bb1.min, bb1.max, bb1.borderFacing, bb2.voxMin, bb2.voxMax) || MutualExternalBorderTestHelper(bb2.min, bb2.max, bb2.borderFacing, bb1.voxMin, bb1.voxMax);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool MutualExternalBorderTestHelper(Vector3Int min, Vector3Int max, Vector3Int facing, Vector3Int voxMin, Vector3Int voxMax)
    {
        // For each axis with a facing: a min face must face negative and equal voxMin, or a max
        // face must face positive and equal voxMax. The coordinate then goes to the second helper.
        if (facing.x != 0)
        {
            //near
            if (min.x == voxMin.x && facing.x < 0 && MutualExternalBorderTestHelper2(facing.x, min.x, min.x))
                return true;

            if (max.x == voxMax.x && facing.x > 0 && MutualExternalBorderTestHelper2(facing.x, max.x, max.x))
                return true;
        }

        if (facing.y != 0)
        {
            if (min.y == voxMin.y && facing.y < 0 && MutualExternalBorderTestHelper2(facing.y, min.y, min.y))
                return true;

            if (max.y == voxMax.y && facing.y > 0 && MutualExternalBorderTestHelper2(facing.y, max.y, max.y))
                return true;
        }

        if (facing.z != 0)
        {
            if (min.z == voxMin.z && facing.z < 0 && MutualExternalBorderTestHelper2(facing.z, min.z, min.z))
                return true;

            if (max.z == voxMax.z && facing.z > 0 && MutualExternalBorderTestHelper2(facing.z, max.z, max.z))
                return true;
        }

        return false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool MutualExternalBorderTestHelper2(int facing, int testMin, int testMax)
    {
        // A positive facing passes when the coordinate, clamped up to 0, is at most 4 *
        // VOXEL_SIZE. A negative facing passes only when the coordinate is 0 or below. For facing
        // -1, -3 passes and 5 fails.
        return (facing > 0 && Mathf.Max(0, testMin, testMax) <= 4 * Voxeland.VOXEL_SIZE) ||
            (facing < 0 && Mathf.Max(0, testMin, testMax) == 0);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CutAndSplit(List<BiomeBounds> biomeBounds, ref int index, ref int otherIndex)
    {
        BiomeBounds bb1 = biomeBounds[index];
        BiomeBounds bb2 = biomeBounds[otherIndex];

        Vector3Int cutMin;
        Vector3Int cutMax;
        bb1.GetIntersect(bb2, out cutMin, out cutMax);

        // Inserts four walls plus the centre at index, which shifts bb1 down by five while index
        // follows it. Only index is adjusted; otherIndex keeps its value.
        index += SplitBound(bb1, biomeBounds, cutMin, cutMax, index, true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int SplitBound(BiomeBounds bb1, List<BiomeBounds> biomeBounds, Vector3Int cutMin, Vector3Int cutMax, int insertionIndex, bool excludeCenter, bool setBorderFacing = false)
    {
        //north/south export the whole thing
        BiomeBounds bb = (BiomeBounds)bb1.MemberwiseClone();
        bb.min.x = bb1.min.x;
        bb.min.y = bb1.min.y;
        bb.min.z = cutMax.z;
        if (setBorderFacing)
        {
            bb.borderFacing = Vector3Int.zero;
            bb.borderFacing.z = -1;
        }
        biomeBounds.Insert(insertionIndex, bb);

        bb = (BiomeBounds)bb1.MemberwiseClone();
        bb.max.x = bb1.max.x;
        bb.max.y = bb1.max.y;
        bb.max.z = cutMin.z;
        bb.min.z = cutMin.z - BORDER_OVERLAP;
        if (setBorderFacing)
        {
            bb.borderFacing = Vector3Int.zero;
            bb.borderFacing.z = 1;
        }
        biomeBounds.Insert(insertionIndex + 1, bb);

        //east/west export cut in z
        bb = (BiomeBounds)bb1.MemberwiseClone();
        bb.min.x = cutMax.x;
        bb.min.y = bb1.min.y;
        bb.max.z = cutMax.z;
        bb.min.z = cutMin.z;
        if (setBorderFacing)
        {
            bb.borderFacing = Vector3Int.zero;
            bb.borderFacing.x = -1;
        }
        biomeBounds.Insert(insertionIndex + 2, bb);

        bb = (BiomeBounds)bb1.MemberwiseClone();
        bb.max.x = cutMin.x;
        bb.max.y = bb1.max.y;
        bb.max.z = cutMax.z;
        bb.min.z = cutMin.z;
        if (setBorderFacing)
        {
            bb.borderFacing = Vector3Int.zero;
            bb.borderFacing.x = 1;
        }
        biomeBounds.Insert(insertionIndex + 3, bb);

        const int insertedWallEntries = 4;

        // The centre entry is the intersection itself, marked OverlapBorder.
        if (excludeCenter)
        {
            bb = (BiomeBounds)bb1.MemberwiseClone();
            bb.min = cutMin;
            bb.max = cutMax;
            bb.borderType = BorderType.OverlapBorder;

            if (bb.biome == null && bb.biomeName != null)
                bb1.biome = bb.biome = VoxelSurveyor.instance.preloadedLevelData.GetBiomeByName(bb.biomeName);

            if (bb.linkedBiomes == null)
                bb.linkedBiomes = new List<int>();

            bb.borderFacing = bb1.borderFacing;
            bb.voxMin = bb1.voxMin;
            bb.voxMax = bb1.voxMax;

            biomeBounds.Insert(insertionIndex + insertedWallEntries, bb);

            if (bb1.linkedBiomes == null)
                bb1.linkedBiomes = new List<int>();

            int wrappingBiomeId = bb1.biome.GetInstanceID();

            if (!bb1.linkedBiomes.Contains(wrappingBiomeId))
                bb1.linkedBiomes.Add(wrappingBiomeId);

            // The centre is a clone of bb1, so this ID equals wrappingBiomeId.
            int linkedBiomeId = bb.biome.GetInstanceID();

            if (!bb.linkedBiomes.Contains(wrappingBiomeId))
                bb.linkedBiomes.Add(wrappingBiomeId);

            if (!bb1.linkedBiomes.Contains(linkedBiomeId))
                bb1.linkedBiomes.Add(linkedBiomeId);

        }

        // Returns 4 or 5. Callers add this to any index at or after insertionIndex.
        return insertedWallEntries + ((excludeCenter) ? 1 : 0);
    }
}
