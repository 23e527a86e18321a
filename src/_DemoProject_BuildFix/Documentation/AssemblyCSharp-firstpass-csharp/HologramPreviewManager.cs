/*
 * Lazily created singleton that records belt hologram previews as a map from BeltShapeVisuals to
 * TRS matrix and mirrors that state in flags on the visuals. Creating a preview writes both the
 * map and the flags. Completing a hologram preview removes only the map entry, and completing a
 * build effect clears only the visuals' build-effect fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class HologramPreviewManager : MonoBehaviour
{
    public Transform currentTransform;
    public Vector3Int currentDimensions;
    public bool isInside;
    public bool lastHitTransformIsInValidState;
    public ExplosiveInstance currentExInst;
    public static HologramPreviewManager _instance;
    public readonly Dictionary<BeltShapeVisuals, Matrix4x4> activePreviews = new Dictionary<BeltShapeVisuals, Matrix4x4>();

    public static HologramPreviewManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a fresh
            // GameObject with this component is created in that case too.
            if (_instance == null)
            {
                _instance = new GameObject("HologramPreviewManager").AddComponent<HologramPreviewManager>();
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CreateHologramPreview(Matrix4x4 matrix, BeltShapeVisuals visuals)
    {
        // The indexer overwrites an existing entry, so calling this again for the same visuals
        // replaces its matrix instead of throwing.
        instance.activePreviews[visuals] = matrix;
        visuals.currentHologramTRSMatrix = matrix;
        visuals.hasHologramPreview = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CompleteHologramPreview(Matrix4x4 matrix, BeltShapeVisuals visuals, bool immediatelyRecycle)
    {
        // The visuals' hasHologramPreview flag and stored matrix are left as they are.
        activePreviews.Remove(visuals);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CompleteBuildEffectPreview(Matrix4x4 matrix, BeltShapeVisuals visuals, bool immediatelyRecycle)
    {
        visuals.currentBuildEffect = null;
        visuals.hasBuildEffect = false;
    }
}
