using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using NaughtyAttributes;

using MaterialType = StreamedHologramData.MaterialType;

/// <summary>
/// Objects which are built in the world as production machines/etc.  (i.e., all "Machine" scriptable objects)
/// </summary>
public abstract class ProceduralObject : MonoBehaviour
{
    /// <summary>
    /// Runtime state only; it is never saved with the prefab.
    /// </summary>
    [System.NonSerialized, Header("Procedural Object")]
    public bool hasBuildEffect;

    public List<Transform> forceUpdatedTransforms;

    [Expandable] 
    public BakedMachineData bakedData;

    public bool skipOutline;

    [System.NonSerialized]
    public StreamedHologramData streamedHologram;

    [System.NonSerialized]
    public bool hasHologramPreview;
    
    //This is used for ALL transform matrix metadata required for GPUI rendering. Do not modify otherwise!!
    [NonSerialized] //Marked as non serialized despite not being set at edit time (not sure why this would even be serialized in the first place?)  But then Naughty Attributes keeps popping it in the Inspector
    public StreamedHologramData.MaterialType currentMaterialType;

    [System.NonSerialized]
    public PoolableBuildEffect currentBuildEffect;

    /// <summary>
    /// Filled at runtime. It is not serialized, so it is empty on a freshly loaded prefab.
    /// </summary>
    [System.NonSerialized, Space(10f)]
    public List<Transform> xfmListForMatrices; //All xfms that are used for GPUI hologram rendering

    [Tooltip("Used for rendering outlines on the machine")]
    [SerializeField]
    public List<OutlineMaterialSet> outlineMaterialSets;

    /// <summary>
    /// ReadOnly only locks the inspector field. The list is still serialized and can be written by
    /// code.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    public List<Renderer> nonGpuiRenderers;

    /// <summary>
    /// The main mesh of this object
    /// </summary>
    /// <remarks>
    /// this field can be null.
    /// </remarks>
    [Space(10f)]
    public Collider[] _colliders;

    /// <summary>
    /// Variation index of the _colliders field
    /// </summary>
    /// <remarks>
    /// this field can be null.
    /// </remarks>
    public VariationIndex[] _colliderVariationAssignment;

    /// <summary>
    /// Whether or not to bake in the variation, removing variants above the first from the procedural machine
    /// </summary>
    public bool shouldBakeColliders;

    /// <summary>
    /// Light proxies available on the main mesh of this object, if any
    /// </summary>
    /// <remarks>
    /// this field can be null
    /// </remarks>
    public MachineLightProxy[] lightProxies;

    /// <summary>
    /// Particle systems available on the main mesh of this object, if any
    /// </summary>
    /// <remarks>
    /// this field can be null
    /// </remarks>
    public MachineParticleProxy[] particleSystems;

    /// <summary>
    /// SnapPoints available on this object
    /// </summary>
    [Space(10f)]
    [SerializeField]
    private List<SnapPointData> _snapPoints;

    /// <summary>
    /// Size Category of this machine
    /// </summary>
    [Space(10f)]
    public MachineSizeCategory sizeCategory;

    /// <summary>
    /// All lights available on the procedural machine. Some might be disabled
    /// </summary>
    public List<Light> _lights;

    /// <summary>
    /// The variation index each light can appear in
    /// </summary>
    public List<VariationIndex> _lightVariationAssignment;

    /// <summary>
    /// All fast20gis available on the procedural machine. Some might be disabled
    /// </summary>
    public List<UL_FastGI> _fastLights;

    /// <summary>
    /// Set of field values that are not stateful
    /// </summary>
    [Space(10f)]
    [FormerlySerializedAs("gpuiMeshes")]
    public GpuiPrefabSettings[] gpuiDynamicMeshes;

    /// <summary>
    /// Set of field values that are not stateful
    /// </summary>
    public GpuiPrefabSettings[] gpuiStaticMeshes;


    /// <summary>
    /// Set of field values that are preconfigured to render via gpui at a very specific position. Useful for gpui objects which shouldn't run through graphics culling, such as
    /// dynamic machine parts.
    /// </summary>
    public GpuiPrefabSettings[] gpuiDynamicMapMeshes;


    /// <summary>
    /// Set of field values that are preconfigured to render via gpui at a very specific position. Useful for gpui objects which are mostly stationary but are all positioned
    /// relative to a larger machine (component-wise GPUI support)
    /// </summary>
    public GpuiPrefabSettings[] gpuiStaticMapMeshes;

    /// <summary>
    /// List of all the ports, which are transform extents on which things can pass.
    /// Things like pumps and cables will care if they pass through.
    /// When connecting objects, the Builder can snap along these
    /// Can create a port and then copy and mirror it
    /// </summary>
    public List<PortVisuals> ports;

    [Header("Audio")]
    public float audioRange;

    /// <summary>
    /// Not serialized, so it must be derived from audioRange at runtime; a range of 20 gives 400.
    /// Nothing here keeps the two in sync.
    /// </summary>
    [NonSerialized]
    public float audioRangeSqr;


    public FMODAudioSource activeAudio;

    /// <summary>
    /// Unity stores enums by their integer value, so reordering these changes what saved assets
    /// mean.
    /// </summary>
    public enum MachineSizeCategory { Small, Big };

    public abstract BuilderInfo BuildInfoType { get; }

    /// <summary>
    /// Returns the serialized list itself, not a copy. Edits through it change the object's snap
    /// points.
    /// </summary>
    public List<SnapPointData> SnapPoints {
        get {
            return _snapPoints;
        }
    }

    /// <summary>
    /// Whether this object should show GPUI meshes
    /// </summary>
    /// <remarks>
    /// this is enabled by default in the Animal and BuildMachine scriptable object
    /// </remarks>
    public abstract bool ShowGPUIMeshes { get; }

    [System.Serializable]
    public struct OutlineMaterialSet {
        public Material outlineMaterial;
        public Mesh[] meshes;
        public Matrix4x4[] offsets;
        public Transform[] xfms;
    }
}
