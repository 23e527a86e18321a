/*
 * Drives the first-person player. It holds the tuning for walking, jumping, crouching, the
 * personal vehicle and stilts. It turns designer-facing jump height and airtime values into
 * gravities and launch speeds, and it exposes derived state for other systems to read. Awake
 * records the camera and collider baselines, clamps jumpRatio and runs CalculateParams before it
 * changes the camera's post-process profile, so the derived jump fields are filled in early. The
 * encumbrance, slope and collider-size properties are worked out again on every read from
 * Player.instance, the groundOrientation helper and the active equipment, so they follow live
 * state instead of stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Steamworks;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Rendering.PostProcessing;
using NaughtyAttributes;

public partial class PlayerFirstPersonController : MonoBehaviour {
    #region Constants
    public const float k_GroundedRayDistance = 1f;
    public const float k_JumpAbortSpeed      = 10f;
    public const float k_InverseOneEighty    = 1f / 180f;
    public const float k_StickingGravityProportion = 0.3f;
    public const float k_GroundAcceleration = 20f;
    public const float k_GroundDeceleration = 25f;
    #endregion
    /// <summary>
    /// Animator parameter and state names are hashed once per instance, so later Animator calls can
    /// pass ints instead of strings.
    /// </summary>
    readonly int m_HashVerticalSpeed = Animator.StringToHash("VerticalSpeed");
    readonly int m_HashHorizontalSpeed = Animator.StringToHash("HorizontalSpeed");
    readonly int m_HashWalkSpeed = Animator.StringToHash("WalkSpeed");
    readonly int m_HashWalkMultiplier = Animator.StringToHash("WalkMultiplier");
    readonly int m_HashGrounded = Animator.StringToHash("Grounded");
    readonly int m_HashJump = Animator.StringToHash("Jump");
    readonly int m_HashLocomotion = Animator.StringToHash("Locomotion");
    readonly int m_HashAirborne = Animator.StringToHash("Airborne");
    readonly int m_HashLanding = Animator.StringToHash("Landing");
    readonly int m_HashEllenDeath = Animator.StringToHash("Death");
    readonly int m_HashBlockInput = Animator.StringToHash("BlockInput");
    #region First Person Variables
    [Header("First Person Variables")]
    [Tooltip("Enables the use of the new params")]
    [SerializeField]
    bool testingNewParams = false;
    [Tooltip("Height of the lowest jump")]
    [SerializeField]
    float peakMinHeight;
    [Tooltip("Height of the highest jump")]
    [SerializeField]
    float peakMaxHeight;
    [Tooltip("Duration of time spent in the air")]
    [SerializeField]
    float inAirDuration;
    /// <summary>
    /// Fraction of inAirDuration spent rising, since CalculateParams multiplies the two together:
    /// 0.4 with a 1 s airtime gives 0.4 s up and 0.6 s down. Awake clamps it to the same 0.1 to 0.9
    /// range the inspector enforces.
    /// </summary>
    [Tooltip("Ratio of time spent jumping up to falling down")]
    [SerializeField]
    [Range(0.1f, 0.9f)]
    float jumpRatio;
    [Tooltip("Amount of directional change required before applying the In Air Speed Multiplier (in degrees)")]
    [SerializeField]
    float inAirDirectionChangeTolerance;
    [Tooltip("Speed multiplier to apply when changing directions while midair")]
    [SerializeField]
    float inAirSpeedMultiplier;

    /// <summary>
    /// Sampled by encumbranceSlowDownMultiplier with the encumbered fraction of inventory slots (0
    /// to 1). Its output is scaled by maxEncumbrancePercentage and subtracted from 1.
    /// </summary>
    [Tooltip("The encumbrance slowdown cap. Player speed will drop to 1 minus this cap percentage.")]
    [SerializeField]
    AnimationCurve encumbranceCurve;

    [SerializeField] float maxEncumbrancePercentage;

    [SerializeField] Unlock[] jumpUnlocks;

    bool[] previousJumpUnlockState = new bool[4];

    Vector2 jumpMoveInputDirection;
    bool inAirSpeedMultiplierApplied = false;
    /// <summary>
    /// CalculateParams writes this field and the six ReadOnly fields below it, so any inspector
    /// values are overwritten when Awake runs.
    /// </summary>
    [Tooltip("The calculated time to jump peak based on the total inAirDuration and jumpRatio of going up to going down.")]
    [SerializeField, ReadOnly]
    float timeToPeakMaxHeight;
    [Tooltip("The calculated time to the ground from jump peak based on the total inAirDuration and jumpRatio of going up to going down.")]
    [SerializeField, ReadOnly]
    float timePeakToGround;
    [Tooltip("The calculated gravity based on peakMaxHeight (highest point of jump) and timeToPeakMaxHeight (how much time it takes to get to the peak).")]
    [SerializeField, ReadOnly]
    float calculatedGravity;
    [Tooltip("The calculated gravity for the upward motion of the jump based on peakMaxHeight (highest point of jump) and timeToPeakMaxHeight (how much time it takes to get to the peak).")]
    [SerializeField, ReadOnly]
    float jumpAscentGravity;
    [Tooltip("The calculated gravity for the downward motion of the jump based on peakMaxHeight (highest point of jump) and timePeakToGround (how much time it takes to get from the peak to the ground).")]
    [SerializeField, ReadOnly]
    float jumpDescentGravity;
    [Tooltip("The calculated maxJumpVelocity based on peakMaxHeight (highest point of the highest jump) and calculated gravity.")]
    [SerializeField, ReadOnly]
    float maxJumpVelocity;
    [Tooltip("The calculated minJumpVelocity based on peakMinHeight (highest point of lowest jump) and calculated gravity. Positive vertical velocity caps out to this value when the jump button is released.")]
    [SerializeField, ReadOnly]
    float minJumpVelocity;
    #endregion
    #region Personal Vehicle Variables
    [Header("Personal Vehicle Variables")]
    [SerializeField]
    float vehicleStrafeSpeed;
    [SerializeField]
    float vehicleThrottleSpeed;
    [SerializeField]
    float vehicleVertStrafeSpeed;
    [SerializeField]
    float vehicleDrag;
    [SerializeField]
    float vehicleRadius;
    Vector2 strafeThrottleVec;
    float upDownForce;
    #endregion
    #region Sky Hook Variables
    [Header("Sky Hook Variables")]
    [SerializeField]
    Vector3 playerCableOffset;
    #endregion
    #region Auto Crouch Variables
    [Header("Auto Crouch Variables")]
    [Tooltip("This value will increase the minimum height for Auto Crouching. It cannot exceed {Body Collider Height - (2 * Body Collider Radius)}")]
    [SerializeField]
    [Range(0f, 0.735f)]
    float minCrouchHeightOffset;
    #endregion
    public static PlayerFirstPersonController s_Instance;
    [Header("Camera")]
    [Tooltip("The camera controller for this player")]
    [SerializeField]
    FirstPersonCameraController _camController;

    public FirstPersonCameraController camController => _camController;

    public Camera cam;

    [SerializeField]
    public Transform lookAtTarget;
    [SerializeField]
    Transform cameraTarget;
    /// <summary>
    /// Baselines copied in Awake from cameraTarget's local position and from bodyCollider's local
    /// position and height.
    /// </summary>
    public Vector3 originalCameraPosition;
    public Vector3 originalBodyColliderPosition;
    public float originalBodyColliderHeight;
    public bool isCrouching;
    public Vector3 crouchLimitVelocity;

    [Tooltip("The CameraRig for this player")]
    [SerializeField]
    CameraRig _camRig;

    public CameraRig camRig => _camRig;

    public enum ControlState {
        FIRST_PERSON,
        STILTS,
        VEHICLE,
        RAIL_RUNNER
    }

    public ControlState curControls = ControlState.FIRST_PERSON;

    [Header("Ellen Control Settings")]
    public float maxWalkSpeed;
    public float maxRunSpeed;
    public float maxFallSpeed;
    public float maxFlySpeed;
    public float gravity;
    public float jumpSpeed;
    [Header("ReadOnly")]
    [ReadOnly]
    public float terrainManipulatorSlowDownMultiplier;
    [ReadOnly]
    public float scannerSlowDownMultiplier;
    [ReadOnly]
    public float flashlightSlowDownMultiplier;
    [ReadOnly]
    public float resourceFinderSlowDownMultiplier;

    /// <summary>
    /// Product of the four tool multipliers, so a single 0 drives the total to 0, and 0.5 with the
    /// other three at 1 halves it.
    /// </summary>
    public float totalRotateSlowDownMultiplier {
        get {
            return terrainManipulatorSlowDownMultiplier * scannerSlowDownMultiplier *
                    flashlightSlowDownMultiplier * resourceFinderSlowDownMultiplier;
        }
    }

    /// <summary>
    /// Combines only encumbrance and the terrain manipulator. For example, encumbrance 0.8 with
    /// manipulator 0.5 gives 0.4; the scanner, flashlight and resource finder only affect rotation.
    /// </summary>
    public float totalTranslateSlowDownMultiplier {
        get {
            return encumbranceSlowDownMultiplier * terrainManipulatorSlowDownMultiplier;
        }
    }

    [ReadOnly]
    [SerializeField]
    bool m_IsGrounded;
    [Header("Helper Objects")]

    [SerializeField]
    GameObject groundOrientation;
    [SerializeField]
    Transform respawnPoint;
    [Header("Physics")]
    public Rigidbody m_Rigidbody;
    [SerializeField]
    List<Transform> snapToGroundSources;
    [SerializeField]
    List<Transform> inclineRaycastSources;
    [SerializeField]
    CapsuleCollider bodyCollider;
    [SerializeField]
    SphereCollider pvCollider;
    [Range(0.1f, 0.49f),Tooltip("This represents the size of the players feet and affects player height. This size must be <1m (0.5m radius) to preserve the player fitting into 1m spaces. ")]
    [SerializeField]
    float groundSphereCastRadius;
    [SerializeField]
    float groundSnapping;
    [SerializeField]
    LayerMask groundLayer;
    [SerializeField]
    LayerMask aimLayer;
    [SerializeField]
    LayerMask noSlippingMask;

    /// <summary>
    /// A deployed personal vehicle swaps the active collider from the body capsule to the vehicle
    /// sphere, and legRadius and legHeight follow the same switch.
    /// </summary>
    public Collider playerCollider {
        get {
            if (personalVehicleOut) {
                return pvCollider;
            }

            return bodyCollider;
        }
    }

    public float legRadius => personalVehicleOut ? pvCollider.radius : bodyCollider.radius;

    /// <summary>
    /// With stilts the height is the capsule's diameter plus heightWithStilts, not the capsule
    /// height. A 0.3 radius with heightWithStilts 1 gives 1.6; the vehicle case gives the sphere's
    /// diameter.
    /// </summary>
    public float legHeight =>
        personalVehicleOut ?
            (pvCollider.radius * 2) :
            hasStiltsEquipped ?
                (bodyCollider.radius * 2) + heightWithStilts :
                bodyCollider.height;

    public int standingOnLayer;
    public VoxelMaterial currentWalkingVoxType;
    public ContextualSound currentWalkingContextualSfx;

    /// <summary>
    /// Walking and running each have their own static and kinetic angle pair, and
    /// currentSlippingAngle picks one pair by the run toggle.
    /// </summary>
    [SerializeField]
    float staticSlippingAngle_Walking;
    [SerializeField]
    float kineticSlippingAngle_Walking;

    [SerializeField]
    float staticSlippingAngle_Running;
    [SerializeField]
    float kineticSlippingAngle_Running;

    Quaternion groundRotation;
    bool m_PreviouslyGrounded;
    bool m_ReadyToJump;
    float m_DesiredHorizontalSpeed;
    Vector3 m_DesiredHorizontalVelocity;
    float m_HorizontalSpeed;
    float m_VerticalSpeed;
    [Header("Animation")]
    public Animator cameraAnimator;
    [SerializeField]
    Animator _armsAnimator;
    public Animator armsAnimator => _armsAnimator;
    [SerializeField]
    float walkAnimMultiplier;
    float m_AngleDiff;
    Collider[] m_OverlapResult;
    Renderer[] m_Renderers;

    bool m_Respawning;
    float m_IdleTimer = 0;
    [FormerlySerializedAs("playerAimSource"), SerializeField]
    Transform playerAimSource;

    bool _hasCamHit;
    RaycastHit _camHit;
    RaycastHit _camHitNoTrigger;
    bool _hasPlayerAimHit;
    RaycastHit _playerAimHit;

    /// <summary>
    /// Slip threshold in degrees that currentSlippingAngle returns while the incline is still
    /// within the static angle.
    /// </summary>
    [SerializeField]
    float _absoluteIncline = 15;

    bool runToggledOn = false;

    /// <summary>
    ///----------------------------------------------   -PROPERTIES (public and private)   --------------------------------------------------------
    /// </summary>

    /// <summary>
    /// Contextual SFX calculations
    /// </summary>
    public readonly Dictionary<int, int> _objToCachedSoundMap = new Dictionary<int, int>();
    /// <summary>
    /// Paired with _objToCachedSoundMap, which stores an index into this list for each object
    /// instance ID. GetContextualSound only appends or overwrites entries, so stored indices stay
    /// valid.
    /// </summary>
    public readonly List<CachedContextualSound> _cachedSounds = new List<CachedContextualSound>();

    /// <summary>
    /// Cache entry whose lastUpdateTime is compared with Time.time. Entries 5 s or older are
    /// resolved again and overwritten in place.
    /// </summary>
    [Serializable]
    public class CachedContextualSound {
        public ContextualSound sound;
        public int instanceId;
        public float lastUpdateTime;
    }

    public static PlayerFirstPersonController instance => s_Instance;

    int _prevNonEncumberedSlots = 0;
    public int numEncumberedSlots = 0;
    public int maxNumEncumberedSlots = 0;

    public bool wasSlipping;

    public bool isJumping;

    public bool jumpDownThisFixedFrame;

    public float heightWithStilts;

    public bool jumpLongHeldThisFrame;

    public bool playerReachedCable;

    public bool preventEngageZipGrinder = false;

    public bool ridingBelt;

    public List<Vector3> _cachedHitPositions = new List<Vector3>();
    public List<float> _cachedHitDistances = new List<float>();
    public List<Vector3> _cachedHitNormals = new List<Vector3>();

    public float fallHeight;

    public Transform PlayerAimSource => playerAimSource;
    public bool hasCamHit => _hasCamHit;
    public RaycastHit camHit => _camHit;
    public RaycastHit camHitNoTrigger => _camHitNoTrigger;
    public bool hasPlayerAimHit => _hasPlayerAimHit;
    public RaycastHit playerAimHit => _playerAimHit;
    /// <summary>
    /// Degrees between the ground helper's up axis and world up: 0 on flat ground, 90 against a
    /// vertical face.
    /// </summary>
    public float inclineAngle => Vector3.Angle(groundOrientation.transform.up, Vector3.up);

    public bool isRunning => runToggledOn;

    /// <summary>
    /// Within the static angle the threshold is _absoluteIncline; beyond it, the kinetic angle.
    /// Walking with static 30 and an incline of 10 returns 15, so onSteepSlope is false; at an
    /// incline of 35 the kinetic angle is returned instead.
    /// </summary>
    public float currentSlippingAngle {
        get {
            if (runToggledOn) {
                return inclineAngle <= staticSlippingAngle_Running ? _absoluteIncline : kineticSlippingAngle_Running;
            } else {
                return inclineAngle <= staticSlippingAngle_Walking ? _absoluteIncline : kineticSlippingAngle_Walking;
            }
        }
    }

    /// <summary>
    /// Strictly greater, so an incline exactly equal to the threshold does not count as steep.
    /// </summary>
    public bool onSteepSlope => inclineAngle > currentSlippingAngle;

    public float horizontalSpeed => m_HorizontalSpeed;
    public float verticalSpeed => m_VerticalSpeed;

    public bool respawning => m_Respawning;

    /// <summary>
    /// Determines if the player is able to move based on player input and if they aren't currently dead.
    /// Useful for pausing the player's movement without taking it out of the game state.
    /// </summary>
    public bool IsMoveInput {
        // Meditation overrides any movement input and reports no movement.
        get {
            if (!_isMeditating)
                return inputMove != InputMoveState.NONE;
            else
                return false;
        }
    }

    public float encumbranceSlowDownMultiplier {
        get {
            // Example: 6 of 24 slots encumbered gives 0.25. If the curve returns 0.5 there and
            // maxEncumbrancePercentage is 0.4, the multiplier is 1 - 0.2 = 0.8. A slot count of 0
            // makes the float division non-finite.
            float totalEncumbrance = Player.instance.inventory.GetNumEncumberedSlots();
            float maxEncumbrance = Player.instance.inventory.myInv.numSlots;
            float encumbrancePercentage = totalEncumbrance / maxEncumbrance;

            float multiplier = 1f - encumbranceCurve.Evaluate(encumbrancePercentage) * maxEncumbrancePercentage;

            return multiplier;
        }
    }

    #region UNITY LIFECYCLE FUNCS
    public void Awake() {
        //--------------------SET REFERENCES-------------------
        m_Renderers = GetComponentsInChildren<Renderer>();
        m_OverlapResult = new Collider[8];

        cam = GetComponentInChildren<Camera>();
        originalCameraPosition = cameraTarget.localPosition;
        originalBodyColliderPosition = bodyCollider.transform.localPosition;
        originalBodyColliderHeight = bodyCollider.height;

        // Clamped before CalculateParams so a serialized value outside the inspector range cannot
        // reach the timing formulas.
        jumpRatio = Mathf.Clamp(jumpRatio, 0.1f, 0.9f);

        CalculateParams();

        // Overrides depth of field, lens distortion and motion blur settings on the camera's
        // PostProcessVolume profile. Without a child camera, only a log line is written.
        if (cam != null) {
            PostProcessProfile profile = cam.GetComponent<PostProcessVolume>().profile;
            profile.GetSetting<DepthOfField>().focusDistance.value = 0.1f;
            profile.GetSetting<DepthOfField>().aperture.value = 25f;

            profile.GetSetting<LensDistortion>().x.value = -10f;
            profile.GetSetting<LensDistortion>().y.value = -10f;

            profile.GetSetting<MotionBlur>().shutterAngle.value = 360f;
        } else {
            Debug.Log("No camera. Not modifying profile.");
        }
    }

    /// <summary>
    /// inAirDuration must be positive, because it is used as a divisor. Example: airtime 1 s,
    /// jumpRatio 0.5 and peakMaxHeight 2 give 0.5 s up and 0.5 s down, an ascent gravity of 16, a
    /// descent gravity of -16 and a maxJumpVelocity of 8.
    /// </summary>
    public void CalculateParams() {
        float inAirPercentage = 1f / inAirDuration;

        timeToPeakMaxHeight = jumpRatio / inAirPercentage;
        timePeakToGround = (inAirDuration - timeToPeakMaxHeight);

        float timeToPeakMaxHeightSquared = timeToPeakMaxHeight * timeToPeakMaxHeight;
        float timePeakToGroundSquared = timePeakToGround * timePeakToGround;

        // From h = g t² / 2, so g = 2h / t². The descent value is negated to point downward.
        jumpAscentGravity = peakMaxHeight * 2.0f / timeToPeakMaxHeightSquared;
        jumpDescentGravity = -1f * peakMaxHeight * 2.0f / timePeakToGroundSquared;
        calculatedGravity = gravity;

        maxJumpVelocity = jumpAscentGravity * timeToPeakMaxHeight;
        // Uses the general gravity field, not the ascent gravity, and Abs makes its sign
        // irrelevant. Gravity -20 with peakMinHeight 0.5 gives sqrt(20), about 4.47.
        minJumpVelocity = Mathf.Sqrt(Mathf.Abs(2f * calculatedGravity * peakMinHeight));

        // 2 × timeToPeak - inAirDuration equals the rise time minus the fall time, so this warns
        // whenever they differ by more than 0.02 s, which means whenever jumpRatio is not close to
        // 0.5.
        if (Mathf.Abs(timeToPeakMaxHeight * 2 - inAirDuration) > 0.02f) {
            Debug.LogWarning("Time for player to get to the peak of their jump + (time peak to ground) is greater than inAirDuration");
        }
    }

    public void OnEnable() {
        
    }

    public void FixedUpdate() {
        
    }

    public void LateUpdate() {
        
    }

    public void LateFixedUpdate() {
        
    }

    public IEnumerator LateFixedUpdateCoroutine() {
        yield break;
    }

    /// <summary>
    /// Moves the shared respawnPoint transform itself, not a stored copy.
    /// </summary>
    public void SetRespawnPoint(Vector3 pos, Quaternion rot) {
        respawnPoint.position = pos;
        respawnPoint.rotation = rot;
    }

    public void SetRunToggleState(bool enabled) {
        runToggledOn = enabled;
    }

    public void UpdateAimingRaycasts() {
        
    }

    public void CalculateHorizontalMovement() {
        
    }

    public bool hoverPackActive => false;

    public void CalculateVerticalMovement() {
        
    }

    public void CalculateVehicleMovement() {
        
    }

    public void CalculateBeltMovement() {
        
    }

    public void PlayAudio() {
        
    }

    public void JumpTakeOffSfx() {
        
    }

    public void JumpLandSfx() {
        
    }

    public void WalkSfx() {
        
    }

    public void PlayFootstep() {
        
    }

    public bool PlayerInWater {
        get {
            // Strictly below sea level counts as in water, measured at the ground helper rather
            // than the camera.
            if (groundOrientation.transform.position.y < SeaLevelDepthController.instance.seaLevel) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Results are cached by instance ID, and a cached entry is reused only while it is under 5
    /// seconds old. Otherwise the object's ContextualSound components are scanned again and the
    /// cache entry is refreshed.
    /// </summary>
    public ContextualSound GetContextualSound(GameObject obj) {
        int id = obj.GetInstanceID();
        int idx;
        if (_objToCachedSoundMap.TryGetValue(id, out idx)) {
            CachedContextualSound cachedSound = _cachedSounds[idx];

            // The instanceId check guards against a map index that points at an entry for a
            // different object.
            if (cachedSound.instanceId == id && Time.time - cachedSound.lastUpdateTime < 5) {
                return cachedSound.sound;
            }
        }

        // With no ContextualSound components, sound stays null and that null is cached like any
        // other result.
        ContextualSound[] availableSounds = obj.GetComponents<ContextualSound>();
        ContextualSound sound = null;
        float selectionScore = -1f;

        foreach (ContextualSound candidate in availableSounds) {
            float score = 1f;

            if (score > selectionScore) {
                sound = candidate;
            }
        }

        // update the cache.
        var newCacheEntry = new CachedContextualSound {
            sound = sound,
            instanceId = id,
            lastUpdateTime = Time.time
        };

        // When the key exists, idx still holds the index from TryGetValue above, so the stale
        // entry is replaced in place.
        if (_objToCachedSoundMap.ContainsKey(id)) {
            _cachedSounds[idx] = newCacheEntry;
        } else {
            _objToCachedSoundMap[id] = _cachedSounds.Count;
            _cachedSounds.Add(newCacheEntry);
        }

        return sound;
    }

    public void Move() {
        
    }

    public void UpdateThirdPersonView() {
        
    }

    /// <summary>
    /// Sphere-casts 0.1 units along the ground helper's own down axis, so on a tilted helper the
    /// probe follows the slope. It hits ground and aim layers and ignores triggers.
    /// </summary>
    public bool IsGrounded() {
        return Physics.SphereCast(groundOrientation.transform.position, groundSphereCastRadius, -groundOrientation.transform.up, out _, 0.1f, groundLayer | aimLayer, QueryTriggerInteraction.Ignore);
    }

    public void AutoCrouch() {
        
    }

    public void Respawn() {
        
    }

    public void CalculateBiomeFX() {
        
    }

    /// <summary>
    /// Moves Player.instance's transform, which can differ from this component's own transform.
    /// </summary>
    public void TeleportTo(Vector3 position) {
        Player.instance.transform.position = position;
    }

    public void ActivateHoverPack() {
        
    }

    public void DeactivateHoverPack() {
        
    }

    public bool UpdateHoverPackStatus() {
        return false;
    }

    public void ActivateRailRunner() {
    }

    public void DeactivateRailRunner() {
    }

    public void UpdateRailRunner(float dt) {
    }

    public void ToggleVehicle() {
    }
    #endregion

    public bool _isMeditating;
    public InputMoveState inputMove;

    /// <summary>
    /// Both checks require the equipment slot to be filled and active. hasStiltsEquipped reads
    /// PlayerEquipment.hoverPack, which returns the Stilts component.
    /// </summary>
    public bool personalVehicleOut => Player.instance.equipment.vehicle != null && Player.instance.equipment.vehicle.isActive;

    public bool hasStiltsEquipped => Player.instance.equipment.hoverPack != null && Player.instance.equipment.hoverPack.isActive;
}
