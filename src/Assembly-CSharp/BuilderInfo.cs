/*
 * Describes one kind of placeable machine or structure as data that is shared per type and mostly
 * set in the inspector: its footprint, ports, inventory sizes, snapping, power and per-variant
 * overrides. Concrete builder subclasses fill in the abstract hooks that build instances, rotate
 * them and rebuild them from save data. Each per-variant lookup (face snap profile, snap object
 * type, ramp removed edge) falls back to one default field when the variant index is past the end
 * of its list. Rotation is given as an index of quarter turns, and the flag enums describe the
 * supported placement modes and snap categories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;
using Object = UnityEngine.Object;

public abstract class BuilderInfo : ResourceInfo {
	public static Dictionary<int, BuilderInfo> builders = new Dictionary<int, BuilderInfo>();
	/// <summary>
	/// Runtime-only fields: NonSerialized keeps them out of the saved asset, so they start at their
	/// defaults each session.
	/// </summary>
	[NonSerialized] public int indexAmongMyType;
	[NonSerialized] public bool updatedMaterialProps;
	[NonSerialized] public bool deconstructing;
	[NonSerialized] public bool deleting;
	[NonSerialized] public object instance;
	[NonSerialized] public Matrix4x4[] runtimeWorldMatrices; // allows using GraphicsInstanceBatch without needing to create a BuilderInfo for each variant
	public BakedMachineData bakedData;
	
	[NonSerialized, ReadOnly]
	public int buildableUID;
	
	[Header("Overlay Settings")]
	public bool useOverlayMode;
	public bool useOverlayIcon;
	public float overlayBillboardScale;
	public float overlayBillboardHeight;


	[Header("Light Settings")]
	public float minLightDistance;
	public float maxLightDistance;

	[Header("Audio")]
	public float audioRange;
	public MachineFMODSource[] audioSources;
	public List<bool> isOneShot;

	[Header("Variations")]

	public bool hasVariations;
	public VariationData[] variationData;
	[NonSerialized] public bool[][] colliderVariationMask;
	public bool[][] lightVariationMask;
	
	[Serializable]
	public struct VariationData {
		public string name;
		public Sprite icon;
		public bool requireScan;

		[Tooltip("Redacted variants and their assets should not be included in the game AT ALL.\nSet during baking process.")]
		public bool isRedacted;
	}
	
	

	[Header("Size Settings")]
	public Vector3Int dimensions;
	public ProceduralObject.MachineSizeCategory sizeCategory;
	public ModifyOperationData[] voxelFootprintData;
	public VariationIndex[] voxelFootprintVariationIndices;

	[Header("Inventory")]
	public List<Vector2Int> inventorySizes;
	
	public List<PortInfo> ports;
	public Vector2Int invSizeOutput;
	public Vector2Int invSizeInput;
	public Vector2Int invSizeFuel;
	public Vector2Int invSizeMisc;

	[Header("Visual References")]
	public MachineBasedLogisticsObject rawBuilderPrefab;
	public HologramPreviewData hologramData;
	public PooledBuildEffectData buildEffectData;

	[Header("Build Settings")]

	public BuilderType builderType;
	public BuildMode buildModes;
	public int maxNumOverlappingVoxels;
	public bool sinkInTerrain;
	public int maxMultiplaceRange;

	[Header("Snap Settings")]
	public FaceSnapDataProfile faceSnapDataProfile;
	public List<FaceSnapDataProfile> faceSnapVariations;
	public bool useBuildSnapVoxelType;
	public Vector3Int[] voxelsOccupied;
	public bool alignToTerrain;
	[SerializeField] public Vector3 offsetFromBottomCenter;
	public int snapRotationCheckOffset;
	
	[Tooltip("Only applies to machine snapping, is ignored for face snapping.")]
	public bool snapToBottomWhenNoGroundBelow;
	public float buildDuration;

	public SnapObjectType objectType;
	public List<SnapObjectType> objectTypeVariations;

	public float buildDurationLog;

	public SnapBoxEdge rampRemovedEdge;
	public List<SnapBoxEdge> rampRemovedEdgeVariations;

	[Header("Misc")]
	public bool canBeInfected;
	public int numInfectionsToSpawn;

	[Header("Power")]
	public bool isPowered;
	public int kWPowerConsumption;
	/// <summary>
	/// Derived from isPowered alone: a powered type reports Consumer and every other type reports
	/// None.
	/// </summary>
	public EPowerType power {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => isPowered ? EPowerType.Consumer : EPowerType.None;
	}
	public int machineTier;

	public int gridClearance;
	/// <summary>
	/// Defaults to one unit for any type that does not set it in the inspector.
	/// </summary>
	public int units = 1;

	[SerializeField] public float _amountPerUnitPrice;

	public MachineBasedLogisticsObject builderPrefab {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return rawBuilderPrefab;
		}
	}

	[Space(10)]
	public Texture2D[] crossSectionAtlas;

	public int numVariations {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			// A null variationData counts as zero variations instead of throwing.
			return variationData?.Length ?? 0;
		}
	}

	/// <summary>
	/// An index past the end of variationData counts as available, so an empty array makes every
	/// index available. Within range, only a redacted variant is unavailable. variationData must
	/// not be null here, unlike in numVariations.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsVariantAvailable(int index)
	{
		if (index >= variationData.Length) return true;
		return !variationData[index].isRedacted;
	}

	public abstract MachineTypeEnum GetInstanceType();

	public abstract void RotateBy(GenericMachineInstanceRef instanceRef, int amount);
	
	public abstract GenericMachineInstanceRef BuildGenericHelper(int rotation,
		Vector3Int gridMinInt,
		uint machineId,
		bool forceBuild = false,
		bool ignoreVoxels = false,
		int variationIndex = -1);

	public abstract IMachineList GetMachineList();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool ShouldTieIdleAudioWithIsOnState()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual ProceduralBuilder GetBuilder(BuildMode mode = BuildMode.Default)
	{
		return null;
	}

	/// <summary>
	/// Reads the default face snap profile only, not a per-variant one, so every variant of a type
	/// shares this answer.
	/// </summary>
	public bool uses180Rotations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return faceSnapDataProfile.massTransitSnap;
		}
	}

	/// <summary>
	/// Example: when faceSnapVariations has two entries, varIndex 0 or 1 returns that entry and 2
	/// or more returns faceSnapDataProfile. The list must not be null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public FaceSnapDataProfile GetFaceSnapDataProfile(int varIndex)
	{
		if(varIndex < faceSnapVariations.Count)
		{
			return faceSnapVariations[varIndex];
		}
		return faceSnapDataProfile;
	}

	/// <summary>
	/// Turns the offset about the vertical axis in quarter turns and never changes y. Index 0
	/// returns the offset as is, 1 maps (x, z) to (-z, x), 2 maps it to (-x, -z), and any other
	/// index maps it to (z, -x). Example: (1, 0, 2) becomes (-2, 0, 1) at index 1, (-1, 0, -2) at 2
	/// and (2, 0, -1) at 3.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetRotatedOffsetFromBottomCenter(ref GridInfo curGridInfo)
	{
		if (curGridInfo.rotationIndex == 0)
			return offsetFromBottomCenter;

		if (curGridInfo.rotationIndex == 1)
			return new Vector3(-offsetFromBottomCenter.z, offsetFromBottomCenter.y, offsetFromBottomCenter.x);
		
		if (curGridInfo.rotationIndex == 2)
			return new Vector3(-offsetFromBottomCenter.x, offsetFromBottomCenter.y, -offsetFromBottomCenter.z);
		
		return new Vector3(offsetFromBottomCenter.z, offsetFromBottomCenter.y, -offsetFromBottomCenter.x);
	}
	
	/// <summary>
	/// Each mode is its own bit, so buildModes can hold a set of supported modes. The extension
	/// methods in SpecificUI.cs match single values only, so a combined value falls to their
	/// default results.
	/// </summary>
	[Flags]
	public enum BuildMode {
		None = 0,
		Default = 1,
		HorizontalPlane = 2,
		HorizontalLine = 4,
		VerticalPlane = 8,
		VerticalLine = 16,
		DiagonalPlane = 32,
		DiagonalLine = 64,
		HorizontalLineForcedX = 128,
		HorizontalLineForcedZ = 256,
	}

	public enum BuilderType {
		ConveyorBuilder,
		DrillBuilder,
		FloorBuilder,
		MachineInstanceDefaultBuilder,
		MassTransitBuilder,
		ResearchCoreBuilder,
		StairsBuilder,
		WaterWheelBuilder,
		HighVoltageCableBuilder,
		PowerGeneratorBuilder,
		ExplosiveBuilder,
		StructureBuilder,
		MultiPlaceBuilder
	}

	public enum Type {
		MachineInstance
	}

	/// <summary>
	/// Separate bits let one mask name several snap categories at once; the per-variant overrides
	/// are read through GetObjectType.
	/// </summary>
	[Flags]
	public enum SnapObjectType {
		None = 0,
		Floor = 1,
		Wall = 2,
		Pillar = 4,
		Beam = 8,
		Rail = 16,
		Stairs = 32,
		Ramp = 64,
		AngledSupportUp = 128,
		AngleSupportDown = 256,
		Catwalk = 512,
		Arch = 1024,
		Gate = 2048,
		WallDeco = 4096,
		FloorDeco = 8192,
		CeilingDeco = 16384,
		WallCapHorizontalTop = 32768,
		WallCapHorizontalBot = 65536,
		WallCapVertical = 131072,
		WallCapCornerTop = 262144,
		WallCapCornerBot = 524288,
		WallCutawayTop = 1048576,
		WallCutawayBot = 2097152
	}

	/// <summary>
	/// Interaction defaults for subclasses: no action, empty prompt text and no HUD prompt unless a
	/// subclass overrides them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void InteractAction()
	{
		return;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual string GetInteractString()
	{
		return "";
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool ShowInteractHudPrompt()
	{
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SnapObjectType GetObjectType(int varIndex)
	{
		// Same fallback as GetFaceSnapDataProfile: an index inside objectTypeVariations picks that
		// entry, otherwise objectType.
		if(varIndex < objectTypeVariations.Count)
		{
			return objectTypeVariations[varIndex];
		}
		return objectType;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SnapBoxEdge GetRampRemovedEdge(int varIndex)
	{
		if(varIndex < rampRemovedEdgeVariations.Count)
		{
			return rampRemovedEdgeVariations[varIndex];
		}
		return rampRemovedEdge;
	}

	/// <summary>
	/// Every builder type reports itself buildable, whatever the base resource says.
	/// </summary>
	public override bool buildable {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return true;
		}
	}

	public float amountPerUnitPrice {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get {
			return _amountPerUnitPrice;
		}
	}

	public abstract void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true);

	public abstract StreamedHologramData GenerateUnbuiltHologramData();

	public abstract GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData);

	public const int ALL_VARIATIONS = 32;
	public List<string> supportedVariations;
	public int supportedIndex = ALL_VARIATIONS;
	public bool isIncoming;

	public enum PlaceableFaces {
		Top,
		Bottom,
		Left,
		Right,
		Front,
		Back
	}

	/// <summary>
	/// Climbs straight up from pos while the cell is in the floor map or holds any voxel, and
	/// returns the distance climbed. Example: if pos and the two cells above it are occupied, the
	/// result is (0, 3, 0); a free pos gives zero. The loop stops only at the first free cell.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3 GetTileOffset(Vector3Int pos, VoxelManager vm)
	{
		Vector3Int tile = pos;
		while (vm.floorMap.Contains(tile) || vm.HasAnyVoxelNominal(tile))
			tile += Vector3Int.up;
		return tile - pos;
	}

	/// <summary>
	/// Runs the checks in order. The grid manager's build check comes first and is reported as
	/// overlapping floors. Next, any occupancy at the voxel under position, shown by a non-zero
	/// tile offset, is reported as obstructed. Only when both pass is the placement valid.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public InteriorPlacementValidator.InteriorStatus CheckForPlacementIssues(Vector3 position, Vector3Int dims, Quaternion rotation, GridManager gm, VoxelManager vm)
	{
		if (!gm.CheckCanBuild(position, dims, rotation, true))
			return InteriorPlacementValidator.InteriorStatus.IllegalOverlappingFloors;
		if (GetTileOffset(GridManager.WorldToVoxelPosition(position), vm) != Vector3.zero)
			return InteriorPlacementValidator.InteriorStatus.Obstructed;
		return InteriorPlacementValidator.InteriorStatus.Valid;
	}

	/// <summary>
	/// No-op by default; builders that track snap points override it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void SetSnapPointState(in GenericMachineInstanceRef machineRef, int snapIndex, bool isSnapped) {
	}
}
