/*
 * Asset that describes how a hologram preview is drawn. It holds the renderables, each a mesh,
 * submesh and material set placed by a TRS matrix, plus an optional point light, mesh variation
 * sets, axle matrix overrides and start and end HVC connector sets. The authored fields carry
 * ReadOnly, so the inspector shows them but does not allow editing. The instance section below
 * holds runtime buffers, counted separately for the default, invalid, deconstruct,
 * out-of-inventory and build-effect states.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "Hologram_", menuName = "Hologram Data")]
public class HologramPreviewData : ScriptableObject
{
    [Header("General")]
    [ReadOnly]
    public bool usePointLight;
    [ReadOnly]
    public Vector3 pointLightPosition;
    [ReadOnly]
    public float pointLightRange;
    [ReadOnly]
    public float pointLightIntensity;

    [Space(10)]
    [ReadOnly]
    public RenderableData[] renderableData;

    [Space(10)]
    [ReadOnly]
    public bool useSkips;

    [Header("Mesh Variations")]
    [ReadOnly]
    public MeshVariationSet[] meshVariationSet;

    [Header("Axle Connectors")]
    [ReadOnly]
    public bool useAxleConnectors;
    /// <summary>
    /// Each override refers back to one renderableData entry through renderableDataIndex.
    /// </summary>
    [ReadOnly]
    public AxleTRSMatrixOverride[] axleTrsMatrixOverrides;

    [Header("HVC")]
    [ReadOnly]
    public bool useHVC;
    [ReadOnly]
    public int[] startHVCConnectorSet;
    [ReadOnly]
    public int[] endHVCConnectorSet;

    #region Instance Object Values

    /// <summary>
    /// The build-effect property blocks and the be_ lists are kept as lists of arrays, with
    /// buildEffectPropBlockArrayCount tracking how many arrays are in use.
    /// </summary>
    public List<MaterialPropertyBlock> buildEffectPropertyBlocks;
    public int buildEffectPropBlockArrayCount;
    public List<float[]> be_isErasing;
    public List<float[]> be_progress;
    public List<float[]> be_uvRescale;
    public List<float[]> be_uvOffset;
    public List<float[]> be_uvBackwards;
    public List<Vector4[]> be_startPoint;
    public List<Vector4[]> be_endPoint;
    public List<IHologramRenderable> registeredSources;
    public RenderableDataInstanceCollection[] renderableInstances;

    public int defaultCount;
    public int invalidCount;
    public int deconstructCount;
    public int outOfInventoryCount;
    public int buildEffectCount;

    #endregion

    [Serializable]
    public struct AxleTRSMatrixOverride
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public int renderableDataIndex;
    }

    [Serializable]
    public struct MeshVariationSet
    {
        public int[] renderableInstanceIndices;
    }

    [Serializable]
    public struct RenderableData
    {
        /// <summary>
        /// Places the mesh relative to the preview it belongs to.
        /// </summary>
        public Matrix4x4 trsMatrix;
        public Mesh mesh;
        public int submeshIndex;
        public HologramMaterialSet materialSet;
        public bool isAxle;
        public bool isEndHVC;
    }

    /// <summary>
    /// Per-renderable runtime buffers. Each state keeps a list of matrix lists plus three counters:
    /// instances, allocated arrays and arrays currently active.
    /// </summary>
    public class RenderableDataInstanceCollection
    {
        public List<List<Matrix4x4>> defaultTrsMatrixArray;
        public List<List<Matrix4x4>> invalidTrsMatrixArray;
        public List<List<Matrix4x4>> deconstructTrsMatrixArray;
        public List<List<Matrix4x4>> outOfInventoryTrsMatrixArray;
        public List<List<Matrix4x4>> buildEffectTrsMatrixArray;

        public List<Matrix4x4> axleTrsMatrixArray;
        public List<Matrix4x4> hvcEndTrsMatrixArray;

        public int defaultCount;
        public int invalidCount;
        public int deconstructCount;
        public int outOfInventoryCount;
        public int buildEffectCount;

        public int defaultArrayCount;
        public int invalidArrayCount;
        public int deconstructArrayCount;
        public int outOfInventoryArrayCount;
        public int buildEffectArrayCount;

        public int activeDefaultArrayCount;
        public int activeInvalidArrayCount;
        public int activeDeconstructArrayCount;
        public int activeOutOfInventoryArrayCount;
        public int activeBuildEffectArrayCount;

        public List<bool> skipsArray;
        public Mesh mesh;
        public int submeshIndex;
        public HologramMaterialSet materialSet;
    }
}
