/*
 * Stores a set of voxel edits in the group's local integer space and turns them into world-cell
 * actions. VoxelModificationSet serializes the points, their material values and the materials
 * they use. It keeps its lookup dictionary, bounds and rotated world positions outside
 * serialization, and InitIndicesDictionary must run after loading, before RecordChange or
 * ClearAll. VoxelAlignedGroup snaps its transform to whole units and right angles and derives
 * integer axis vectors and an integer offset from it. PerformAction maps each stored point through
 * these and pushes it onto LevelGenerator.Instance.voxelActions.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class VoxelModificationSet
{
    /// <summary>
    /// The same index in points, matVals and rotPoints describes the same point, and indices maps
    /// each point back to that index.
    /// </summary>
    public List<Vector3Int> points;
    public List<int> matVals; // 0 means none
    /// <summary>
    /// Gains one entry for every nonzero value recorded and loses one equal entry when a value is
    /// replaced, so the same material can appear several times.
    /// </summary>
    public List<VoxelMaterial> usedMaterials;

    [System.NonSerialized] public List<Vector3Int> rotPoints;
    /// <summary>
    /// Bounds of every recorded point. RecordChange only widens them; ClearAll resets them to zero.
    /// </summary>
    [System.NonSerialized] public Vector3Int min;
    [System.NonSerialized] public Vector3Int max;
    [System.NonSerialized] public Dictionary<Vector3Int, int> indices;
    /// <summary>
    /// ToWorld reads these rather than the group's own xDir, yDir and zDir.
    /// </summary>
    [System.NonSerialized] public Vector3Int cachedXDir;
    [System.NonSerialized] public Vector3Int cachedYDir;
    [System.NonSerialized] public Vector3Int cachedZDir;

    [MethodImpl(MethodImplOptions.NoInlining)] public void InitIndicesDictionary()
    {
        // Adding a duplicate point throws ArgumentException from Dictionary.Add, so points must
        // hold each coordinate once.
        indices = new Dictionary<Vector3Int, int>();
        for (int i = 0; i < points.Count; ++i)
        {
            indices.Add(points[i], i);
        }
        // because list should be safe to initialise after serialization
        if (rotPoints == null)
        {
            rotPoints = new List<Vector3Int>();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public int[] GetLookupMap(BiomeDefinition b)
    {
        // Slot 0 stays 0 for no material, and slot i+1 holds the biome's index for
        // usedMaterials[i]. For example, usedMaterials [m0, m1] with biome indices 4 and 7 gives
        // [0, 4, 7].
        int[] mapping = new int[usedMaterials.Count + 1];
        for (int i = 0; i < usedMaterials.Count; ++i)
        {
            mapping[i + 1] = b.GetIndexForMaterial(usedMaterials[i]);
        }
        return mapping;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public byte[] GetReverseLookupMap(BiomeDefinition b)
    {
        // The inverse of GetLookupMap, indexed by biome material index: it holds i+1 for
        // usedMaterials[i] and 0 for biome materials the set does not use. With the example above,
        // entries 4 and 7 become 1 and 2. When a material appears more than once in usedMaterials,
        // its last occurrence wins.
        byte[] reverseMapping = new byte[b.materials.Count + 1];
        for (int i = 0; i < usedMaterials.Count; ++i)
        {
            int id = b.GetIndexForMaterial(usedMaterials[i]);
            reverseMapping[id] = (byte)(i + 1);
        }
        return reverseMapping;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void ClearAll()
    {
        points.Clear();
        matVals.Clear();
        usedMaterials.Clear();
        // indices and rotPoints must already exist, so InitIndicesDictionary has to have run.
        indices.Clear();
        min = Vector3Int.zero;
        max = Vector3Int.zero;
        rotPoints.Clear();
    }

    // ensures rotPoints has at least as much capacity as points
    [MethodImpl(MethodImplOptions.NoInlining)] public void EnsureRotPoints(VoxelAlignedGroup group)
    {
        // Afterwards rotPoints.Count equals points.Count: extra entries are cut off and missing
        // ones are computed with ToWorld. Entries already present keep their old values until
        // UpdateRotPoints recomputes them all.
        if (rotPoints.Capacity < points.Count)
        {
            rotPoints.Capacity = points.Count;
        }
        if (rotPoints.Count > points.Count)
        {
            rotPoints.RemoveRange(points.Count, rotPoints.Count - points.Count);
        }
        while (rotPoints.Count < points.Count)
        {
            rotPoints.Add(ToWorld(rotPoints.Count, group));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateRotPoints(VoxelAlignedGroup group)
    {
        for (int i = 0; i < rotPoints.Count; ++i)
        {
            rotPoints[i] = ToWorld(i, group);
        }
    }

    // localPoint = WorldToLocal
    [MethodImpl(MethodImplOptions.NoInlining)] public Vector3Int FromWorld(Vector3Int pt, VoxelAlignedGroup group)
    {
        // Each output component mixes the input with one component of each group axis. Output x
        // uses the z components of zDir, yDir and xDir, output y their y components, and output z
        // their x components. Unlike ToWorld, no offset is applied.
        return new Vector3Int
        (
             group.zDir.z * pt.z + group.yDir.z * pt.y + group.xDir.z * pt.x,
             group.zDir.y * pt.z + group.yDir.y * pt.y + group.xDir.y * pt.x,
             group.zDir.x * pt.z + group.yDir.x * pt.y + group.xDir.x * pt.x
        );
    }

    // localPoint = LocalToWorld
    [MethodImpl(MethodImplOptions.NoInlining)] public Vector3Int ToWorld(int index, VoxelAlignedGroup group)
    {
        Vector3Int pt = points[index];
        // Uses the set's cached axes in the same component pattern as FromWorld, then adds
        // group.cachedOffset, so the offset must be current before calling.
        return new Vector3Int
        (
            cachedZDir.z * pt.z + cachedYDir.z * pt.y + cachedXDir.z * pt.x,
            cachedZDir.y * pt.z + cachedYDir.y * pt.y + cachedXDir.y * pt.x,
            cachedZDir.x * pt.z + cachedYDir.x * pt.y + cachedXDir.x * pt.x
        ) + group.cachedOffset;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void RecordChange(Vector3Int pt, int newVal, VoxelAlignedGroup group)
    {
        // An existing point keeps its index; only its value, the material list and the bounds
        // change. Nothing happens when the value is unchanged.
        if (indices.TryGetValue(pt, out int index))
        {
            int prevVal = matVals[index];
            if (prevVal != newVal)
            {
                // The material for the old value is looked up and one matching entry removed, even
                // when prevVal is 0.
                VoxelMaterial prevMat = LevelGenerator.Instance.workspace.voxelManager.GetMaterialFromVal(prevVal);
                matVals[index] = newVal;
                usedMaterials.Remove(prevMat);
                // A new value of 0 records the point as empty without adding a material.
                if (newVal > 0)
                {
                    VoxelMaterial newMat = LevelGenerator.Instance.workspace.voxelManager.GetMaterialFromVal(newVal);
                    usedMaterials.Add(newMat);
                }

                if (min.x > pt.x)
                {
                    min.x = pt.x;
                }
                if (min.y > pt.y)
                {
                    min.y = pt.y;
                }
                if (min.z > pt.z)
                {
                    min.z = pt.z;
                }

                if (max.x < pt.x)
                {
                    max.x = pt.x;
                }
                if (max.y < pt.y)
                {
                    max.y = pt.y;
                }
                if (max.z < pt.z)
                {
                    max.z = pt.z;
                }
            }
        }
        else
        {
            // The first point sets both corners; later points widen them per axis. For example,
            // bounds (0,0,0) to (2,1,0) plus point (3,-1,0) become (0,-1,0) to (3,1,0).
            if (points.Count == 0)
            {
                min = pt;
                max = pt;
            }
            else
            {
                if (min.x > pt.x)
                {
                    min.x = pt.x;
                }
                if (min.y > pt.y)
                {
                    min.y = pt.y;
                }
                if (min.z > pt.z)
                {
                    min.z = pt.z;
                }

                if (max.x < pt.x)
                {
                    max.x = pt.x;
                }
                if (max.y < pt.y)
                {
                    max.y = pt.y;
                }
                if (max.z < pt.z)
                {
                    max.z = pt.z;
                }
            }

            // The new point is appended to points, matVals, indices and rotPoints at the same
            // index, keeping all four aligned. A value of 0 still adds a point, and no method here
            // ever removes one.
            points.Add(pt);
            matVals.Add(newVal);

            if (newVal > 0)
            {
                VoxelMaterial newMat = LevelGenerator.Instance.workspace.voxelManager.GetMaterialFromVal(newVal);
                usedMaterials.Add(newMat);
            }

            indices.Add(pt, points.Count - 1);

            rotPoints.Add(ToWorld(points.Count - 1, group));
        }
    }
}

// coordinate work
[ExecuteAlways]
public class VoxelAlignedGroup : VoxelActionComponent
{
    public VoxelModificationSet modifications;
    [System.NonSerialized] public double changeTimer = 0;

    /// <summary>
    /// Integer axis vectors of the snapped transform. All three at zero means not yet computed,
    /// which EnsureDirectionVectors relies on.
    /// </summary>
    [System.NonSerialized] public Vector3Int xDir;
    [System.NonSerialized] public Vector3Int yDir;
    [System.NonSerialized] public Vector3Int zDir;
    [System.NonSerialized] public Vector3Int cachedOffset;

    [MethodImpl(MethodImplOptions.NoInlining)] [ContextMenu("FixTransform")] public void FixTransform()
    {
        // Position is rounded to whole units and each Euler angle to the nearest multiple of 90,
        // so 44 becomes 0 and 46 becomes 90. This lines the group up with the voxel grid.
        Vector3 position = transform.position;
        position.x = Mathf.Round(position.x);
        position.y = Mathf.Round(position.y);
        position.z = Mathf.Round(position.z);
        transform.position = position;

        Quaternion q = transform.rotation;
        transform.rotation = Quaternion.Euler(Mathf.Round(q.eulerAngles.x / 90.0f) * 90.0f, Mathf.Round(q.eulerAngles.y / 90.0f) * 90.0f, Mathf.Round(q.eulerAngles.z / 90.0f) * 90.0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void EnsureDirectionVectors()
    {
        // The vectors are only computed while all three are zero, so a rotation made after the
        // first computation is not picked up here. Call UpdateDirectionVectors for that.
        if (xDir == Vector3Int.zero && yDir == Vector3Int.zero && zDir == Vector3Int.zero)
        {
            UpdateDirectionVectors();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateDirectionVectors()
    {
        FixTransform();

        // After FixTransform each axis lies along a world axis, so each component of right, up and
        // forward is snapped to 1, -1 or 0. The 0.99 threshold absorbs float error: a right vector
        // of (0, 0, -0.9999) gives xDir (0, 0, -1).
        xDir.x = transform.right.x > 0.99 ? 1 : transform.right.x < -0.99 ? -1 : 0;
        xDir.y = transform.right.y > 0.99 ? 1 : transform.right.y < -0.99 ? -1 : 0;
        xDir.z = transform.right.z > 0.99 ? 1 : transform.right.z < -0.99 ? -1 : 0;

        yDir.x = transform.up.x > 0.99 ? 1 : transform.up.x < -0.99 ? -1 : 0;
        yDir.y = transform.up.y > 0.99 ? 1 : transform.up.y < -0.99 ? -1 : 0;
        yDir.z = transform.up.z > 0.99 ? 1 : transform.up.z < -0.99 ? -1 : 0;

        zDir.x = transform.forward.x > 0.99 ? 1 : transform.forward.x < -0.99 ? -1 : 0;
        zDir.y = transform.forward.y > 0.99 ? 1 : transform.forward.y < -0.99 ? -1 : 0;
        zDir.z = transform.forward.z > 0.99 ? 1 : transform.forward.z < -0.99 ? -1 : 0;

        if (transform.right.x < -0.99)
        {
            xDir.x = -1;
        }
        if (transform.right.y < -0.99)
        {
            xDir.y = -1;
        }
        if (transform.right.z < -0.99)
        {
            xDir.z = -1;
        }

        if (transform.up.x < -0.99)
        {
            yDir.x = -1;
        }
        if (transform.up.y < -0.99)
        {
            yDir.y = -1;
        }
        if (transform.up.z < -0.99)
        {
            yDir.z = -1;
        }

        if (transform.forward.x < -0.99)
        {
            zDir.x = -1;
        }
        if (transform.forward.y < -0.99)
        {
            zDir.y = -1;
        }
        if (transform.forward.z < -0.99)
        {
            zDir.z = -1;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void UpdateCachedOffset()
    {
        cachedOffset = LevelGenerator.Instance.workspace.voxelManager.utility.RoundInt3(transform.position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] [ContextMenu("Clear Voxel Changes")] public void ClearVoxelChanges()
    {
        modifications.ClearAll();
    }
    public override bool isGroup
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return true; }
    }
    [MethodImpl(MethodImplOptions.NoInlining)] public override void GetBounds(ref bool isEmpty, ref Vector3Int min, ref Vector3Int max)
    {
        // A null set, or one without points, reports empty. Otherwise the corners are mapped with
        // the axes and offset stored at the last update, which GetBounds itself does not refresh.
        if (modifications == null || modifications.points.Count == 0)
        {
            isEmpty = true;
            return;
        }

        // Uses the same mapping as PerformAction. With unrotated axes (1,0,0), (0,1,0), (0,0,1),
        // offset (10,0,5) and a local min of (1,2,3), min becomes (11,2,8).
        min.x = cachedOffset.x + modifications.min.x * zDir.z + modifications.min.y * yDir.z + modifications.min.z * xDir.z;
        min.y = cachedOffset.y + modifications.min.x * zDir.y + modifications.min.y * yDir.y + modifications.min.z * xDir.y;
        min.z = cachedOffset.z + modifications.min.x * zDir.x + modifications.min.y * yDir.x + modifications.min.z * xDir.x;

        max.x = cachedOffset.x + modifications.max.x * zDir.z + modifications.max.y * yDir.z + modifications.max.z * xDir.z;
        max.y = cachedOffset.y + modifications.max.x * zDir.y + modifications.max.y * yDir.y + modifications.max.z * xDir.y;
        max.z = cachedOffset.z + modifications.max.x * zDir.x + modifications.max.y * yDir.x + modifications.max.z * xDir.x;
    }

    [MethodImpl(MethodImplOptions.NoInlining)] [ContextMenu("PerformAction")] public override void PerformAction()
    {
        bool isEmpty = modifications.points.Count == 0;
        if (isEmpty)
        {
            return;
        }

        // make sure we're fixed
        FixTransform();

        // The offset is refreshed on every call, but the axes only while still zero; both must be
        // set before the world bounds below are computed.
        EnsureDirectionVectors();
        UpdateCachedOffset();

        Vector3Int min = default(Vector3Int), max = default(Vector3Int);
        min.x = cachedOffset.x + modifications.min.x * zDir.z + modifications.min.y * yDir.z + modifications.min.z * xDir.z;
        min.y = cachedOffset.y + modifications.min.x * zDir.y + modifications.min.y * yDir.y + modifications.min.z * xDir.y;
        min.z = cachedOffset.z + modifications.min.x * zDir.x + modifications.min.y * yDir.x + modifications.min.z * xDir.x;

        max.x = cachedOffset.x + modifications.max.x * zDir.z + modifications.max.y * yDir.z + modifications.max.z * xDir.z;
        max.y = cachedOffset.y + modifications.max.x * zDir.y + modifications.max.y * yDir.y + modifications.max.z * xDir.y;
        max.z = cachedOffset.z + modifications.max.x * zDir.x + modifications.max.y * yDir.x + modifications.max.z * xDir.x;

        // A header is pushed before the points: the extent of the world bounds (max - min) when
        // the workspace is imported, otherwise the number of points.
        if (LevelGenerator.Instance.workspace.imported)
        {
            LevelGenerator.Instance.voxelActions.Push(new Vector3Int(max.x - min.x, max.y - min.y, max.z - min.z));
        }
        else
        {
            LevelGenerator.Instance.voxelActions.Push(modifications.points.Count);
        }

        // The type is looked up once and decides the w component of every point pushed below.
        VoxelActionType actionType = LevelGenerator.Instance.workspace.actionsPanel.GetActionFromActionObject(gameObject);

        for (int i = 0; i < modifications.points.Count; ++i)
        {
            Vector3Int localPt = modifications.points[i];
            Vector3Int pt = new Vector3Int
            (
                cachedOffset.x + localPt.x * zDir.z + localPt.y * yDir.z + localPt.z * xDir.z,
                cachedOffset.y + localPt.x * zDir.y + localPt.y * yDir.y + localPt.z * xDir.y,
                cachedOffset.z + localPt.x * zDir.x + localPt.y * yDir.x + localPt.z * xDir.x
            );

            // Each point is pushed with its material value and a Vector4 of its world cell. Its w
            // is 1 for Add, Join, Destruction and Overwrite, and 0 for Remove, Detach and any
            // other type.
            LevelGenerator.Instance.voxelActions.Push(modifications.matVals[i], new Vector4(pt.x, pt.y, pt.z, actionType == VoxelActionType.Add || actionType == VoxelActionType.Join || actionType == VoxelActionType.Destruction || actionType == VoxelActionType.Overwrite ? 1 : 0));
        }
    }
}
