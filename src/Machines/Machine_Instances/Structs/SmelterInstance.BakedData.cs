/*
 * Holds precomputed machine data stored in a ScriptableObject asset: matrices, light, particle,
 * collider, audio and port arrays, outline info, snap-box geometry and per-face geometry.
 * BakedSnapBoxData answers ramp questions per machine variation and falls back to one shared edge
 * when there is no per-variation entry. BakedFaceData maps slice directions on a face to its
 * stored axis vectors, and BakedMachineData.GetFace picks the face whose normal best matches a
 * given direction. The two structs are serializable, so Unity stores them inside the asset with
 * the other baked fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

[System.Serializable]
public struct BakedSnapBoxData
{
    public Vector3[] vertices;
    public SnapBoxEdge rampRemovedEdge;
    public List<SnapBoxEdge> rampRemovedEdges;

    /// <summary>
    /// A variation counts as a ramp when its resolved removed edge is anything other than
    /// SnapBoxEdge.None.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsRamp(int variationIndex) => GetRampRemovedEdge(variationIndex) != SnapBoxEdge.None;

    /// <summary>
    /// The per-variation list wins when it exists and the index is in range; otherwise the single
    /// rampRemovedEdge is used. Example: with two list entries, index 1 reads rampRemovedEdges[1],
    /// while index 2 or -1 returns rampRemovedEdge.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SnapBoxEdge GetRampRemovedEdge(int variationIndex) => rampRemovedEdges != null && variationIndex >= 0 && variationIndex < rampRemovedEdges.Count ? rampRemovedEdges[variationIndex] : rampRemovedEdge;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetRampNormal(int variationIndex) => default;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FaceCheckCast(Vector3 boxBottomCenter, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir, int variationIndex) {
        hitPos = default;
        normalDir = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool FaceCheckCastRamp(Vector3 boxBottomCenter, Vector3 rayOrigin, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir, int variationIndex) {
        hitPos = default;
        normalDir = default;
        return false;
    }
}

[System.Serializable]
public struct BakedFaceData
{
    public Vector3 bottomLeftPos;
    public Vector3 bottomRightPos;
    public Vector3 topLeftPos;
    public Vector3 topRightPos;
    public float xSize;
    public float ySize;
    public Vector3 normal;
    public Vector3 leftDir;
    public Vector3 rightDir;
    public Vector3 upDir;
    public Vector3 downDir;
    public FaceAxis faceAxis;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetHitSliceDirection(Vector2 faceAimPos, float xSlice, float ySlice, out FacePlaneSliceDirection direction, out FacePlaneSliceDirection fallbackDirection) {
        direction = default;
        fallbackDirection = default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetDirectionVector(FacePlaneSliceDirection direction) {
        switch (direction) {
            case FacePlaneSliceDirection.Up: return upDir;
            case FacePlaneSliceDirection.Right: return rightDir;
            case FacePlaneSliceDirection.Down: return downDir;
            case FacePlaneSliceDirection.Left: return leftDir;
            // Any value other than the four sides yields Vector3.zero, and the rotating overload
            // keeps that at zero.
            default: return Vector3.zero;
        }
    }

    /// <summary>
    /// Multiplying a Quaternion by a Vector3 rotates the vector, so the result keeps the length of
    /// the stored axis.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetDirectionVector(FacePlaneSliceDirection direction, Quaternion rotation) => rotation * GetDirectionVector(direction);
}

public class BakedMachineData : ScriptableObject
{
    /// <summary>
    /// NaughtyAttributes' ReadOnly shows these fields in the Inspector but greys them out for
    /// editing; it does not stop code from writing them.
    /// </summary>
    [ReadOnly] public MachineMatrices.MatrixInstData[] matrices;
    [ReadOnly] public int[] dynamicIndices;
    [ReadOnly] public int[] forceUpdateIndices;
    [ReadOnly] public Matrix4x4[] dynamicInitialValues;
    [ReadOnly] public Matrix4x4 rootMatrix; //This is the local to world matrix of the root prefab instance

    [ReadOnly] public bool hasLightData;
    [ReadOnly] public bool hasUnityLights;
    [ReadOnly] public bool hasDynamicLights;
    [ReadOnly] public BakedMachineLightData[] lightData;

    [ReadOnly] public bool allLightsStaticParams;

    [ReadOnly] public bool hasParticleData;
    [ReadOnly] public bool hasDynamicParticles;
    [ReadOnly] public bool hasColliderData;
    [ReadOnly] public bool hasPortData;
    public float maxParticleRange;
    [ReadOnly] public BakedMachineParticleData[] particleData;

    [ReadOnly] public BakedColliderData[] colliderData;

    [ReadOnly] public bool hasAudioData;
    [ReadOnly] public BakedAudioData[] audioData;
    [ReadOnly] public BakedPortData[] portData;

    [Tooltip("Used for rendering outlines on the machine")]
    [ReadOnly] public List<MachineMatrices.OutlineRenderingInfo> outlineInfo;

    [ReadOnly] public BakedSnapBoxData snapBoxData;

    [ReadOnly] public BakedFaceData[] faceData;

    //Big dicts only use for large machines. Is a lookup table to find the xfm or light index from a arbitrary hashvalue.
    public Dictionary<int, int> _xfmIndices;
    /// <summary>
    /// Unity's serializer does not store Dictionary fields, so unlike the arrays these two are not
    /// kept in the asset and stay null until code fills them.
    /// </summary>
    public Dictionary<int, int> _lightIndices;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RenderOutline(ref Matrix4x4[] runtimeMatrices, ref MachineMatrices.MachineMatrixData instMatData) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWorldMatrices(in MachineMatrices.MachineMatrixData writeData, ref Matrix4x4[] runtimeWorldMatrices) { }

    //Update inst transforms
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToTransforms(in Matrix4x4[] worldMatrices, in List<Transform> forceUpdateXfms) { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetFace(Vector3 normal, out BakedFaceData bestFace) {
        bestFace = default;
        // Starting at float.MinValue lets the first face with any larger dot product take the
        // lead.
        float bestDot = float.MinValue;
        for (int i = 0; faceData != null && i < faceData.Length; i++) {
            float dot = Vector3.Dot(faceData[i].normal, normal);
            // Strict greater-than keeps the earlier face on ties. Example: for normal (0,1,0) and
            // faces with normals (1,0,0) and (0,1,0), the dots are 0 and 1, so the second face is
            // chosen.
            if (dot > bestDot) {
                bestDot = dot;
                bestFace = faceData[i];
            }
        }
        // Returns false when faceData is null or empty, leaving bestFace at its default.
        return bestDot > float.MinValue;
    }
}
