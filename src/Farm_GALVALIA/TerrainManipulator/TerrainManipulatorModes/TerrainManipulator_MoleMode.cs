/*
 * Drives the voxel-removal mode of the terrain manipulator. It locks an editing plane, turns the
 * aim target's position into a voxel-aligned min/max box for a sphere or cube selection, and lists
 * the voxels in that box. It also spawns particle effects on the editable voxel surfaces and
 * debris where voxels broke. Setup must run first, because it creates the in-world build-up effect
 * and caches the look rotations that the vertical-aim bounds compare against. lockedPlane is
 * shared state: a zero vector means "not locked" and any other value is a plane. OnStopUsing,
 * OnTurnOff and OnTurnOn all switch the beam and black-hole visuals through Refresh.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[Serializable]
public class TerrainManipulator_TunnelMode : TerrainManipulatorMode
{
    // ================================================================
    // ---------------------------- FMOD RELATED ----------------------
    // ================================================================
    public enum FMODMoleStatus
    {
        Idle, 
        ActiveButNotDestroying, 
        Destroying
    }

    public enum Shape
    {
        Sphere,
        Cube
    };

    public enum LockPlaneMode
    {
        Manual,
        UseOriginalAimHitNormal,
        ScreenspacePlane
    }
	// ================================================================
	// ---------------------------- VARIABLES ------------------------- 
	// ================================================================
    [SerializeField]
    public GameObject gridAlignedAimTarget;
    [SerializeField]
    public GameObject gridLockPlane;
    [Space(10)]
    [SerializeField]
    public LineRenderer beamRenderer;
    [SerializeField]
    public BezierLine beamBezier;
    [SerializeField]
    public ParticleSystem beamLoop;

    [SerializeField]
    public ParticleSystem blackHoleLoop;
    [SerializeField]
    public ParticleSystem blackHoleOnDestroy;
    [SerializeField]
    public RFX1_ParticleGravityBezierLine[] rubbleToTool;
    [SerializeField]
    public ParticleSystem blackHoleBuildUpLoop;
    [SerializeField]
    public ParticleSystem blackHoleBuildUpLoopInWorldPrefab;
    public ParticleSystem blackHoleBuildUpLoopInWorld;
    [SerializeField]
    public GameObject moltenTerrainEffect;
    [SerializeField]
    public RFX1_ParticleGravityPoint moltenRockPrefab;
    [SerializeField]
    public TM_BrokenVoxelInstance brokenVoxelPrefab;
    [SerializeField]
    public GameObject MOLECursorQuadFacePrefab;
    [SerializeField] 
    public Transform blackHoleTarget;
    [SerializeField] 
    public LockPlaneMode lockPlaneConfiguration;
    /// <summary>
    /// xyz holds the plane normal and w holds dot(point, normal) minus half a voxel height.
    /// Vector4.zero means no plane is locked.
    /// </summary>
    public Vector4 lockedPlane;
    public Vector3 planarMask;
    [Space(10)]
    [SerializeField] 
    public float maxBuildUpBlackHoleSize;
    [SerializeField]
    public AnimationCurve blackHoleSizeBuildUpCurve;
    [Space(10)]
    [SerializeField]
    public float maxBuildUpScreenshake;
    [SerializeField]
    public float onDestroyScreenshake;
    [SerializeField]
    public AnimationCurve screenshakeBuildUpCurve;
    
    [Header ("Audio")]
    [SerializeField]
    public StudioEventEmitter blackHoleAudio;
    [SerializeField]
    public StudioEventEmitter rockDestroyAudio;
    [SerializeField]
    public StudioEventEmitter rockCollectedAudio;
    public PARAMETER_ID destroyProgressAudioParamId;
    public PARAMETER_ID statusAudioParamId;
    
    /// <summary>
    /// Read through currentShape. It picks both the bounds math and whether GetSelectedPoints trims
    /// the box to a sphere.
    /// </summary>
    public Shape _currentShape = Shape.Sphere;
    public int _numTargetVoxels;
    public float startUsingTime = 0;
    public bool isUsing = false;
    public float viewportAimPoint = 0.5f;
    public Vector3Int lastMinInt = new Vector3Int();
    public bool lockOutActionUI = false;
    public bool playingLaserLoop = false;
    public bool playingIdleBlackHoleLoop = false;
    public bool playingBuildUpBlackHoleLoop = false;
    /// <summary>
    /// Keyed by voxel surface, so each surface holds at most one effect. Emptied by
    /// DeleteOldSurfaceEffects before every rebuild.
    /// </summary>
    public Dictionary<TerrainManipulator.CoordDir, RFX1_ParticleGravityPoint> surfaceVoxelEffectInstances = new Dictionary<TerrainManipulator.CoordDir, RFX1_ParticleGravityPoint>();
    /// <summary>
    /// Debris instances that are still tracked. RefreshBrokenVoxelEffect replaces the set, so
    /// detached debris drops out of it.
    /// </summary>
    public HashSet<TM_BrokenVoxelInstance> brokenVoxelInstances = new HashSet<TM_BrokenVoxelInstance>();
    public bool lockAimPosition = false;
    /// <summary>
    /// Used as the selection box by RefreshSurfaceEffects for spheres outside ScreenspacePlane
    /// mode.
    /// </summary>
    public Vector3Int lockedMin;
    public Vector3Int lockedMax;
    public Vector3 lockedPt;
    /// <summary>
    /// Used as planeUp for spheres. Cubes use the plane normal instead.
    /// </summary>
    public Vector3 lastAimDirectionWhenLocked;
    public HashSet<Vector3Int> lastAffectedVoxels = new HashSet<Vector3Int>();
    public List<GameObject> currentMoleActionFaces = new List<GameObject>();
    /// <summary>
    /// Set once in Setup. GetCenterPoint_VerticalAim compares aimTarget's rotation against these
    /// for exact equality to tell which way the grid-aligned target faces.
    /// </summary>
    public Quaternion _lookRotationLeftUp;
    public Quaternion _lookRotationRightUp;
    public Quaternion _lookRotationDownForward;
    public Quaternion _lookRotationUpForward;
    public Quaternion _lookRotationBackUp;
    public Quaternion _lookRotationForwardUp;
    public bool playingMoltenRockParticles = false;
    public float minDistanceToAutoMoveImpactParticles;

    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Mole;
    
    public Vector3 planeNormal
    {
        get
        {
            return new Vector3(lockedPlane.x, lockedPlane.y, lockedPlane.z);
        }
    }
    
    public Vector3 planeUp
    {
        get
        {
            // A sphere's "up" follows the aim direction captured at lock time. A cube's follows
            // the locked plane's normal.
            return (currentShape == Shape.Sphere) ? lastAimDirectionWhenLocked : planeNormal;
        }
    }

    public bool hasLockedPlane
    {
        get { return lockedPlane != Vector4.zero; }
    }

    public Shape currentShape
    {
        get { return _currentShape; }
    }

    public override int numTargetVoxels
    {
        get { return _numTargetVoxels; }
    }
    
    /// <summary>
    /// Refresh(false, true) leaves the idle beam loop showing, while OnTurnOff passes false for
    /// isOn and hides it.
    /// </summary>
    public override void OnStopUsing()
    {
        isUsing = false;
        Refresh(false, true);
        ResetActionUI();
    }

    public override void OnTurnOff()
    {
        isUsing = false;
        Refresh(false, false);
        ResetActionUI();
    }

    /// <summary>
    /// Keeps the current isUsing value, so turning on during use keeps the active visuals.
    /// </summary>
    public override void OnTurnOn()
    {
        Refresh(isUsing, true);
    }

    /// <summary>
    /// Builds lockedPlane with the offset always written as dot(point, normal) minus half a voxel
    /// height, so the plane sits half a voxel behind the surface. Manual mode leaves any existing
    /// plane untouched.
    /// </summary>
    public void SetLockPlane(Vector3 centerPosition)
    {
        if (lockPlaneConfiguration == LockPlaneMode.Manual)
            return;

        if (lockPlaneConfiguration == LockPlaneMode.UseOriginalAimHitNormal)
        {
            // viewDir points from the center toward the player. A positive dot with -aimHitNormal
            // means the player is on the side the hit normal points away from, and then the hit
            // normal itself is used.
            Vector3 viewDir = player.transform.position - centerPosition;
            float dot = Vector3.Dot(viewDir, -aimHitNormal);
            if (dot > 0)
            {
                lockedPlane = new Vector4(aimHitNormal.x, aimHitNormal.y, aimHitNormal.z, Vector3.Dot(aimHit.point, aimHitNormal) - vp.VoxelHalfHeight);
            }
            else
            {
                // Otherwise the plane faces away from the player along the dominant axis of
                // viewDir. Example: player at (10,0,0), center at the origin: x dominates, the
                // normal is (-1,0,0) and w is 0 minus half a voxel height. When |x| equals |y| the
                // y/z comparison decides.
                if (Mathf.Abs(viewDir.x) > Mathf.Abs(viewDir.y))
                {
                    if (Mathf.Abs(viewDir.x) > Mathf.Abs(viewDir.z))
                    {
                        lockedPlane = new Vector4(-Mathf.Sign(viewDir.x), 0, 0, Vector3.Dot(centerPosition, Vector3.left * Mathf.Sign(viewDir.x)) - vp.VoxelHalfHeight);
                    }
                    else
                    {
                        lockedPlane = new Vector4(0, 0, -Mathf.Sign(viewDir.z), Vector3.Dot(centerPosition, Vector3.back * Mathf.Sign(viewDir.z)) - vp.VoxelHalfHeight);
                    }
                }
                else
                {
                    if (Mathf.Abs(viewDir.y) > Mathf.Abs(viewDir.z))
                    {
                        lockedPlane = new Vector4(0, -Mathf.Sign(viewDir.y), 0, Vector3.Dot(centerPosition, Vector3.down * Mathf.Sign(viewDir.y)) - vp.VoxelHalfHeight);
                    }
                    else
                    {
                        lockedPlane = new Vector4(0, 0, -Mathf.Sign(viewDir.z), Vector3.Dot(centerPosition, Vector3.back * Mathf.Sign(viewDir.z)) - vp.VoxelHalfHeight);
                    }
                }
            }
        }
        else if (lockPlaneConfiguration == LockPlaneMode.ScreenspacePlane)
        {
            // Same dominant-axis choice as above, but made without looking at the hit normal. x
            // wins only when it is strictly larger than both y and z.
            Vector3 viewDir = player.transform.position - centerPosition;
            if (Mathf.Abs(viewDir.x) > Mathf.Abs(viewDir.y) && Mathf.Abs(viewDir.x) > Mathf.Abs(viewDir.z))
            {
                lockedPlane = new Vector4(-Mathf.Sign(viewDir.x), 0, 0, Vector3.Dot(centerPosition, Vector3.left * Mathf.Sign(viewDir.x)) - vp.VoxelHalfHeight);
            }
            else if (Mathf.Abs(viewDir.y) > Mathf.Abs(viewDir.z))
            {
                lockedPlane = new Vector4(0, -Mathf.Sign(viewDir.y), 0, Vector3.Dot(centerPosition, Vector3.down * Mathf.Sign(viewDir.y)) - vp.VoxelHalfHeight);
            }
            else
            {
                lockedPlane = new Vector4(0, 0, -Mathf.Sign(viewDir.z), Vector3.Dot(centerPosition, Vector3.back * Mathf.Sign(viewDir.z)) - vp.VoxelHalfHeight);
            }
        }
        else
        {
            // For any other configuration value: both the steep-above and steep-below cases give
            // the same horizontal plane. Otherwise a plane facing ±z is picked by whether the
            // player's horizontal offset points the same way as the center's horizontal offset
            // from the voxel environment origin. viewDir is not normalized, so the 0.7 compares
            // world units.
            Vector3 viewDir = player.transform.position - centerPosition;
            if (Vector3.Dot(viewDir, Vector3.up) > 0.7f) //has to be not exactly 0.5f because you'd lock on a plane you couldn't tell was locked
            {
                lockedPlane = new Vector4(0, 1, 0, centerPosition.y - vp.VoxelHalfHeight);
            }
            else if (Vector3.Dot(viewDir, Vector3.down) > 0.7f)
            {
                lockedPlane = new Vector4(0, 1, 0, centerPosition.y - vp.VoxelHalfHeight);
            }
            else if (Vector3.Dot(Vector3.Scale(viewDir, new Vector3(1, 0, 1)).normalized, Vector3.Scale(centerPosition - vp.transform.position, new Vector3(1, 0, 1)).normalized) >= 0)
            {
                lockedPlane = new Vector4(0, 0, 1, centerPosition.z - vp.VoxelHalfHeight);
            }
            else
            {
                lockedPlane = new Vector4(0, 0, -1, centerPosition.z + vp.VoxelHalfHeight);
            }
        }
    }
    
    /// <summary>
    /// Hides every effect and creates one in-world build-up particle instance per call. It then
    /// caches the six look rotations, syncs visuals with the manipulator's current on state, and
    /// hooks every rubble trail to the beam's bezier curve.
    /// </summary>
    public override void Setup()
    {
        if (terrainManipulator == null)
            Debug.LogError("The TerrainManipulator object that you're trying to set up the effects on is null!");

        beamRenderer.enabled = false;
        beamLoop.gameObject.SetActive(false);
        blackHoleLoop.gameObject.SetActive(false);
        blackHoleOnDestroy.gameObject.SetActive(false);
        blackHoleBuildUpLoop.gameObject.SetActive(false);
        blackHoleBuildUpLoopInWorld = UnityEngine.Object.Instantiate(blackHoleBuildUpLoopInWorldPrefab);
        blackHoleBuildUpLoopInWorld.gameObject.SetActive(false);
        MOLECursorQuadFacePrefab.SetActive(false);

        _lookRotationLeftUp = Quaternion.LookRotation(Vector3.left);
        _lookRotationRightUp = Quaternion.LookRotation(Vector3.right, Vector3.up);
        _lookRotationDownForward = Quaternion.LookRotation(Vector3.down);
        _lookRotationUpForward = Quaternion.LookRotation(Vector3.up, Vector3.back);
        _lookRotationBackUp = Quaternion.LookRotation(Vector3.back);
        _lookRotationForwardUp = Quaternion.LookRotation(Vector3.forward, Vector3.up);

        // Runs after the effects are hidden, so only the state that Refresh chooses ends up
        // active.
        Refresh(false, terrainManipulator.isOn);
        ResetActionUI();

        foreach (RFX1_ParticleGravityBezierLine rubbleTrail in rubbleToTool)
        {
            rubbleTrail.gameObject.SetActive(true);
            rubbleTrail.inputCurve = beamBezier;
        }
    }

    /// <summary>
    /// Dispatches on lockPlaneConfiguration. Manual never passes setLockPlane, so it never locks a
    /// plane here. An unknown value logs an error and returns zero vectors for all three outputs.
    /// </summary>
    public Vector3 GetCenterPoint(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane=false)
    {
        Vector3 centerPt = new Vector3();
        switch (lockPlaneConfiguration)
        {
            case LockPlaneMode.Manual:
                centerPt = GetCenterPoint_HorizontalAim(out intMin, out intMax);
                break;
            
            case LockPlaneMode.UseOriginalAimHitNormal:
                centerPt = GetCenterPoint_HorizontalAim(out intMin, out intMax, setLockPlane);
                break;
            
            case LockPlaneMode.ScreenspacePlane:
                centerPt = GetCenterPoint_VerticalAim(out intMin, out intMax, setLockPlane);
                break;
            
            default:
                Debug.LogError("Unknown LockPlaneConfiguration, this isn't gonna work");
                intMin = new Vector3Int();
                intMax = new Vector3Int();
                centerPt = new Vector3();
                break;
        }
        return centerPt;
    }

    /// <summary>
    /// Uses the aim target's position as the center. Only the sphere shape fills the bounds; for a
    /// cube, intMin and intMax stay zero.
    /// </summary>
    public Vector3 GetCenterPoint_HorizontalAim(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane=false)
    {
        Vector3 centerPt = aimTarget.transform.position;
        intMin = new Vector3Int();
        intMax = new Vector3Int();
        if (currentShape == Shape.Sphere)
        {
            // The plane is locked only once. Later calls keep the existing plane until lockedPlane
            // goes back to zero.
            if (setLockPlane && !hasLockedPlane)
            {
                // If the last surface info says the hit point can't be built on but aimHitVolume
                // allows it, the surface info is swapped so the plane comes from a buildable
                // volume.
                if (terrainManipulator.hasSurfaceInfo && !terrainManipulator.lastAimHitSurfaceInfo.IsPositionBuildable(terrainManipulator.lastAimHit.point))
                {
                    if (aimHitVolume.IsPositionBuildable(terrainManipulator.lastAimHit.point))
                        terrainManipulator.lastAimHitSurfaceInfo = aimHitVolume;
                }

                if (terrainManipulator.hasSurfaceInfo)
                {
                    if (lockPlaneConfiguration == LockPlaneMode.UseOriginalAimHitNormal)
                    {
                        // When the center differs from the hit point and is non-zero, the plane
                        // goes through the center along aimHitNormal. Otherwise it is built from
                        // the flipped raw hit normal through the hit point.
                        if (centerPt != aimHit.point && centerPt != Vector3.zero) { lockedPlane = new Vector4(aimHitNormal.x, aimHitNormal.y, aimHitNormal.z, Vector3.Dot(centerPt, aimHitNormal) - vp.VoxelHalfHeight); }
                        else { lockedPlane = new Vector4(-aimHit.normal.x, -aimHit.normal.y, -aimHit.normal.z, Vector3.Dot(aimHit.point, -aimHit.normal) - vp.VoxelHalfHeight); }
                    }
                    else
                    {
                        lockedPlane = new Vector4(aimHitNormal.x, aimHitNormal.y, aimHitNormal.z, Vector3.Dot(aimHit.point, aimHitNormal) - vp.VoxelHalfHeight);
                    }
                }
                else
                {
                    SetLockPlane(centerPt);
                }
            }
            
            // Per-axis start is round(center minus radius) and the end is start plus
            // round(diameter), then both are snapped to the grid. Example: radius 1.5, center
            // (10.2, 4.3, 7.6) gives diameter 3, start (9,3,6) and end (12,6,9) before snapping.
            int diameter = Mathf.RoundToInt(2 * MoleSpherecastRadius);
            int x_start = Mathf.RoundToInt(centerPt.x - MoleSpherecastRadius);
            int y_start = Mathf.RoundToInt(centerPt.y - MoleSpherecastRadius);
            int z_start = Mathf.RoundToInt(centerPt.z - MoleSpherecastRadius);
            intMin = vp.SnapToGrid(new Vector3(x_start, y_start, z_start), VoxelPlayEnvironment.GridType.WhiteReal);
            intMax = vp.SnapToGrid(new Vector3(x_start + diameter, y_start + diameter, z_start + diameter), VoxelPlayEnvironment.GridType.WhiteReal);
        }

        return centerPt;
    }

    /// <summary>
    /// Locks the plane first, while centerPt is still the zero vector, and only then works out the
    /// bounds and a center point derived from those bounds.
    /// </summary>
    public Vector3 GetCenterPoint_VerticalAim(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane)
    {
        Vector3 centerPt = new Vector3();
        
        if (setLockPlane && !hasLockedPlane)
        {
            if (terrainManipulator.hasSurfaceInfo && !terrainManipulator.lastAimHitSurfaceInfo.IsPositionBuildable(terrainManipulator.lastAimHit.point))
            {
                if (aimHitVolume.IsPositionBuildable(terrainManipulator.lastAimHit.point))
                    terrainManipulator.lastAimHitSurfaceInfo = aimHitVolume;
            }

            if (terrainManipulator.hasSurfaceInfo)
            {
                if (lockPlaneConfiguration == LockPlaneMode.UseOriginalAimHitNormal)
                {
                    if (centerPt != aimHit.point && centerPt != Vector3.zero) { lockedPlane = new Vector4(aimHitNormal.x, aimHitNormal.y, aimHitNormal.z, Vector3.Dot(aimHit.point, aimHitNormal) - vp.VoxelHalfHeight); }
                    else { lockedPlane = new Vector4(-aimHit.normal.x, -aimHit.normal.y, -aimHit.normal.z, Vector3.Dot(aimHit.point, -aimHit.normal) - vp.VoxelHalfHeight); }
                }
                else
                {
                    lockedPlane = new Vector4(aimHitNormal.x, aimHitNormal.y, aimHitNormal.z, Vector3.Dot(aimHit.point, aimHitNormal) - vp.VoxelHalfHeight);
                }
            }
            else
            {
                SetLockPlane(centerPt);
            }
        }
        
        // For a grid-aligned target the box reaches half the sphere diameter to the left when it
        // faces down, or to the right when it faces up. A free target gets a fixed 0.25 nudge to
        // the left.
        if (currentShape == Shape.Sphere)
        {
            float left, right;
            if (object.ReferenceEquals(aimTarget.transform.parent, gridAlignedAimTarget.transform))
            {
                left = aimTarget.transform.rotation == _lookRotationDownForward ? MoleSpherecastDiameter/2 : 0;
                right = aimTarget.transform.rotation == _lookRotationUpForward ? MoleSpherecastDiameter/2 : 0;
            }
            else
            {
                left = 0.25f;
                right = 0;
            }
            
            // In the sphere branch the aim position is rounded first and the sideways offset is
            // added afterwards.
            intMin = VoxelUtils.GetVoxelIndicesFromVector(VoxelUtils.RoundPos(aimTarget.transform.position) + (-left * aimTarget.transform.right), VoxelPlayEnvironment.GridType.WhiteReal, vp.VoxelHalfHeight);
            intMax = VoxelUtils.GetVoxelIndicesFromVector(VoxelUtils.RoundPos(aimTarget.transform.position) + (right * aimTarget.transform.right), VoxelPlayEnvironment.GridType.WhiteReal, vp.VoxelHalfHeight);
        
            // The center is the middle of the inclusive voxel span. Example: min (4,2,6) and max
            // (6,2,6) give (5.5, 2.5, 6.5).
            centerPt = (Vector3)(intMin + intMax + new Vector3Int(1, 1, 1)) * 0.5f;
        }
        else
        {
            // Same left/right rule as the sphere, but using half a grid cell. Here all offsets are
            // added before rounding.
            float left, right;
            if (object.ReferenceEquals(aimTarget.transform.parent, gridAlignedAimTarget.transform))
            {
                left = aimTarget.transform.rotation == _lookRotationDownForward ? VoxelPlayEnvironment.GRID_SIZE/2 : 0;
                right = aimTarget.transform.rotation == _lookRotationUpForward ? VoxelPlayEnvironment.GRID_SIZE/2 : 0;
            }
            else
            {
                left = 0.25f;
                right = 0;
            }
            
            // The low corner also drops by the cube's vertical half-extent along the target's up
            // axis.
            intMin = VoxelUtils.GetVoxelIndicesFromVector(
                VoxelUtils.RoundPos(aimTarget.transform.position
                                    + (-left * aimTarget.transform.right)
                                    - (MoleCubecastDimensions.y * aimTarget.transform.up)),
                VoxelPlayEnvironment.GridType.WhiteReal, vp.VoxelHalfHeight);
            
            // The high corner rises by that half-extent and is pulled one grid step back against
            // the plane normal.
            intMax = VoxelUtils.GetVoxelIndicesFromVector(
                VoxelUtils.RoundPos(aimTarget.transform.position
                                    + (right * aimTarget.transform.right)
                                    + (MoleCubecastDimensions.y * aimTarget.transform.up)
                                    - VoxelPlayEnvironment.GRID_SIZE * planeNormal),
                VoxelPlayEnvironment.GridType.WhiteReal, vp.VoxelHalfHeight);
        
            centerPt = (Vector3)(intMin + intMax + new Vector3Int(1, 1, 1)) * 0.5f;
        }

        return centerPt;
    }
    
    public void RefreshSurfaceEffects(bool playParticles, bool killParticles)
    {
        Assert.IsNotNull(beamBezier);

        // Skip if we should/shouldn't be doing this
        if (terrainManipulator == null) 
            return;
        
        // Step 1. Delete old effects and update reference.
        DeleteOldSurfaceEffects();

        // Exit early if we're not playing particles
        if (!playParticles)
            return;

        // Step 2. Iterate through all voxels and get a list of voxel surfaces + direction
        HashSet<TerrainManipulator.CoordDir> placementLocations = new HashSet<TerrainManipulator.CoordDir>();
        // Every call first destroys the previous effects, so calling with playParticles false just
        // clears them.
        HashSet<Vector3Int> volumeOffsets;
        List<MoleCastPoint> points = new List<MoleCastPoint>();
        if (lockPlaneConfiguration == LockPlaneMode.ScreenspacePlane)
        {
            // Both corners are the aim target's voxel position, so the box is that one voxel. For
            // the cube, the extra center argument has no effect because no sphere test is run.
            if (currentShape == Shape.Sphere)
                points = GetSelectedPoints(vp.GetVoxelPosition(aimTarget.transform.position), vp.GetVoxelPosition(aimTarget.transform.position), currentShape == Shape.Sphere, out volumeOffsets);
            else
                points = GetSelectedPoints(vp.GetVoxelPosition(aimTarget.transform.position), vp.GetVoxelPosition(aimTarget.transform.position), currentShape == Shape.Sphere, out volumeOffsets, VoxelUtils.RoundPos(aimTarget.transform.position) + planeNormal);
            
            foreach (MoleCastPoint point in points)
            {
                // In screenspace mode, voxels the global plane marks as valid are always skipped.
                // The other branch skips them only when ignorePlane is set.
                if (TerrainManipulator.plane.VoxelValid(point.point_floor, vp))
                    continue;
                
                // Surfaces are collected into a HashSet so that faces shared by neighbouring
                // voxels appear once. This also keeps the later Dictionary.Add from throwing on
                // duplicate keys.
                if (EditVoxelBasedOnDistanceToPlane)
                    placementLocations.UnionWith(TerrainManipulator.GetEditableSurfaces(point.point_floor, TerrainManipulator.plane, vp, editVolume));
                
                else
                    placementLocations.UnionWith(TerrainManipulator.GetEditableSurfaces(point.point_floor, vp, editVolume));
            }
        }
        else
        {
            if (currentShape == Shape.Sphere)
            {
                points = GetSelectedPoints(lockedMin, lockedMax, currentShape == Shape.Sphere, out volumeOffsets);
            }
            else
            {
                // The cube box spans the half-extents around the aim target, pulled half a unit in
                // from each side along the plane normal and one grid step down along the target's
                // up axis.
                points = GetSelectedPoints(
                    vp.SnapToGrid(aimTarget.transform.position - MoleCubecastDimensions + 0.5f * planeNormal, VoxelPlayEnvironment.GridType.WhiteReal),
                    vp.SnapToGrid(aimTarget.transform.position + MoleCubecastDimensions - 0.5f * planeNormal - VoxelPlayEnvironment.GRID_SIZE * aimTarget.transform.up, VoxelPlayEnvironment.GridType.WhiteReal),
                    currentShape == Shape.Sphere,
                    out volumeOffsets
                );
            }
            
            foreach (MoleCastPoint point in points)
            {
                if (ignorePlane && TerrainManipulator.plane.VoxelValid(point.point_floor, vp))
                    continue;
                
                if (EditVoxelBasedOnDistanceToPlane)
                    placementLocations.UnionWith(TerrainManipulator.GetEditableSurfaces(point.point_floor, TerrainManipulator.plane, vp, editVolume));
                
                else
                    placementLocations.UnionWith(TerrainManipulator.GetEditableSurfaces(point.point_floor, vp, editVolume));
            }
        }
        
        // Step 3A. Place explosive small mole particles where they're supposed to go
        Vector3 screenPoint = player.cam.WorldToScreenPoint(beamRenderer.GetPosition(1));

        // The beam end's screen position, remapped so the screen center is (0,0) and the edges are
        // ±0.5. Example: point (1440, 540) on a 1920×1080 screen gives (0.25, 0).
        Vector2 panOffset = new Vector2((screenPoint.x / Screen.width - 0.5f),
                                        (screenPoint.y / Screen.height - 0.5f));

        foreach (TerrainManipulator.CoordDir placementLocation in placementLocations)
        {
            // Each effect sits at the voxel center (environment origin + coord + 0.5), is rotated
            // to face its surface direction, and is parented four transforms above the
            // manipulator.
            RFX1_ParticleGravityPoint absPartieles = UnityEngine.Object.Instantiate(moltenRockPrefab, 
                                                                      vp.transform.position + 0.5f * Vector3.one + placementLocation.coord,
                                                                      placementLocation.rotation,
                                                                      terrainManipulator.transform.parent.transform.parent.transform.parent.transform.parent);
            absPartieles.inputCurve = beamBezier;
            surfaceVoxelEffectInstances.Add(placementLocation, absPartieles);
            absPartieles.SetPanOffsetOverride(panOffset);
            ParticleSystem ps = absPartieles.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                RFX1_Util.UpdateParticleSystemWithProperties(ps, absPartieles.rin);
            }
        }
    }

    /// <summary>
    /// Only makes sure the beam is visible and clears playingLaserLoop. The terrainManipulator
    /// parameter hides the field of the same name.
    /// </summary>
    public override void OnUse(bool notFirstFrame, TerrainManipulator terrainManipulator)
    {
        // 1. Ensure beam renderer is on
        if (!beamRenderer.enabled)
            beamRenderer.enabled = true;

        if (playingLaserLoop)
            playingLaserLoop = false;
    }
    
    public void PlayBrokenVoxelEffect(List<Vector3Int> affectedVoxels)
    {
        // Only one debris group exists at a time: earlier debris is destroyed before the new one
        // is spawned.
        DeleteOldBrokenVoxels();
        
        // When UniteBounds returns no bounds, nothing is spawned.
        Bounds? boundsNullable = VoxelUtils.UniteBounds(affectedVoxels, VoxelPlayEnvironment.GridType.WhiteReal, VoxelPlayEnvironment.VOXEL_SIZE);
        if (boundsNullable != null)
        {
            Bounds bounds = boundsNullable.Value;
            // Parented under terrainManipulator, which is where RefreshBrokenVoxelEffect looks for
            // RBC_Disappear components.
            TM_BrokenVoxelInstance brokenVoxelInstance = UnityEngine.Object.Instantiate(brokenVoxelPrefab, 
                                                                     bounds.center + new Vector3(vp.VoxelHalfWidth, -vp.VoxelHalfHeight, vp.VoxelHalfWidth),
                                                                     terrainManipulator.transform.rotation,
                                                                     terrainManipulator.transform);

            // Grows the debris to the bounds plus 1.025 voxels per axis. Example: with half sizes
            // of 0.5, a 2×1×2 bounds becomes 3.025×2.025×3.025.
            brokenVoxelInstance.gameObject.transform.localScale = bounds.size + new Vector3(2.05f*vp.VoxelHalfWidth, 2.05f*vp.VoxelHalfHeight, 2.05f*vp.VoxelHalfWidth);

            foreach (RFX4_PhysicsMotion_NG physicsMotion in brokenVoxelInstance.GetComponentsInChildren<RFX4_PhysicsMotion_NG>())
            {
                // Pushes the pieces outward from a point one unit along the plane normal from the
                // bounds center, with force 10 and radius 5.
                physicsMotion.AddExplosionForce(10f, bounds.center + planeNormal, 5f);
            }
            
            brokenVoxelInstances.Add(brokenVoxelInstance);
        }
    }

    public void RefreshBrokenVoxelEffect(bool killParticles)
    {
        // Sets a 6-second run time on every RBC_Disappear under the manipulator, whether or not it
        // belongs to a tracked instance.
        foreach (RBC_Disappear rbcDisappear in terrainManipulator.gameObject.GetComponentsInChildren<RBC_Disappear>())
        {
            rbcDisappear.TimeToRun = 6f;
            rbcDisappear.UpdateChanges();
        }
        
        // killParticles destroys the debris now. Otherwise each piece detaches and removes itself
        // later.
        foreach (TM_BrokenVoxelInstance brokenVoxelInstance in brokenVoxelInstances)
        {
            if (killParticles)
                brokenVoxelInstance.SuicidePill();
            else
                brokenVoxelInstance.DetachBrokenVoxelAndStartSelfDestruct();
        }

        // A fresh set is assigned so detached debris is no longer tracked and
        // DeleteOldBrokenVoxels cannot destroy it.
        brokenVoxelInstances = new HashSet<TM_BrokenVoxelInstance>();
    }
    
    public void ResetCracks()
    {
        beamBezier.transform.localScale = Vector3.one;
        
    }

    /// <summary>
    /// When the player's floor-snapped height is below the center, the horizontal plane goes half a
    /// voxel under the center and all three axes snap to the grid. Otherwise the plane sits one
    /// VoxelStep below the player and only x and z snap. Example: spacing 1, center (3.4, 5.6,
    /// 2.7), player lower: center becomes (3, 6, 3).
    /// </summary>
    public Vector3 GetGridAlignedCenter(Vector3 centerPt)
    {
        // Center the Lock Plane
        if (vp.SnapToFloor(player.transform.position).y < centerPt.y)
        {
            lockedPlane = new Vector4(0, 1, 0, centerPt.y - vp.VoxelHalfHeight);
            centerPt.x = vp.GridSpacingWorldUnits * Mathf.RoundToInt(centerPt.x / vp.GridSpacingWorldUnits);
            centerPt.y = vp.GridSpacingWorldUnits * Mathf.RoundToInt(centerPt.y / vp.GridSpacingWorldUnits);
            centerPt.z = vp.GridSpacingWorldUnits * Mathf.RoundToInt(centerPt.z / vp.GridSpacingWorldUnits);
        }
        else
        {
            lockedPlane = new Vector4(0, 1, 0, player.transform.position.y - vp.VoxelStep);
            centerPt.x = vp.GridSpacingWorldUnits * Mathf.RoundToInt(centerPt.x / vp.GridSpacingWorldUnits);
            centerPt.z = vp.GridSpacingWorldUnits * Mathf.RoundToInt(centerPt.z / vp.GridSpacingWorldUnits);
        }

        return centerPt;
    }

    /// <summary>
    /// Unlike GetCenteredMinMax, the corners are not snapped afterwards, the box is raised by one
    /// VoxelStep, and centerPt is returned unchanged. Example: radius 2, snapped point (10,4,6),
    /// step 1 gives min (8,3,4) and max (12,7,8).
    /// </summary>
    public Vector3 GetGroundedMinMax(Vector3 centerPt, out Vector3Int intMin, out Vector3Int intMax)
    {
        Vector3Int intPt = vp.SnapToGrid(centerPt, VoxelPlayEnvironment.GridType.WhiteReal);
        int x_start = Mathf.RoundToInt(intPt.x - MoleSpherecastRadius);
        int y_start = Mathf.RoundToInt(intPt.y - 1.0f * MoleSpherecastRadius + vp.VoxelStep);
        int z_start = Mathf.RoundToInt(intPt.z - MoleSpherecastRadius);
        int diameter = Mathf.RoundToInt(2 * MoleSpherecastRadius);
        intMin = new Vector3Int(x_start, y_start, z_start);
        intMax = new Vector3Int(x_start + diameter, y_start + diameter, z_start + diameter);

        return centerPt;
    }

    /// <summary>
    /// Same bounds math as the sphere case in GetCenterPoint_HorizontalAim, but with no plane
    /// locking.
    /// </summary>
    public Vector3 GetCenteredMinMax(Vector3 centerPt, out Vector3Int intMin, out Vector3Int intMax)
    {
        int diameter = Mathf.RoundToInt(2 * MoleSpherecastRadius);
        int x_start = Mathf.RoundToInt(centerPt.x - MoleSpherecastRadius);
        int y_start = Mathf.RoundToInt(centerPt.y - MoleSpherecastRadius);
        int z_start = Mathf.RoundToInt(centerPt.z - MoleSpherecastRadius);
        intMin = vp.SnapToGrid(new Vector3(x_start, y_start, z_start), VoxelPlayEnvironment.GridType.WhiteReal);
        intMax = vp.SnapToGrid(new Vector3(x_start + diameter, y_start + diameter, z_start + diameter), VoxelPlayEnvironment.GridType.WhiteReal);

        return centerPt;
    }

    /// <summary>
    /// Skips reseeding only when the aim is locked, the min corner has not moved, and the aim hit
    /// matches the camera-based point exactly.
    /// </summary>
    public void RefreshActionUI(Vector3Int minInt)
    {
        if (lockAimPosition && (minInt - lastMinInt).sqrMagnitude == 0 && (aimHit.point - new Vector3(0, 1, 0)) == (vp.GetVoxelPosition(player.cam.transform.position) + (5f * (player.cam.transform.forward - new Vector3(0, 1, 0)).normalized)))
            return;

        // The seed comes from the per-axis minimum of the new and previous min corners, packed
        // using chunk dimensions. The same corners therefore always give the same seed.
        int seed = VoxelUtils.VectorToInt(
            new Vector3(
                Mathf.Min(minInt.x, lastMinInt.x),
                Mathf.Min(minInt.y, lastMinInt.y),
                Mathf.Min(minInt.z, lastMinInt.z)
            ),
            new Vector3Int(
                VoxelUtils.MAX_VOXELS_IN_CHUNK_XZ,
                VoxelUtils.MAX_VOXELS_IN_CHUNK_Y,
                VoxelUtils.MAX_VOXELS_IN_CHUNK_XZ
            )
        );
        // Seeds Unity's global random generator, which affects every later UnityEngine.Random call
        // in the game, not only this mode.
        UnityEngine.Random.InitState(seed);
    }

    public void ResetActionUI()
    {

    }

    /// <summary>
    /// Being in use forces isOn to false here, so the idle beam loop and the active black hole are
    /// never shown together.
    /// </summary>
    public override void Refresh(bool isUsing, bool isOn)
    {
        this.isUsing = isUsing;
        if (isUsing)
        {
            isOn = false;
        }

        blackHoleLoop.gameObject.SetActive(isUsing);
        blackHoleOnDestroy.gameObject.SetActive(false); // This practically never happens anyway
        beamRenderer.enabled = isUsing;

        if (isUsing || !isOn)
        {
            beamLoop.gameObject.SetActive(false);
        }
        else
        {
            // The lerp's end point equals its start, so the loop lands on the player's position
            // whatever viewportAimPoint is.
            beamLoop.transform.position = Vector3.Lerp(player.transform.position, player.transform.position + 0 * player.transform.forward, viewportAimPoint);
            beamLoop.transform.rotation = Quaternion.LookRotation(player.transform.forward);
            beamLoop.gameObject.SetActive(true);
        }
    }

    public void RubbleConsumedCallback()
    {
        Debug.Log("RubbleConsumedCallback");
    }

    public VoxelPlayEnvironment vp;
    public Player player;
    public TerrainManipulator terrainManipulator;
    public RaycastHit aimHit;
    public Vector3 aimHitNormal;
    public bool ignorePlane;
    public bool EditVoxelBasedOnDistanceToPlane;
    public EditVolume aimHitVolume = new EditVolume();
    public EditVolume editVolume = new EditVolume();

    /// <summary>
    /// Derived from the inherited currentDimensions. Example: dimensions (3,3,3) give diameter 3,
    /// radius 1.5 and cube half-extents (1.5,1.5,1.5).
    /// </summary>
    public float MoleSpherecastDiameter
    {
        get { return currentDimensions.x; }
    }

    public float MoleSpherecastRadius
    {
        get { return MoleSpherecastDiameter / 2f; }
    }

    public Vector3 MoleCubecastDimensions
    {
        get { return (Vector3)currentDimensions * 0.5f; }
    }

    /// <summary>
    /// Walks every integer voxel in the inclusive box. For spheres it keeps only voxels whose
    /// centers lie within the radius. It returns the points and, through volumeOffsets, each kept
    /// voxel's offset from the low corner.
    /// </summary>
    public List<MoleCastPoint> GetSelectedPoints(Vector3 min, Vector3 max, bool isSphere, out HashSet<Vector3Int> volumeOffsets, Vector3? center = null)
    {
        List<MoleCastPoint> points = new List<MoleCastPoint>();
        volumeOffsets = new HashSet<Vector3Int>();
        // The corners may come in either order. They are sorted per axis, then floored.
        Vector3Int intMin = Vector3Int.FloorToInt(Vector3.Min(min, max));
        Vector3Int intMax = Vector3Int.FloorToInt(Vector3.Max(min, max));
        // By default the sphere is centered on the middle of the box. Callers can pass another
        // center.
        Vector3 sphereCenter = center ?? (Vector3)(intMin + intMax + Vector3Int.one) * 0.5f;
        float sqrRadius = MoleSpherecastRadius * MoleSpherecastRadius;
        for (int x = intMin.x; x <= intMax.x; x++)
        {
            for (int y = intMin.y; y <= intMax.y; y++)
            {
                for (int z = intMin.z; z <= intMax.z; z++)
                {
                    Vector3Int coord = new Vector3Int(x, y, z);
                    // Example: box (0,0,0)–(2,2,2), radius 1.5, center (1.5,1.5,1.5), squared
                    // radius 2.25. The 8 corner voxels lie at squared distance 3 and are dropped,
                    // while edge voxels at 2 stay, so 19 of 27 voxels are kept.
                    if (isSphere && ((Vector3)coord + 0.5f * Vector3.one - sphereCenter).sqrMagnitude > sqrRadius)
                        continue;

                    volumeOffsets.Add(coord - intMin);
                    points.Add(new MoleCastPoint { point_floor = coord });
                }
            }
        }
        return points;
    }

    public void DeleteOldSurfaceEffects()
    {
        foreach (RFX1_ParticleGravityPoint effect in surfaceVoxelEffectInstances.Values)
        {
            // Entries whose objects were already destroyed compare equal to null and are skipped.
            if (effect != null)
                UnityEngine.Object.Destroy(effect.gameObject);
        }
        surfaceVoxelEffectInstances.Clear();
    }

    public void DeleteOldBrokenVoxels()
    {
        foreach (TM_BrokenVoxelInstance brokenVoxelInstance in brokenVoxelInstances)
        {
            if (brokenVoxelInstance != null)
                brokenVoxelInstance.SuicidePill();
        }
        brokenVoxelInstances.Clear();
    }
}
