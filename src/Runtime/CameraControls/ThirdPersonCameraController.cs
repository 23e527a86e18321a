/*
 * Runs an orbiting camera and a voxel tile cursor each frame. LateUpdate calls ProcessInput,
 * UpdateRotation, UpdatePosition, UpdateZoom and UpdateCursor in that order, and UpdateZoom runs
 * only while a terrain raise or lower button is held. LateUpdate re-runs Start whenever
 * enabledLastFrame is false, so the pivot distance, start angles and post-processing profile are
 * in place before any update reads them. yawPivot carries both the view rotation and, as a
 * negative local z, the zoom distance, while heightAnchor is the point that moves. The cursor
 * target comes from sphere casts along the camera's forward direction, refined by
 * GetWeightedAverageHitDistance and GetMinHitDistance calling each other, then snapped to integer
 * voxel cells.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public class ThirdPersonCameraController : MonoBehaviour 
{
    /// <summary>
    /// Caps each axis of currentRotationSpeed; UpdatePosition also uses it as the upper clamp for
    /// both currentMoveSpeed and currentRecenterSpeed.
    /// </summary>
    [SerializeField] public float maxRotateSpeed;
    /// <summary>
    /// Look input times this times Time.deltaTime is added to currentRotationSpeed each frame; the
    /// speed drops straight to zero when input stops, with no slowdown.
    /// </summary>
    [SerializeField] public float angularAcceleration;
    /// <summary>
    /// Slerp factor per second in UpdateRotation: at 5 and 60 fps each frame covers about 0.083 of
    /// the remaining angle, so the view eases toward its target instead of snapping.
    /// </summary>
    [SerializeField] public float smoothSpeed;

    [Space(10)]
    [SerializeField] public Transform heightAnchor;
    [SerializeField] public Transform pitchPivot;
    /// <summary>
    /// Holds the camera's pitch and yaw in its local rotation and the zoom distance as a negative
    /// local z.
    /// </summary>
    [SerializeField] public Transform yawPivot;
    [SerializeField] public Transform zoomAnchor;

    [Space(10)]
    [SerializeField] public Camera cam;

    [Space(10)]
    [SerializeField] public float zoomOffset;
    [SerializeField] public float minCamDistance;
    [SerializeField] public float maxCamDistance;
    /// <summary>
    /// Maps the yaw pivot's local x angle to a base zoom distance; Unity reports that angle in 0 to
    /// 360, so a pitch of -10 is looked up at 350, and ClampForever makes angles past the last key
    /// return the last key's value.
    /// </summary>
    [SerializeField] public AnimationCurve cameraZoomCurve;

    [Space(10)]
    [SerializeField] public float minPitchAngle;
    [SerializeField] public float maxPitchAngle;

    [Space(10)]
    [SerializeField] public float startYawAngle;
    [SerializeField] public float startPitchAngle;

    [Space(10)]
    [SerializeField] public LayerMask collisionDetection;

    [Space(10)]
    [SerializeField] public float moveSpeed;
    [SerializeField] public float recenterAcceleration;

    [Header("Cursor Visuals")]
    [SerializeField] public GameObject currentSelectedTileCursor;
    [SerializeField] public GameObject currentSelectedTilePointer;
    [SerializeField] public GameObject currentSelectedTileOutline;
    [Space(10)]
    [SerializeField] public float pointerHeightOffset;
    public float currentMoveSpeed;
    public float currentRecenterSpeed;
    public Vector3 currentTargetPosition;
    public Vector2 currentRotationSpeed;
    /// <summary>
    /// Target pitch and yaw, rebuilt from yawPivot's current rotation every frame rather than
    /// accumulated.
    /// </summary>
    public Vector3 currentEulerRotation;
    public float originalFOV;
    public bool moveVertically;
    /// <summary>
    /// False until the first LateUpdate finishes; Start sets it false, and a false value makes the
    /// next LateUpdate run Start again.
    /// </summary>
    public bool enabledLastFrame;
    public float currentZoom;

    
    /// <summary>
    /// Places yawPivot at the curve distance before applying the start angles, so that distance
    /// follows the pivot's earlier pitch. It then applies a dynamic "Base" post-processing profile
    /// through a command when Camera.main has a PostProcessVolume.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Start() {
        originalFOV = cam.fieldOfView;
        enabledLastFrame = false;

        cameraZoomCurve.postWrapMode = WrapMode.ClampForever;
        currentZoom = cameraZoomCurve.Evaluate(yawPivot.localEulerAngles.x);
        yawPivot.localPosition = Vector3.back * currentZoom;

        currentEulerRotation = new Vector3(startPitchAngle, startYawAngle, 0f);
        yawPivot.localEulerAngles = currentEulerRotation;

        // Reads the volume from Camera.main, which need not be cam; Unity's bool conversion skips
        // a missing or destroyed component.
        PostProcessVolume vol = Camera.main.GetComponent<PostProcessVolume>();
        if(vol) {
            SetPostProcessingActiveStateCommand cmd = new SetPostProcessingActiveStateCommand(vol);
            cmd.sharedProfile = DormeLin.HotPot.Gameplay.Systems.PostProcessingController.GetDynamicProfile("Base", vol);
            cmd.Execute();
        }
    }

    /// <summary>
    /// Rotation and position update before the cursor because GetTargetPosition reads the camera
    /// transform that both of them move, so the cursor follows this frame's view.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void LateUpdate() {
        if(!enabledLastFrame) {
            Start();
            // Re-reads the angles Unity normalized, so a start pitch of -20 comes back as 340.
            currentEulerRotation = yawPivot.localRotation.eulerAngles;
        }
        
        ProcessInput();

        UpdateRotation();

        UpdatePosition();

        if(moveVertically) {
            UpdateZoom();
        }

        UpdateCursor();

        enabledLastFrame = true;
    }

    /// <summary>
    /// Each press moves the outline 0.1 one way and the cursor 0.1 the other way. After two raises
    /// the outline sits at local y 0.2 and the cursor at -0.2; UpdateCursor reads the cursor's
    /// value back to place the outline.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ProcessInput() {
        if(InputHandler.instance.input.GetButtonDown("Terrain Raise")) {
            currentSelectedTileOutline.transform.localPosition += new Vector3(0f, .1f, 0f);
            currentSelectedTileCursor.transform.localPosition += new Vector3(0f, -.1f, 0f);
        }

        if(InputHandler.instance.input.GetButtonDown("Terrain Lower")) {
            currentSelectedTileOutline.transform.localPosition -= new Vector3(0f, .1f, 0f);
            currentSelectedTileCursor.transform.localPosition -= new Vector3(0f, -.1f, 0f);
        }

        if(InputHandler.instance.input.GetButtonDown("Reset Cube Height Offset")) {
            currentSelectedTileOutline.transform.localPosition = Vector3.zero;
            currentSelectedTileCursor.transform.localPosition = Vector3.zero;
        }

        moveVertically = InputHandler.instance.input.GetButton("Terrain Raise") || InputHandler.instance.input.GetButton("Terrain Lower");
    }
    
    /// <summary>
    /// Speed builds while look input is non-zero and is applied as degrees per frame. With
    /// angularAcceleration 100, input (1, 0) and a 0.02 s frame, the yaw speed grows by 2 each
    /// frame until it reaches maxRotateSpeed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateRotation() {
        Vector2 input = new Vector2(InputHandler.instance.LookAxes.x, InputHandler.instance.LookAxes.y);
        
        if (input.magnitude > 0f) {
            currentRotationSpeed += input * angularAcceleration * Time.deltaTime;

            currentRotationSpeed.x = Mathf.Clamp(currentRotationSpeed.x, -maxRotateSpeed, maxRotateSpeed);
            currentRotationSpeed.y = Mathf.Clamp(currentRotationSpeed.y, -maxRotateSpeed, maxRotateSpeed);
        } else {
            currentRotationSpeed = Vector2.zero;
        }

        // The target starts from the already smoothed rotation, so with zero speed the target
        // equals the current rotation and turning stops at once.
        currentEulerRotation = yawPivot.localRotation.eulerAngles;

        // Vertical input is subtracted, so positive input lowers the pitch angle; in Unity a lower
        // x angle tilts the view up.
        float newPitch = currentEulerRotation.x - currentRotationSpeed.y;

        currentEulerRotation.y += currentRotationSpeed.x;
        currentEulerRotation.x = Mathf.Clamp(newPitch, minPitchAngle, maxPitchAngle);

        yawPivot.localRotation = Quaternion.Slerp(yawPivot.localRotation, Quaternion.Euler(currentEulerRotation), smoothSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Keeps the pivot's distance between a pitch-dependent near limit and maxCamDistance. With
    /// currentZoom 10 and minCamDistance 2 the near limit is 8. A pivot at z -5 is inside that
    /// limit, so it is pushed to -13 and then clamped to [2, maxCamDistance]. A pivot at z -10 is
    /// only clamped to [8, maxCamDistance].
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateZoom() {
        cameraZoomCurve.postWrapMode = WrapMode.ClampForever;
        currentZoom = cameraZoomCurve.Evaluate(yawPivot.localEulerAngles.x);
        
        float minZoomDist = currentZoom - minCamDistance;

        if(yawPivot.localPosition.z >= -minZoomDist) {
            yawPivot.localPosition = new Vector3(0f, 0f, yawPivot.localPosition.z - minZoomDist);
            yawPivot.localPosition = Vector3.back * Mathf.Clamp(-(yawPivot.localPosition.z), minCamDistance, maxCamDistance);
        } else {
            yawPivot.localPosition = Vector3.back * Mathf.Clamp(-(yawPivot.localPosition.z), minZoomDist, maxCamDistance);
        }
    }

    /// <summary>
    /// Returns the nearest hit as a fraction of camDistance, or 1 when no cast hits. Radii are
    /// tried smallest first, and the first cast that hits decides. Once contributingWeight has
    /// halved to 0.02 or less, that fraction is returned; otherwise the call narrows the weight
    /// range and halves the weight through GetMinHitDistance. Starting from weight 1, the sixth
    /// halving gives 1/64 (about 0.016), so recursion goes at most six levels deep, with up to 64
    /// leaf calls of four casts each.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetWeightedAverageHitDistance(float camDistance, Vector3 origin, Vector3 startDirection, Vector3 endDirection, float minWeight = 0f, float maxWeight = 1f, float contributingWeight = 1f, float startingLengthMultiplier = 1f, bool debug = false, bool canRecurse = true) {
        float[] rs = GetSpherecastRadii(camDistance);
        int i = 0;
        for (; i < rs.Length; i++) {
            // Both points are slerped between the same two endpoints, at minWeight and maxWeight;
            // the cast direction is their difference.
            Vector3 fromAngle = Vector3.Slerp(origin + startDirection.normalized * startingLengthMultiplier, origin + endDirection.normalized, minWeight);
            Vector3 toAngle = Vector3.Slerp(origin + startDirection.normalized * startingLengthMultiplier, origin + endDirection.normalized, maxWeight);

            RaycastHit hit;
            bool isHit = Physics.SphereCast(origin, rs[i], (toAngle - fromAngle).normalized, out hit, camDistance, collisionDetection, QueryTriggerInteraction.Ignore);

            if (isHit && contributingWeight <= 0.02f) {
                return hit.distance / camDistance;
            } else if(isHit) {
                // The new range starts at minWeight and spans half the old weight, so [0, 1] at
                // weight 1 becomes [0, 0.5] at weight 0.5.
                return GetMinHitDistance(camDistance, origin, startDirection, endDirection, minWeight, minWeight + ( maxWeight - minWeight ) * (contributingWeight / 2f), contributingWeight / 2f, startingLengthMultiplier);
            }
        }

        return 1f;
    }

    /// <summary>
    /// Takes the nearer of two searches, the second over the mirrored weight range: [0, 0.5] is
    /// paired with [0.5, 1], and one level down [0, 0.125] with [0.875, 1].
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float GetMinHitDistance(float camDistance, Vector3 origin, Vector3 startDirection, Vector3 endDirection, float minWeight = 0f, float maxWeight = 1f, float contributingWeight = 1f, float startingLengthMultiplier = 1f) {
        return Mathf.Min(
            GetWeightedAverageHitDistance(camDistance, origin, startDirection, endDirection, minWeight, maxWeight, contributingWeight, startingLengthMultiplier),
            GetWeightedAverageHitDistance(camDistance, origin, startDirection, endDirection, 1f - maxWeight, 1f - minWeight, contributingWeight, startingLengthMultiplier)
        );
    }

    /// <summary>
    /// Radii scale with distance through the tangent of a quarter of the vertical field of view. At
    /// 60 degrees and distance 100, tan 15 degrees gives 26.8, so the radii are about 1.79, 6.7,
    /// 13.4 and 26.8; the last one, diameter / 2, equals radius.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public float[] GetSpherecastRadii(float distance) {
        float quarterFov = cam.fieldOfView / 4f * Mathf.Deg2Rad;
        float halfOppositeLength = Mathf.Tan(quarterFov) * distance;

        float radius = halfOppositeLength;
        float diameter = halfOppositeLength * 2f;

        return new float[]{
            radius / 15f,
            radius / 4f,
            radius / 2f,
            diameter / 2f
        };
    }

    /// <summary>
    /// Looks along the camera's forward direction to 10 units short of the far clip plane. With a
    /// far plane of 1000 and a hit fraction of 0.25, the point lies 247.5 units ahead; with no hit
    /// it lies 990 units ahead.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetTargetPosition() {
        Vector3 cameraWorldPos = cam.transform.position;
        Vector3 lookDirection = cam.transform.forward;
        float viewDistance = cam.farClipPlane - 10f;

        float actualRange = GetMinHitDistance(viewDistance, cameraWorldPos, lookDirection, lookDirection) * viewDistance;

        return cameraWorldPos + lookDirection * actualRange;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateCursor() {
        Vector3 targetPosition = GetTargetPosition();
        Vector3 tangentSpace;

        // Both branches set tangentSpace to the voxel manager's position, so the two y terms below
        // cancel and voxCoord.y is the floor of targetPosition.y. The direction that
        // VoxelSafeTranslate outputs is not kept.
        if(VoxelManager._instance != null) {
            targetPosition = VoxelSafeTranslate(targetPosition, Vector3.zero, out tangentSpace);
            tangentSpace = VoxelManager.instance.transform.position;
        } else {
            tangentSpace = VoxelManager.instance.transform.position;
        }

        // Floors each axis to a voxel cell: (3.7, -0.2, 5.0) becomes (3, -1, 5).
        Vector3Int voxCoord = new Vector3Int(
            Mathf.FloorToInt(targetPosition.x),
            Mathf.FloorToInt(targetPosition.y + VoxelManager.instance.transform.position.y - tangentSpace.y),
            Mathf.FloorToInt(targetPosition.z)
        );

        currentSelectedTileCursor.GetComponent<CubeShapeUpdater>().SetPosition(voxCoord);
        currentSelectedTileOutline.GetComponent<CubePlacer>().SetPosition(voxCoord);

        GameSurface surface = new GameSurface();
        WorldGrid.inst.GetSurfaceInfo(voxCoord, out surface);

        float pointerY = pointerHeightOffset;
        // Only terrain lifts the pointer by the surface height; any other surface type leaves it
        // at pointerHeightOffset.
        switch(surface.type) {
            case SurfaceType.Terrain: {
                pointerY += surface.coord.y;
                break;
            }
        }

        // Hides the cursor and the outline when the cell is at or below the water height, or when
        // the cell or the one above it is occupied.
        bool hideCursor = (voxCoord.y + VoxelManager.instance.transform.position.y - tangentSpace.y <= VoxelManager.instance.waterHeight) || (WorldGrid.inst.occupiedCells.ContainsKey(voxCoord) || WorldGrid.inst.occupiedCells.ContainsKey(voxCoord + Vector3Int.up));

        currentSelectedTileCursor.GetComponent<PropMR>().SetHidden(hideCursor);
        currentSelectedTileOutline.GetComponent<PropMR>().SetHidden(hideCursor);

        currentSelectedTilePointer.transform.position = new Vector3(surface.coord.x, pointerY, surface.coord.z) + new Vector3(.5f, .5f, .5f);

        // Keeps the height offset that ProcessInput gave the outline; the cursor holds it negated
        currentSelectedTileOutline.transform.position = voxCoord - Vector3.up * currentSelectedTileCursor.transform.localPosition.y;

        // The threshold sits 0.049 above pointerHeightOffset, so the pointer is halved when
        // nothing lifted it. With an offset of 1, terrain at y 0 gives pointerY 1 and scale 0.5,
        // while terrain at y 1 gives 2 and full scale.
        float threshold = pointerHeightOffset + (.1f / 2f) - .001f;
        currentSelectedTilePointer.transform.localScale = Vector3.one * (pointerY <= threshold ? .5f : 1f);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdatePosition() {
        Vector2 input = new Vector2(InputHandler.instance.LookAxes.x, InputHandler.instance.LookAxes.y);
        
        // Without input the move speed falls by moveSpeed per frame and recentering speeds up.
        // With input the move speed rises by moveSpeed per frame: with moveSpeed 2 and
        // maxRotateSpeed 10 it reads 2, 4, 6, 8, 10.
        if (input.magnitude <= 0f) {
            currentRecenterSpeed += recenterAcceleration * Time.deltaTime;
            currentMoveSpeed -= moveSpeed;
        } else {
            currentMoveSpeed += moveSpeed;
            currentRecenterSpeed =  0f;
        }
        currentMoveSpeed = Mathf.Clamp(currentMoveSpeed, moveSpeed, maxRotateSpeed);

        // Clamping after the reset means recentering never drops below recenterAcceleration, so
        // the pull toward the player goes on during input.
        currentRecenterSpeed = Mathf.Clamp(currentRecenterSpeed, recenterAcceleration, maxRotateSpeed);

        // Snaps the anchor to the floored target cell plus 0.4 on each axis, and returns before
        // currentTargetPosition is written.
        if(InputHandler.instance.input.GetButton("MovePlayerHere")) {
            heightAnchor.position = Vector3Int.FloorToInt(GetTargetPosition()) + new Vector3(0.4f, 0.4f, 0.4f);
            return;
        }

        Vector3 playerPosition = Player.instance.transform.position;
        // Flattened to x and z so the pull never changes height, which stays wherever heightAnchor
        // already is.
        Vector3 recenter = new Vector3(playerPosition.x, 0f, playerPosition.z) - new Vector3(heightAnchor.transform.position.x, 0f, heightAnchor.transform.position.z);
        Vector3 recenterDir = recenter.normalized;

        currentTargetPosition += (Vector3.right * input.x + Vector3.forward * input.y) * currentMoveSpeed * Time.deltaTime;
        currentTargetPosition += recenterDir * currentRecenterSpeed * Time.deltaTime;
        currentTargetPosition.y = heightAnchor.position.y;

        // The pull is applied a second time here, and each pass is capped at currentRecenterSpeed
        // * Time.deltaTime. With speed 2 and a 0.1 s frame, a player 5 units away is approached by
        // 0.2 + 0.2 = 0.4 units.
        currentTargetPosition = Vector3.MoveTowards(currentTargetPosition, currentTargetPosition + recenter, currentRecenterSpeed * Time.deltaTime);

        heightAnchor.position = currentTargetPosition;
    }

    /// <summary>
    /// Steps one voxel back against pitchPivot's forward direction and returns the floored cell
    /// there. If that cell is occupied, a sphere cast on the Structures layer back along the
    /// forward direction can move the result and change the direction returned through tangentDir.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 VoxelSafeTranslate(Vector3 originalPos, Vector3 targetTranslation, out Vector3 tangentDir) {
        Vector3 searchDir = pitchPivot.transform.forward;

        Vector3 posAboveSurface = originalPos - searchDir * VoxelManager.instance.voxelSize;
        Vector3Int voxAboveSurface = new Vector3Int(
            Mathf.FloorToInt(posAboveSurface.x),
            Mathf.FloorToInt(posAboveSurface.y),
            Mathf.FloorToInt(posAboveSurface.z)
        );

        Vector3 tangentSpacePos = Vector3Int.FloorToInt(posAboveSurface);
        float distToTangentSpace = Vector3.Distance(tangentSpacePos, posAboveSurface);

        if(WorldGrid.inst.occupiedCells.ContainsKey(voxAboveSurface)) {
            RaycastHit hit;

            int mask = LayerMask.NameToLayer("Structures");
            // The controller object's own x scale sizes both the cast and the steps below.
            float originalSize = gameObject.transform.localScale.x;

            if(Physics.SphereCast(posAboveSurface, originalSize * VoxelManager.instance.voxelSize/2f, -searchDir, out hit, distToTangentSpace + VoxelManager.instance.voxelSize/2f, (1 << mask))) {
                RaycastHit rayHit;
                
                // The normal from a raycast of up to 8 units becomes the search direction; without
                // that hit, the inverted sphere-cast normal is used.
                if(Physics.Raycast(hit.point, searchDir, out rayHit, 8f)) {
                    searchDir = rayHit.normal;
                } else {
                    searchDir = -hit.normal;
                }

                // When the hit lies nearer the cell corner than the stepped-back point, the corner
                // moves one scaled voxel against the new search direction.
                if(Vector3.Distance(hit.point, tangentSpacePos) < Vector3.Distance(posAboveSurface, tangentSpacePos)) {
                    tangentSpacePos -= searchDir * originalSize * VoxelManager.instance.voxelSize;
                }

                WorldGrid.inst.GetSurfaceInfo(hit.point, out GameSurface tempSurface);
                // Any surface other than a structure recomputes the cell from the hit point,
                // offset by half of originalSize against the search direction.
                if(tempSurface.type != SurfaceType.Structure) {
                    tangentSpacePos = Vector3Int.FloorToInt(hit.point - searchDir * originalSize/2f);
                }
            }
        }

        tangentDir = searchDir;

        return tangentSpacePos;
    }
}
