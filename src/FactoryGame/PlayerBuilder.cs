/*
 * Drives the player's build and erase tool each frame. Init must run first: it adds every builder
 * component to this object and gives them one shared MachineBasedLogisticsObject for aim data, and
 * Update reads the camera that Init assigns. Update switches builders when the toolbar selection
 * changes, casts a ray from the camera, and then either collects the machines and attached transit
 * cables to erase or computes a grid placement for the active builder. To place, it centres the
 * footprint on the aim point and then either snaps it against the machine under the aim or drops
 * it to the ground below. ProcessInput then toggles modes, sends erase, build or rotate actions,
 * and reads the targets and placement computed earlier in the same frame.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class PlayerBuilder : MonoBehaviour
{
    /// <summary>
    /// The InAContructionMode and InEraseMode properties both derive from this value, and
    /// ToggleBuildMode switches between the two members.
    /// </summary>
    public enum ConstructionMode { Construction, Deconstruction };

    /// <summary>
    /// Of these values, only Rotation changes the result of GetRotationFromPerspective, by adding a
    /// pitch about X.
    /// </summary>
    public enum Perspective { FirstPerson, ThirdPerson, OverheadDrone, Placement, Rotation, NORTH, EAST, SOUTH, WEST }

    public LayerMask defaultMask => _defaultMask;

    [Header("Builders")]
    [SerializeField]
    public ConveyorBuilder _conveyorBuilder;
    [SerializeField]
    public DrillBuilder _drillBuilder;
    [SerializeField]
    public FloorBuilder _floorBuilder;
    [SerializeField]
    public ResearchCoreBuilder _researchCoreBuilderBuilder;
    [SerializeField]
    public HighVoltageCableBuilder _hvcBuilder;
    [Space(10.0f)]
    [SerializeField]
    public Camera cam;
    [SerializeField]
    public MachineInstanceDefaultBuilder _machineInstanceDefaultBuilder;
    [SerializeField]
    public StairsBuilder _stairBuilder;
    [SerializeField]
    public MassTransitBuilder _massTransitBuilder;

    [Header("Masks")]
    [SerializeField]
    public LayerMask _defaultMask;
    [SerializeField]
    public WaterWheelBuilder _waterWheelBuilder;
    [SerializeField]
    public LayerMask _snapMask;
    [SerializeField]
    public PowerGeneratorBuilder _powerGeneratorBuilder;
    [SerializeField]
    public ThirdPersonCameraController _overheadController;
    [SerializeField]
    public ExplosiveBuilder _explosiveBuilder;
    [SerializeField]
    public StructureBuilder _structureBuilder;
    [SerializeField]
    public MultiPlaceBuilder _multiPlaceBuilder;
    public PlayerBuilder.ConstructionMode _constructionMode;
    [SerializeField]
    public LayerMask buildableMask;
    [SerializeField]
    public float _eraseBoxDragAmountToStart;
    [SerializeField]
    public LayerMask _buildingIntersectionMask;
    public PlayerBuilder.Perspective _currentPerspective;

    [Header("UI")]
    [SerializeField]
    public BuilderUI _builderUI;
    public Vector3 _cameraDirection;
    public Vector3 _cameraOrigin;
    public RaycastHit _raycastHit;
    public bool _hasRaycastHit;

    [Header("Ranges")]
    [SerializeField]
    public float _buildAimRange;
    [SerializeField]
    public float _defaultBuildingInteractionRange;
    public RaycastHit[] _allSnapRaycastHits;
    [SerializeField]
    public float _eraseModeInteractionRange;
    public bool _hasSnapRaycastHit;
    public Vector3 _snapBoximensions;
    public Vector3 _snapBoxPosition;
    public Quaternion _snapBoxRotation;
    public bool _usingSnapping;
    public bool _usingEraserBox;
    public GenericMachineInstanceRef _eraserBoxOriginGridObj;
    public Bounds _eraserBoxBounds;
    public Vector3 _raycastHitPos;
    public Vector3 playerCastSource;
    public Vector3 originalSnapLocation;
    public Vector3 newSnapLocation;
    public bool _cancelErase;
    public bool _wasUsingEraserBox;
    public Vector3 _eraserBoxOrigin;

    public StreamedHologramData CurrentBuildableHologram => _currentBuildableHologram;
    public StreamedHologramData _currentBuildableHologram;
    public List<GenericMachineInstanceRef> targetDeconstructables;
    public bool _beginUsingEraserBox;
    public Vector3 _eraseBoxStartingVoxel;
    public bool _wasBeginningToUseEraserBox;

    /// <summary>
    /// Returns a reference, so a caller that writes through it changes gridPlacementInfo itself,
    /// not a copy.
    /// </summary>
    public ref GridInfo CurrentGridPlacementInfo => ref gridPlacementInfo;

    public GenericMachineInstanceRef TargetSnapAgainstMachineRef => _targetSnapAgainstMachineRef;

    public BuilderInfo CurrentBuilderInfo => _lastBuilderInfo;

    public ProceduralBuilder CurrentBuilder => _currentBuilder;

    public Quaternion CurrentRotation => _currentRotation;

    public Vector3 CurrentAimTarget
    {
        get => _currentAimTarget;
        set => _currentAimTarget = value;
    }

    public Vector3 CurrentAimNormal => _currentAimNormal;

    public bool SmartSnapEnabled => _faceSnapping.smartFaceSnapping;

    /// <summary>
    /// The setter rebuilds _currentRotation so the quaternion stays in step with the yaw; writing
    /// _yawRotation directly leaves the quaternion stale.
    /// </summary>
    public int CurrentYawRotation
    {
        get
        {
            return _yawRotation;
        }
        set
        {
            _yawRotation = value;
            RefreshRotationQuaternion();
        }
    }

    public bool InAContructionMode => _constructionMode == ConstructionMode.Construction;

    public bool InEraseMode => _constructionMode == ConstructionMode.Deconstruction;

    public bool HasBuilder => _currentBuilder != null;

    public BuilderInfo.BuildMode CurrentBuildMode => _currentBuildMode;

    public bool HitTerrain => _hasRaycastHit && !_targetSnapAgainstMachineRef.IsValid();

    public int MassTransitCableId => massTransitCableId;

    /// <summary>
    /// Scratch placement filled by AlignToGrid, AlignToGround and SnapPlacement; UpdatePlacement
    /// copies only its size in and its gridMin out to the active builder's placement.
    /// </summary>
    public GridInfo gridPlacementInfo;

    public int massTransitCableId;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {

    }

    /// <summary>
    /// Adds each builder as a component on this GameObject and creates the helper objects, pools
    /// and singletons they need. Update dereferences cam, so this must run before the first Update.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        cam = Player.instance.cam;
        _conveyorBuilder = gameObject.AddComponent<ConveyorBuilder>();
        _conveyorBuilder.gm = BuildingManager.instance.gm;
        // The GridBox is created only when the manager lacks one, so an existing transform is
        // reused.
        if (_conveyorBuilder.gm.gridBox == null) _conveyorBuilder.gm.gridBox = new GameObject("GridBox").transform;
        _conveyorBuilder.gridBox = new GameObject("ConveyorGridBox").transform;
        _conveyorBuilder.gridOffset = new GameObject("ConveyorGridOffset").transform;
        _conveyorBuilder.lineAxis = new GameObject("ConveyorLineAxis").AddComponent<LineRenderer>();
        _conveyorBuilder.beltDatas = new ConveyorBuilder.TempBeltData[ConveyorBuilder.FULL_SIZE];
        _conveyorBuilder.beltBuildInfo = new ConveyorBuildInfo { snapToGridVisual = true };
        _drillBuilder = gameObject.AddComponent<DrillBuilder>();
        _floorBuilder = gameObject.AddComponent<FloorBuilder>();
        _floorBuilder.hologramManager = HologramPreviewManager.instance;
        _hvcBuilder = gameObject.AddComponent<HighVoltageCableBuilder>();
        // The cable pool and mesh manager singletons are created only when absent, so more than
        // one builder can share them.
        if (HighVoltageCablePool.instance == null) HighVoltageCablePool.instance = new GameObject("HighVoltageCablePool").AddComponent<HighVoltageCablePool>();
        HighVoltageCablePool.instance.highVoltageCablePool ??= new ObjectPool { prefab = new GameObject("HighVoltageCable").AddComponent<StreamableHighVoltageCable>().gameObject };
        HvcMeshManager.instance ??= new HvcMeshManager();
        _hvcBuilder.myHolo = new GameObject("CableHologram").AddComponent<HighVoltageCableHologramData>();
        _hvcBuilder.invalidHologram = new GameObject("InvalidCableHologram").AddComponent<HighVoltageCableHologramData>();
        // The valid and invalid holograms get the same set of child objects, and each requests its
        // own cable instance from the pool.
        foreach (HighVoltageCableHologramData hologram in new[] { _hvcBuilder.myHolo, _hvcBuilder.invalidHologram })
        {
            hologram.rootParent = new GameObject("RootParent");
            hologram.startSplitter = new GameObject("StartSplitter").transform;
            hologram.endSplitter = new GameObject("EndSplitter").transform;
            hologram.currentCableInstance = HighVoltageCablePool.instance.Request();
        }
        _machineInstanceDefaultBuilder = gameObject.AddComponent<MachineInstanceDefaultBuilder>();
        _structureBuilder = gameObject.AddComponent<StructureBuilder>();
        _massTransitBuilder = gameObject.AddComponent<MassTransitBuilder>();
        _stairBuilder = gameObject.AddComponent<StairsBuilder>();
        _waterWheelBuilder = gameObject.AddComponent<WaterWheelBuilder>();
        _powerGeneratorBuilder = gameObject.AddComponent<PowerGeneratorBuilder>();
        _powerGeneratorBuilder.myHolo = new GameObject("GeneratorHologram").AddComponent<StreamedHologramData>();
        _researchCoreBuilderBuilder = gameObject.AddComponent<ResearchCoreBuilder>();
        // Pools are indexed by each core type's integer value, so the pools array must be long
        // enough for the largest core type.
        foreach (ResearchCoreDefinition core in GameDefines.instance.coreTypes) _researchCoreBuilderBuilder.pools[(int)core.coreType] = new ResearchCoreUnitPool { poolPrefab = new GameObject("ResearchCoreUnit").AddComponent<ResearchCoreVisuals>() };
        _explosiveBuilder = gameObject.AddComponent<ExplosiveBuilder>();
        MachineBasedLogisticsObject aim = gameObject.AddComponent<MachineBasedLogisticsObject>();
        // Runs after all AddComponent calls, so every ProceduralBuilder on this object, including
        // one added earlier, shares the same aim-data object.
        foreach (ProceduralBuilder builder in GetComponents<ProceduralBuilder>())
        {
            builder.myVisuals = aim;
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Pick mode is true exactly while in construction mode, and it is refreshed every frame.
        GameData.instance.pickMode = InAContructionMode;
        BuilderInfo selected = Player.instance.toolbar.selectedBuildableInfo;
        // Reference comparison: the builder is swapped only when the toolbar selection changes.
        // The old builder is reset before _lastBuilderInfo changes, because RefreshBuildMode reads
        // the new value. A null selection leaves no active builder.
        if (selected != _lastBuilderInfo)
        {
            ResetCurrentBuilder();
            _lastBuilderInfo = selected;
            RefreshBuildMode();
            if (_currentBuilder != null)
            {
                _currentBuilder.CreateNewInstance(selected);
                _currentBuilder.OnShow();
                selected.InitGridInfo(ref _currentBuilder.curGridPlacement);
            }
        }
        // Raycasts run before the mode updates and ProcessInput, so placement, erase targets and
        // input all use this frame's aim.
        UpdateRaycasts();
        if (InEraseMode)
        {
            DeconstructionUpdate();
        }
        else
        {
            UpdatePlacement();
        }
        ProcessInput();
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateRaycasts()
    {
        _cameraOrigin = cam.transform.position;
        _cameraDirection = cam.transform.forward;
        // Only colliders in buildableMask within _buildAimRange count; on a miss, the aim target
        // and normal keep the previous frame's values.
        _hasRaycastHit = Physics.Raycast(_cameraOrigin, _cameraDirection, out _raycastHit, _buildAimRange, buildableMask);
        if (_hasRaycastHit)
        {
            _raycastHitPos = _raycastHit.point;
            _currentAimTarget = _raycastHit.point;
            _currentAimNormal = _raycastHit.normal;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckTargetLogisticsObject()
    {
        // Steps half a unit back against the surface normal so the sampled cell lies inside the
        // hit object, not in the empty cell in front of it. For example, a hit at (3.0, 2.0, 5.4)
        // on an upward face gives (3.0, 1.5, 5.4), which floors to cell (3, 1, 5).
        _targetInteractionMachineRef = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(_currentAimTarget - _currentAimNormal * 0.5f));
        // In erase mode nothing is snapped against, but the interaction target is still kept for
        // erase and rotate input.
        _targetSnapAgainstMachineRef = InEraseMode ? default : _targetInteractionMachineRef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlacement()
    {
        // With no hit, the builder keeps its last placement and OnUpdate is not called this frame.
        if (!_hasRaycastHit)
        {
            return;
        }
        // Runs before the builder check, so the interaction target is current even with no builder
        // selected, which rotate input relies on.
        CheckTargetLogisticsObject();
        if (_currentBuilder == null)
        {
            return;
        }
        // Copies this frame's aim into the visuals object that all builders share.
        MachineBasedLogisticsObject aim = _currentBuilder.myVisuals;
        aim.hasCastHit = _hasRaycastHit;
        aim.currentAimHit = _raycastHit;
        aim.currentAimOrigin = _cameraOrigin;
        aim.currentAimDir = _cameraDirection;
        aim.currentAimTarget = _currentAimTarget;
        ref GridInfo placement = ref _currentBuilder.curGridPlacement;
        // The footprint size comes from the builder; only the computed gridMin goes back, after
        // which the builder's matrices are rebuilt from it.
        gridPlacementInfo.size = placement.size;
        GridAlignedUpdatePlacement();
        placement.InitWithSizeAndGridMin(placement.size, gridPlacementInfo.gridMin);
        placement.InitMatricesFromCurrentCoords();
        _currentBuilder.OnUpdate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FreeformUpdatePlacement()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GridAlignedUpdatePlacement()
    {
        if (!_hasRaycastHit)
        {
            return;
        }
        // AlignToGrid must come first: AlignToGround keeps its xMin and zMin, and snapping starts
        // from the same size.
        AlignToGrid();
        if (_targetSnapAgainstMachineRef.IsValid())
        {
            SnapPlacement();
        }
        else
        {
            AlignToGround(_currentAimTarget);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AlignToGrid()
    {
        // Centres the footprint horizontally on the aim point and leaves its base at the aim
        // height. For size (3, 2, 3) and aim (10.2, 4, 7.9), the requested min is (8.7, 4, 6.4).
        Vector3 halfSize = (Vector3)gridPlacementInfo.size * 0.5f;
        gridPlacementInfo.InitWithSizeAndGridMin(gridPlacementInfo.size, new Vector3(_currentAimTarget.x - halfSize.x, _currentAimTarget.y, _currentAimTarget.z - halfSize.z));
        gridPlacementInfo.InitMatricesFromCurrentCoords();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AlignToGround(Vector3 origin)
    {
        // Casts straight down from origin; if nothing is below, it returns false and the placement
        // keeps the aim height from AlignToGrid.
        if (!Physics.Raycast(origin, Vector3.down, out RaycastHit hit, _buildAimRange, buildableMask))
        {
            return false;
        }
        // Only the height changes: x and z stay as AlignToGrid set them, and y becomes the ground
        // hit height.
        gridPlacementInfo.InitWithSizeAndGridMin(gridPlacementInfo.size, new Vector3(gridPlacementInfo.xMin, hit.point.y, gridPlacementInfo.zMin));
        gridPlacementInfo.hit = hit;
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SnapPlacement()
    {
        // Snaps against the aimed machine's own grid volume, using the aim normal to choose the
        // side.
        SnapToTarget(ref gridPlacementInfo, ref _targetSnapAgainstMachineRef.GetGridInfo(), in _targetSnapAgainstMachineRef, _currentAimNormal);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SnapToVolume(ref GridInfo curGridInfo, Vector3Int minInt, Vector3Int maxInt, Vector3 snapDirection, Vector3 hitPos)
    {
        // The normal is rounded to whole axes. On each axis it points along, the footprint is
        // placed flush outside the target; on other axes it stays centred on hitPos.
        Vector3Int dir = Vector3Int.RoundToInt(snapDirection);
        Vector3Int pos = Vector3Int.RoundToInt(hitPos - (Vector3)curGridInfo.size * 0.5f);
        // A positive axis starts one past the target's inclusive max; a negative axis ends one
        // before its min. Example: target (0,0,0)-(1,1,1), size 2 on x: +x gives x = 2, -x gives x
        // = -2, covering cells -2 and -1.
        pos.x = dir.x > 0 ? maxInt.x + 1 : dir.x < 0 ? minInt.x - curGridInfo.size.x : pos.x;
        pos.y = dir.y > 0 ? maxInt.y + 1 : dir.y < 0 ? minInt.y - curGridInfo.size.y : pos.y;
        pos.z = dir.z > 0 ? maxInt.z + 1 : dir.z < 0 ? minInt.z - curGridInfo.size.z : pos.z;
        curGridInfo.InitWithSizeAndGridMin(curGridInfo.size, pos);
        // Marks the placement as snapped, whatever adjustment SnapToTarget applies afterwards.
        curGridInfo.snapped = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SnapToTarget(ref GridInfo curGridInfo, ref GridInfo hitGridInfo, in GenericMachineInstanceRef hitMachineRef, Vector3 snapDirection, bool tryAlignWithTarget = true)
    {
        // gridMax is inclusive, so one is added before halving. A target from (0,0,0) to (1,1,1)
        // has its centre at (1,1,1).
        Vector3 hitCenter = ((Vector3)hitGridInfo.gridMin + (Vector3)hitGridInfo.gridMax + Vector3.one) * 0.5f;
        // With tryAlignWithTarget set, unsnapped axes centre on the target; otherwise they follow
        // the raw aim point.
        SnapToVolume(ref curGridInfo, hitGridInfo.gridMin, hitGridInfo.gridMax, snapDirection, tryAlignWithTarget ? hitCenter : _currentAimTarget);
        Vector3Int snapPosition = curGridInfo.gridMin;
        ApplyCustomSnappingOffset(ref curGridInfo, ref hitGridInfo, in hitMachineRef, ref snapPosition);
        curGridInfo.InitWithSizeAndGridMin(curGridInfo.size, snapPosition);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int FindValidSnapAlongDirection(Vector3Int startPos, Vector3Int direction, int maxOffset, ref GridInfo curGridInfo)
    {
        // Tries offsets 0 through maxOffset inclusive and returns the first buildable one, or -1
        // when none is (also when maxOffset is negative). On failure, curGridInfo is left at the
        // last position tried.
        for (int i = 0; i <= maxOffset; i++)
        {
            curGridInfo.InitWithSizeAndGridMin(curGridInfo.size, startPos + direction * i);
            if (WorldGrid.inst.CheckCanBuild(ref curGridInfo, true))
            {
                return i;
            }
        }
        return -1;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyCustomSnappingOffset(ref GridInfo curGridInfo, ref GridInfo hitGridInfo, in GenericMachineInstanceRef hitMachineRef, ref Vector3Int snapPosition)
    {
        // If the snapped base lies above the target's bottom but not above its top, the base is
        // lowered to the target's bottom so side snaps line up. A base at yMax + 1, as when
        // stacking on top, is unchanged.
        if (hitMachineRef.IsValid() && snapPosition.y > hitGridInfo.yMin && snapPosition.y <= hitGridInfo.yMax)
        {
            snapPosition.y = hitGridInfo.yMin;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int NumDamagedInEraseBox()
    {
        // A null list counts as zero damaged machines.
        int count = 0;
        if (targetDeconstructables != null)
        {
            foreach (GenericMachineInstanceRef machineRef in targetDeconstructables)
            {
                if (machineRef.GetCommonInfo().isDamaged)
                {
                    count++;
                }
            }
        }
        return count;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasTargetDeconstructables()
    {
        return targetDeconstructables != null && targetDeconstructables.Count > 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasTargetDeconstructable(out bool isProtected)
    {
        // Returns true at the first erasable entry. isProtected is set once any entry before it
        // could not be erased, so a false result with isProtected set means every entry was
        // protected. A null or empty list gives false and false.
        isProtected = false;
        if (targetDeconstructables == null)
        {
            return false;
        }
        foreach (GenericMachineInstanceRef machineRef in targetDeconstructables)
        {
            if (machineRef.GetCommonInfo().canErase)
            {
                return true;
            }
            isProtected = true;
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeconstructionUpdate()
    {
        // The list is reused and cleared every frame, so targets are dropped as soon as the aim
        // leaves them.
        targetDeconstructables ??= new List<GenericMachineInstanceRef>();
        targetDeconstructables.Clear();
        if (!_hasRaycastHit)
        {
            return;
        }
        CheckTargetLogisticsObject();
        if (_targetInteractionMachineRef.IsValid())
        {
            // Transit cables with an endpoint on the aimed machine are added before the machine
            // itself.
            TrackCables(new HashSet<GenericMachineInstanceRef> { _targetInteractionMachineRef });
            targetDeconstructables.AddRange(targetDeconstructableCables.Select(cable => cable.AsGeneric()));
            targetDeconstructables.Add(_targetInteractionMachineRef);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearOldMaterialHighlights()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReplaceMaterialHighlights()
    {

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void TrackCables(HashSet<GenericMachineInstanceRef> toMarkDeconstructable)
    {
        // Rebuilt from scratch: every slot below curCount is scanned, invalid slots are skipped,
        // and a cable qualifies if any endpoint refers to a machine in the set.
        targetDeconstructableCables.Clear();
        var cables = MachineManager.instance.GetMachineList<TransitCableInstance, TransitCableDefinition>(MachineTypeEnum.TransitCable);
        for (int i = 0; i < cables.curCount; i++)
        {
            if (cables.IsValidIndex(i) && cables.myInstances[i].endPoints.Any(end => toMarkDeconstructable.Contains(end.myRef)))
            {
                targetDeconstructableCables.Add(new MachineInstanceRef<TransitCableInstance>(cables.myInstances[i]));
            }
        }
    }

    public readonly HashSet<MachineInstanceRef<TransitCableInstance>> targetDeconstructableCables = new HashSet<MachineInstanceRef<TransitCableInstance>>();

    public BuilderInfo _lastBuilderInfo;

    public readonly HashSet<GenericMachineInstanceRef> targetDeconstructableDependencies;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GetOverlapNew(Vector3Int min, Vector3Int max)
    {

    }

    public readonly HashSet<GenericMachineInstanceRef> _newOverlapSet;

    public readonly HashSet<MachineInstanceRef<TransitCableInstance>> _newCableSet;

    /// <summary>
    /// The machine under the aim, used for erase and rotate input.
    /// </summary>
    public GenericMachineInstanceRef _targetInteractionMachineRef;

    /// <summary>
    /// Equals the interaction target in construction mode and default in erase mode; placement
    /// snaps against it.
    /// </summary>
    public GenericMachineInstanceRef _targetSnapAgainstMachineRef;

    public ProceduralBuilder _currentBuilder;

    public Quaternion _currentRotation;

    public Vector3Int _lastBuildPos;

    public Vector3 _currentAimTarget;

    public Vector3 _currentAimNormal;

    public int _yawRotation;

    public FaceSnapping _faceSnapping;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshRotationQuaternion()
    {
        // The integer yaw is used as degrees about the vertical axis.
        _currentRotation = Quaternion.Euler(0f, _yawRotation, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessInput()
    {
        InputHandler input = InputHandler.instance;
        // The toggle is handled first, so a use press in the same frame already acts in the new
        // mode.
        if (input.EraseToggle)
        {
            ToggleBuildMode();
        }
        if (input.UsePressed && InEraseMode && HasTargetDeconstructable(out _))
        {
            // Only erasable machines' ids are sent, so protected entries in the list are left
            // standing.
            EraseMachineAction erase = new EraseMachineAction { info = new EraseMachineInfo { machineIDs = targetDeconstructables.Where(machine => machine.GetCommonInfo().canErase).Select(machine => machine.instanceId).ToArray() } };
            erase.ProcessOnHost(null);
            targetDeconstructables.Clear();
        }
        else if (input.UsePressed && InAContructionMode && _currentBuilder != null)
        {
            // The unit count is read before GenerateNetworkData and charged as the resource cost
            // of the selected buildable. When the action carries no info, the builder's own
            // OnBuildPress handles the press.
            int units = _currentBuilder.currentNumUnits;
            BuildMachineAction build = _currentBuilder.GenerateNetworkData();
            if (build.GetInfo() == null)
            {
                _currentBuilder.OnBuildPress();
            }
            else
            {
                build.resourceCostID = _lastBuilderInfo.uniqueId;
                build.resourceCostAmount = units;
                build.playerChanges = new List<NetworkInventorySlot>();
                build.ProcessOnHost(null);
            }
        }
        // With a builder, only a right press rotates the hologram. Otherwise, or on a left press,
        // the aimed machine is rotated: right sends amount 1 and left sends 3.
        if (input.RotateRightPressed && _currentBuilder != null)
        {
            _currentBuilder.OnRotate();
        }
        else if ((input.RotateRightPressed || input.RotateLeftPressed) && _targetInteractionMachineRef.IsValid())
        {
            new RotateMachineAction { info = new RotateMachineInfo { machineID = _targetInteractionMachineRef.instanceId }, amount = input.RotateRightPressed ? 1 : 3 }.ProcessOnHost(null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ExitEraseMode()
    {
        // Also clears the eraser box flags and targets so nothing stale remains when the tool
        // returns to construction.
        _constructionMode = ConstructionMode.Construction;
        _usingEraserBox = false;
        _beginUsingEraserBox = false;
        targetDeconstructables?.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBuildableInstance(StreamedHologramData newHolo)
    {
        // Passed only to the builder active now; a builder chosen later does not get it from here.
        _currentBuildableHologram = newHolo;
        if (_currentBuilder != null)
        {
            _currentBuilder.myHolo = newHolo;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool BuildFromNetworkData(NetworkBuildInfo buildData, bool forceBuild)
    {
        // An unmapped builder type yields null and therefore false.
        ProceduralBuilder builder = GetBuilderForType(buildData.builderType);
        return builder != null && builder.BuildFromNetworkData(buildData, forceBuild);
    }

    public BuilderInfo.BuildMode _currentBuildMode;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetCurrentBuilder()
    {
        // The old builder gets OnReset before the reference is dropped.
        if (_currentBuilder != null)
        {
            _currentBuilder.OnReset();
        }
        _currentBuilder = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ProceduralBuilder GetBuilderForType(BuilderInfo.BuilderType builderType)
    {
        switch (builderType)
        {
            case BuilderInfo.BuilderType.ConveyorBuilder: return _conveyorBuilder;
            case BuilderInfo.BuilderType.DrillBuilder: return _drillBuilder;
            case BuilderInfo.BuilderType.FloorBuilder: return _floorBuilder;
            case BuilderInfo.BuilderType.MachineInstanceDefaultBuilder: return _machineInstanceDefaultBuilder;
            case BuilderInfo.BuilderType.MassTransitBuilder: return _massTransitBuilder;
            case BuilderInfo.BuilderType.ResearchCoreBuilder: return _researchCoreBuilderBuilder;
            case BuilderInfo.BuilderType.StairsBuilder: return _stairBuilder;
            case BuilderInfo.BuilderType.WaterWheelBuilder: return _waterWheelBuilder;
            case BuilderInfo.BuilderType.HighVoltageCableBuilder: return _hvcBuilder;
            case BuilderInfo.BuilderType.PowerGeneratorBuilder: return _powerGeneratorBuilder;
            case BuilderInfo.BuilderType.ExplosiveBuilder: return _explosiveBuilder;
            case BuilderInfo.BuilderType.StructureBuilder: return _structureBuilder;
            case BuilderInfo.BuilderType.MultiPlaceBuilder: return _multiPlaceBuilder;
        }
        // Types without a case return null.
        return default;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshBuildMode()
    {
        // With no selection or no builder for it, no builder is active and _currentBuildMode keeps
        // its previous value.
        _currentBuilder = _lastBuilderInfo != null ? GetBuilderForType(_lastBuilderInfo.builderType) : null;
        if (_currentBuilder != null)
        {
            _currentBuilder.curBuilderInfo = _lastBuilderInfo;
            _currentBuildMode = _lastBuilderInfo.buildModes;
        }
    }

    /// <summary>
    /// One candidate snap hit: the distance, world point and normal of the ray hit, plus the snap
    /// point data and the machine at that spot.
    /// </summary>
    public struct SnapPointHitData
    {
        public float distance;
        public SnapPointData snapData;
        public Vector3 point;
        public Vector3 normal;
        public GenericMachineInstanceRef instRef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TestFloorSnapPointsHelper(in RaycastHit hitA, in SnapPointData sp, in GenericMachineInstanceRef instRef)
    {
        // Passes when the ray hit lies within one grid cell size of the snap point's world
        // position, found by transforming its offset by the machine's grid matrix.
        return instRef.IsValid() && Vector3.Distance(hitA.point, WorldGrid.inst.WorldGridPosToUnityWorldPos(instRef.GetGridInfo().ThisMatrixTimesOffset(sp.worldOffset))) <= WorldGrid.inst.GetGridCellSizeForGridDimension();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [ObsoleteAttribute]
    public bool GetNearestSnapHitForResearchCores(out RaycastHit nearestHit, HashSet<string> filters, Func<RaycastHit, bool> validateFunction, float minDistance = 0.0f)
    {
        // A single ray against the snap mask; it fails if the hit is nearer than minDistance or
        // the validator rejects it, and a null validator accepts any hit.
        return Physics.Raycast(_cameraOrigin, _cameraDirection, out nearestHit, _buildAimRange, _snapMask) && nearestHit.distance >= minDistance && (validateFunction == null || validateFunction(nearestHit));
    }

    [Header("Debug")]
    [SerializeField]
    public bool DEBUG_drawFaceSnapBoxOriginal;
    [SerializeField]
    public bool DEBUG_drawFaceSnapBoxRotated;
    [SerializeField]
    public bool DEBUG_drawFaceSnapBoxRayOriginal;
    [SerializeField]
    public bool DEBUG_drawFaceSnapBoxRayRotated;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetNearestSnapHitForFloor(out SnapPointHitData nearestHit, float minDistance)
    {
        nearestHit = default;
        // A hit nearer than minDistance counts as no hit.
        if (!Physics.Raycast(_cameraOrigin, _cameraDirection, out RaycastHit hit, _buildAimRange, _snapMask) || hit.distance < minDistance)
        {
            return false;
        }
        // The machine is found with the same half-step-behind-the-surface lookup as
        // CheckTargetLogisticsObject; snapData stays default, so the default offset is tested.
        nearestHit = new SnapPointHitData { distance = hit.distance, point = hit.point, normal = hit.normal, instRef = WorldGrid.inst.GetMachineInstanceRefAt(Vector3Int.FloorToInt(hit.point - hit.normal * 0.5f)) };
        return TestFloorSnapPointsHelper(hit, nearestHit.snapData, nearestHit.instRef);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetNearestSnapHitForStairs(out SnapPointHitData nearestHit, SnapPointData.SnapLayers filter, float minDistance = 0.0f)
    {
        return GetNearestSnapHitForFloor(out nearestHit, minDistance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBuild()
    {
        // Building is ignored in erase mode or when no builder is active.
        if (InAContructionMode && _currentBuilder != null)
        {
            _currentBuilder.OnBuildPress();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ToggleBuildMode()
    {
        if (InEraseMode)
        {
            ExitEraseMode();
        }
        else
        {
            _constructionMode = ConstructionMode.Deconstruction;
        }
    }

    public ThirdPersonCameraController overheadController => _overheadController;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrawGizmos()
    {

    }

    public LayerMask snapMask => _snapMask;

    public PlayerBuilder.ConstructionMode CurrentConstructionMode => _constructionMode;

    public PlayerBuilder.Perspective CurrentPerspective => _currentPerspective;

    public Vector3 CameraDirection => _cameraDirection;

    public Vector3 CameraOrigin => _cameraOrigin;

    public LayerMask BuildingIntersectionMask => _buildingIntersectionMask;

    public RaycastHit CurrentRaycastHit => _raycastHit;

    public ConstructableCursorUI CursorUI => HUD.instance.constructableCursor;

    public BuilderUI BuilderUI => _builderUI;

    public bool HasRaycastHit => _hasRaycastHit;

    public float BuildAimRange => _buildAimRange;

    public float InteractionAimRange => _defaultBuildingInteractionRange;

    public bool HasSnapRaycastHit => _hasSnapRaycastHit;

    public Vector3 SnapBoxDimensions => _snapBoximensions;

    public Vector3 SnapBoxPosition => _snapBoxPosition;

    public Quaternion SnapBoxRotation => _snapBoxRotation;

    public bool UsingSnapping => _usingSnapping;

    public bool UsingEraserBox => _usingEraserBox;

    public Bounds EraserBoxBounds => _eraserBoxBounds;

    public Vector3 raycastHitPos => _raycastHitPos;

    public bool _eraserBoxCapturedStartingMachine;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion GetRotationFromPerspective(Perspective perspective, int yawRotation, ItemIntentData rotateAroundX)
    {
        // Pitch from the item intent applies only in the Rotation perspective; otherwise only yaw
        // is used.
        return Quaternion.Euler(perspective == Perspective.Rotation ? rotateAroundX.value : 0f, yawRotation, 0f);
    }

    public List<IMachineInstanceRef> pendingBuildables = new List<IMachineInstanceRef>();

    public GameObject hoverMachineGO;

    public readonly ResourceVisualPerPlayer resourceVisualPerPlayer = new ResourceVisualPerPlayer();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TryStartBuilderHover()
    {
        // Does nothing when there is no player or no builder, so it can be called before setup.
        if (Player.instance != null && Player.instance.builder != null)
        {
            Player.instance.builder.RefreshBuildMode();
        }
    }

    public List<MachineData> machineData = new List<MachineData>();


    public HandHandler handHandler = new HandHandler();
}
