/*
 * Defines the base component for voxel actions and the ordering used to sort them. Subclasses
 * override PerformAction, Cleanup, isGroup and GetBounds. CompareTo reads those bounds and flags
 * and asks LevelGenerator.Instance.workspace for box tests, action types and hierarchy order. It
 * settles a pair in stages: one-sided overlap, group collisions, action-type rules, containment,
 * type precedence, and finally transform hierarchy. CompareTransformHierarchy is a separate static
 * ordering over transforms that puts ancestors first, then groups, then lower sibling indices.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelActionComponent : MonoBehaviour, System.IComparable<VoxelActionComponent>
{
    public int cachedSortOrder = 0;

    [MethodImpl(MethodImplOptions.NoInlining)] public virtual void PerformAction() { }
    [MethodImpl(MethodImplOptions.NoInlining)] public virtual void Cleanup() { }
    public virtual bool isGroup
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return false; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public virtual void GetBounds(ref bool isEmpty, ref Vector3Int min, ref Vector3Int max) { }

    /// <summary>
    /// Every comparison past the identity check reads LevelGenerator.Instance.workspace, so it must
    /// be set. The later hierarchy fallbacks turn any hierarchy result into -1 or 1, so two
    /// distinct components are never treated as equal there.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public int CompareTo(VoxelActionComponent other)
    {
        if (this == other)
        {
            return 0;
        }

        LevelWorkspace workspace = LevelGenerator.Instance.workspace;

        bool isEmpty = false;
        Vector3Int a0 = default(Vector3Int), a1 = default(Vector3Int);
        // The base GetBounds leaves its arguments untouched. A component that does not override it
        // therefore counts as non-empty, with both corners at (0,0,0).
        GetBounds(ref isEmpty, ref a0, ref a1);
        bool isEmpty2 = false;
        Vector3Int b0 = default(Vector3Int), b1 = default(Vector3Int);
        other.GetBounds(ref isEmpty2, ref b0, ref b1);

        bool aIntersectsB = false;
        bool bIntersectsA = false;
        if (!isEmpty && !isEmpty2)
        {
            // Intersects is evaluated with the boxes in both argument orders and both answers are
            // kept. A difference between them decides the order just below, and the Add, Remove
            // and Join rules reuse both flags later.
            aIntersectsB = workspace.Intersects(in a0, in a1, in b0, in b1);
            bIntersectsA = workspace.Intersects(in b0, in b1, in a0, in a1);
            if (isGroup || other.isGroup)
            {
                if (aIntersectsB && bIntersectsA)
                {
                    // if we have a collision, just sort on its position in the hierarchy
                    return workspace.voxelManager.CompareHierarchyOrder(transform, other.transform);
                }
            }
            // bool.CompareTo ranks false before true. If only aIntersectsB is true the result is
            // 1, so this component sorts after other; if only bIntersectsA is true, it sorts
            // first. Equal flags fall through to the type rules.
            int compareBounds = aIntersectsB.CompareTo(bIntersectsA);
            if (compareBounds != 0)
            {
                return compareBounds;
            }
        }

        // The action type comes from the actions panel's lookup on the GameObject, not from the
        // component itself.
        VoxelActionType firstType = workspace.actionsPanel.GetActionFromActionObject(gameObject);
        VoxelActionType secondType = workspace.actionsPanel.GetActionFromActionObject(other.gameObject);

        // If either side's type is outside the six listed here and in the next switch, all type
        // and containment rules are skipped and the pair is placed purely by hierarchy order.
        switch(firstType)
        {
            case VoxelActionType.Overwrite:
            case VoxelActionType.Destruction:
            case VoxelActionType.Join:
            case VoxelActionType.Detach:
            case VoxelActionType.Add:
            case VoxelActionType.Remove:
                break;
            default:
                if (workspace.voxelManager.CompareHierarchyOrder(transform, other.transform) < 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
        }
        switch (secondType)
        {
            case VoxelActionType.Overwrite:
            case VoxelActionType.Destruction:
            case VoxelActionType.Join:
            case VoxelActionType.Detach:
            case VoxelActionType.Add:
            case VoxelActionType.Remove:
                break;
            default:
                if (workspace.voxelManager.CompareHierarchyOrder(transform, other.transform) < 0)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
        }

        // if they're equal, use hierarchy order instead
        if (secondType == firstType)
        {
            if (workspace.voxelManager.CompareHierarchyOrder(transform, other.transform) < 0)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }

        // else if add or remove
        // if add comes before remove and it intersects or
        // it contains remove, add should go first
        bool aContainsB = false;
        bool bContainsA = false;
        if (!isEmpty && !isEmpty2)
        {
            // Containment is tested both ways, like intersection, but the comparison below is
            // reversed. If this box contains the other and not the reverse,
            // bContainsA.CompareTo(aContainsB) compares false with true and gives -1, so the
            // containing action goes first.
            aContainsB = workspace.Contains(in a0, in a1, in b0, in b1);
            bContainsA = workspace.Contains(in b0, in b1, in a0, in a1);
            int compareBounds = bContainsA.CompareTo(aContainsB);
            if (compareBounds != 0)
            {
                return compareBounds;
            }
        }

        // When bounds did not decide, Overwrite precedes Destruction. After that, Overwrite,
        // Destruction and Detach each precede any different type when they are the first operand.
        if (firstType == VoxelActionType.Overwrite && secondType == VoxelActionType.Destruction)
        {
            return -1;
        }
        if (firstType == VoxelActionType.Destruction && secondType == VoxelActionType.Overwrite)
        {
            return 1;
        }

        if (firstType == VoxelActionType.Overwrite && secondType != VoxelActionType.Overwrite)
        {
            return -1;
        }
        if (firstType == VoxelActionType.Destruction && secondType != VoxelActionType.Destruction)
        {
            return -1;
        }
        if (firstType == VoxelActionType.Detach && secondType != VoxelActionType.Detach)
        {
            return -1;
        }
        if (firstType == VoxelActionType.Add && secondType == VoxelActionType.Remove)
        {
            if (aIntersectsB || aContainsB)
            {
                return -1;
            }
        }
        // (firstType == Add && secondType == Join)
        // Add goes first if it intersects
        if (firstType == VoxelActionType.Add && secondType == VoxelActionType.Join)
        {
            if (aIntersectsB)
            {
                return -1;
            }
        }

        // if remove comes before add and it wouldn't be contained by add,
        // remove should go first; if they intersect, add goes first
        if (firstType == VoxelActionType.Remove && secondType == VoxelActionType.Add)
        {
            // If the Add box (other) intersects this Remove box, the result is 1 and Add goes
            // first. If it neither intersects nor contains it, -1 puts Remove first. If it
            // contains it without intersecting, no rule here applies and hierarchy order decides.
            if (bIntersectsA || !bContainsA)
            {
                return bIntersectsA ? 1 : -1;
            }
        }
        // A Join whose box lies inside an Add's box goes first.
        if (firstType == VoxelActionType.Join && secondType == VoxelActionType.Add)
        {
            if (bContainsA)
            {
                return -1;
            }
        }

        // if they're still equal, use hierarchy order
        if (workspace.voxelManager.CompareHierarchyOrder(transform, other.transform) < 0)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Orders two transforms without using the workspace. An ancestor sorts before its descendant;
    /// otherwise a group sorts before a non-group; otherwise the first differing sibling indices
    /// under a shared parent decide.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static int CompareTransformHierarchy(Transform a, Transform b, bool aGroup, bool bGroup)
    {
        // if they're both on the same hierarchy chain then it depends on their hierarchy depth
        // otherwise groups come first, then sibling indices decide

        int depthU = 0;
        // Depth counts the transform itself, so a root has depth 1 and a child of a root has depth
        // 2.
        Transform pathU = a;
        while (pathU != null)
        {
            pathU = pathU.parent;
            ++depthU;
        }

        int depthV = 0;
        Transform pathV = b;
        while (pathV != null)
        {
            pathV = pathV.parent;
            ++depthV;
        }

        // When depths differ, the deeper transform's parent chain is searched for the shallower
        // one. Finding it means both lie on one chain and the descendant goes after: a below b
        // returns 1, b below a returns -1. If it is not found, the checks below still apply.
        if (depthU != depthV)
        {
            if (depthU > depthV)
            {
                Transform search = a;
                while (search != null)
                {
                    if (search == b)
                    {
                        return 1;
                    }
                    search = search.parent;
                }
            }
            if (depthU < depthV)
            {
                Transform search = b;
                while (search != null)
                {
                    if (search == a)
                    {
                        return -1;
                    }
                    search = search.parent;
                }
            }
        }

        if (aGroup && !bGroup)
        {
            return -1;
        }
        if (bGroup && !aGroup)
        {
            return 1;
        }

        // The deeper path is lifted by the depth difference so both paths sit at the same depth;
        // with depths 4 and 2, pathU moves up two parents.
        pathU = a;
        pathV = b;
        for (int i = depthV; i < depthU; ++i)
        {
            pathU = pathU.parent;
        }
        for (int i = depthU; i < depthV; ++i)
        {
            pathV = pathV.parent;
        }
        for (int i = 0; i < Mathf.Min(depthU, depthV); ++i)
        {
            // Sibling indices are compared only once both paths share a parent; until then both
            // climb one level. Two roots both have null parents, which compare equal, so their own
            // sibling indices are used.
            int compare = pathU.parent == pathV.parent ? pathU.GetSiblingIndex().CompareTo(pathV.GetSiblingIndex()) : 0;
            if (compare != 0)
            {
                return compare;
            }
            else
            {
                pathU = pathU.parent;
                pathV = pathV.parent;
            }
        }

        // Reached when no level differs, for example when a and b are the same transform. The
        // assertion reports it and the pair counts as equal.
        Debug.Assert(false, "TODO: Hierarchy compare");

        return 0;
    }
}
