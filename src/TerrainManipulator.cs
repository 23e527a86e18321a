/*
 * Controls the mole equipment: heat cooling, mode cycling, sending dig requests to the server and
 * finding exposed voxel faces. OnUpdate lowers accumulated heat whenever the tool is not in use,
 * and clears the overheated state once heat reaches zero. Use stores the aim hit and sends one
 * MOLE network action built from the current mode and the digger's brush size. The static surface
 * helpers compare neighbouring cells through surfaceOffsets, whose order matches
 * CoordDir.Direction. ActionUI keeps two shared instances that every manipulator refreshes in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

/// <summary>
/// Controller class for 'mole' equipment item. Controls sub-modes and heat + coolant management.
/// </summary>
public class TerrainManipulator : Equipment {
    /// <summary>
    /// Sent as digPower in every Use request.
    /// </summary>
    public const int MOLE_DIG_STRENGTH = 3;

    public Mode _currentMode;
    public Mode currentMode { get { return _currentMode; } }
    public string clearBitSize;
    public bool targetingMode;

    [SerializeField] public Animator gunAnimator;
    [Space(10)]
    [SerializeField]
    public List<Gear> gears;

    [Space(10)]
    public TerrainManipulator_AddMode addMode;
    public TerrainManipulator_SubtractMode subtractMode;
    public TerrainManipulator_FlattenMode flattenMode;
    public TerrainManipulator_TunnelMode tunnelMode;
    public TerrainManipulator_SlopedTunnelMode slopedTunnelMode;
    public TerrainManipulator_FillMode fillMode;

    [SerializeField] public float cooldownRate;
    [SerializeField] public float overheatedCooldownRate;
    [SerializeField] public List<ResourceInfo> coolantTypes;

    public int _coolantRemaining;
    public int _coolantType;
    public int coolantType { get { return _coolantType; } }
    public bool limitCoolant;

    public float cooldownTimer;
    public int _heatUsed;
    public bool _isOverheated;

    public bool _isOn;
    public bool isOn { get { return _isOn; } }

    public float currentSlowDownSpeed;
    public float currentSpeed;

    public bool prevIsUsing;
    public bool isUsing;
    public bool tempIsUsing;
    public bool firstUse;

    [HeaderAttribute("Audio")]
    [SerializeField]
    public StudioEventEmitter moleHeldAudio;
    [SerializeField]
    public StudioEventEmitter moleOverheatingAudio;

    /// <summary>
    /// Direction's order matches surfaceOffsets, so (int)dir picks the outward offset for that
    /// face. The rotation looks along that offset.
    /// </summary>
    public struct CoordDir {
        public Vector3Int coord;
        public enum Direction { front, back, left, right, up, down };
        public Direction dir;

        public CoordDir(Vector3Int coord, Direction dir) { this.coord = coord; this.dir = dir; }
        public Quaternion rotation { get { return Quaternion.LookRotation(surfaceOffsets[(int)dir]); } }
    }

    [System.Serializable]
    public class Gear {
        public enum Axis { X, Y, Z, negX, negY, negZ }
        public Transform transform;
        public Axis axis;
        public float numTeeth;
        public float speedMultiplier;
    }

    public enum Mode { Add = 0, Subtract = 1, Flatten = 2, Tunnel = 3, Fill = 4, SlopedTunnel = 5, Mole = 6, ChangeSize = 7 }

    /// <summary>
    /// Each access runs a component lookup and adds a DigTargetsDrawer if none exists, so the first
    /// read attaches one.
    /// </summary>
    public DigTargetsDrawer drawer { get { DigTargetsDrawer d = GetComponent<DigTargetsDrawer>(); return d != null ? d : gameObject.AddComponent<DigTargetsDrawer>(); } }

    public class ActionUI {
        /// <summary>
        /// These are lazily created singletons shared by all instances, so a Refresh from one
        /// manipulator overwrites the state seen everywhere.
        /// </summary>
        public static ActionUI _actionUI;
        public static ActionUI _cancelUI;

        public TerrainManipulatorMode mode;
        public Player owner;
        public float startTime;
        public float endTime;
        public bool isUsing;
        public bool isEnabled;
        public bool isHighlighted;

        public static ActionUI GetActionUI() {
            return _actionUI ??= new ActionUI();
        }

        public static ActionUI GetCancelUI() {
            return _cancelUI ??= new ActionUI();
        }

        /// <summary>
        /// This overload sets endTime equal to startTime and isUsing to false.
        /// </summary>
        public void Refresh(TerrainManipulatorMode mode, Player owner, float startTime, bool isEnabled, bool isHighlighted) {
            Refresh(mode, owner, startTime, startTime, false, isEnabled, isHighlighted);
        }

        public void Refresh(TerrainManipulatorMode mode, Player owner, float startTime, float endTime, bool isUsing, bool isEnabled, bool isHighlighted) {
            this.mode = mode;
            this.owner = owner;
            this.startTime = startTime;
            this.endTime = endTime;
            this.isUsing = isUsing;
            this.isEnabled = isEnabled;
            this.isHighlighted = isHighlighted;
        }
    }

    /// <summary>
    /// prevIsUsing is saved before the early returns, so it reflects every frame. While in use, the
    /// timer resets and any partial cooling is lost. Whole units of the timer become heat removed.
    /// For example, with cooldownRate 2 and deltaTime 0.3, the timer reaches 0.6 and nothing cools.
    /// On the next frame it reaches 1.2, heat drops by 1, and 0.2 carries over.
    /// </summary>
    public override void OnUpdate() {
        prevIsUsing = isUsing;
        if (isUsing) {
            cooldownTimer = 0f;
            return;
        }
        if (_heatUsed <= 0) {
            _isOverheated = false;
            return;
        }
        // Once overheated, cooling uses overheatedCooldownRate until heat reaches zero.
        cooldownTimer += Time.deltaTime * (_isOverheated ? overheatedCooldownRate : cooldownRate);
        int cooled = (int)cooldownTimer;
        if (cooled > 0) {
            _heatUsed = Mathf.Max(0, _heatUsed - cooled);
            cooldownTimer -= cooled;
        }
    }
    /// <summary>
    /// The hit is kept in lastAimHit, and hasSurfaceInfo is set, before the request is sent.
    /// </summary>
    public void Use(RaycastHit hit) {
        lastAimHit = hit;
        hasSurfaceInfo = true;
        // centerPt is moved half a unit against the hit normal, so it lies behind the struck
        // surface rather than on it.
        GeneralSimManager.instance.SendMessageToServerFromClient(new MOLEAction {
            actionType = NetworkAction.NetworkActionType.MOLE,
            info = new MOLEActionInfo {
                type = _currentMode,
                centerPt = hit.point - hit.normal * 0.5f,
                shape = MOLEActionInfo.Shape.Cube,
                currentSize = PlayerDigger.instance.brushSize,
                digPower = MOLE_DIG_STRENGTH,
                canMineOre = true
            }
        });
    }

    public void NextMode() {
        // Mode runs contiguously from 0 to 7, so there are 8 values. ChangeSize (7) plus 1 gives
        // 8, and 8 % 8 wraps to Add. Mole and ChangeSize are part of the cycle.
        _currentMode = (Mode)(((int)_currentMode + 1) % System.Enum.GetValues(typeof(Mode)).Length);
    }


    /// <summary>
    /// This static plane is shared by every manipulator.
    /// </summary>
    public static EditPlane plane = new EditPlane();

    public bool hasSurfaceInfo;
    public EditVolume lastAimHitSurfaceInfo = new EditVolume();
    public RaycastHit lastAimHit;

    /// <summary>
    /// The order must stay front, back, left, right, up, down to match CoordDir.Direction.
    /// </summary>
    public static readonly Vector3Int[] surfaceOffsets = { Vector3Int.forward, -Vector3Int.forward, Vector3Int.left, Vector3Int.right, Vector3Int.up, Vector3Int.down };

    /// <summary>
    /// This keeps only the exposed faces whose neighbouring cell is valid on the given edit plane.
    /// </summary>
    public static HashSet<CoordDir> GetEditableSurfaces(Vector3Int coord, EditPlane editPlane, VoxelPlayEnvironment vp, EditVolume volume) {
        HashSet<CoordDir> surfaces = new HashSet<CoordDir>();
        foreach (CoordDir surface in GetEditableSurfaces(coord, vp, volume)) {
            if (editPlane.VoxelValid(coord + surfaceOffsets[(int)surface.dir], vp)) {
                surfaces.Add(surface);
            }
        }
        return surfaces;
    }

    /// <summary>
    /// The result is empty if coord holds no voxel or its center is not buildable. Otherwise it
    /// holds one entry per face whose neighbour is empty. For example, a voxel with only the cell
    /// above it empty yields {up}.
    /// </summary>
    public static HashSet<CoordDir> GetEditableSurfaces(Vector3Int coord, VoxelPlayEnvironment vp, EditVolume volume) {
        HashSet<CoordDir> surfaces = new HashSet<CoordDir>();
        // Adding VoxelHalfHeight on each axis moves from the cell's corner coordinate to its
        // center for the buildable check.
        if (!VoxelManager.instance.HasAnyVoxelNominal(coord) || !volume.IsPositionBuildable((Vector3)coord + Vector3.one * vp.VoxelHalfHeight)) {
            return surfaces;
        }
        for (int i = 0; i < surfaceOffsets.Length; i++) {
            if (!VoxelManager.instance.HasAnyVoxelNominal(coord + surfaceOffsets[i])) {
                surfaces.Add(new CoordDir(coord, (CoordDir.Direction)i));
            }
        }
        return surfaces;
    }
}
