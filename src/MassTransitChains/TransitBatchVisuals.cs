/*
 * Scene object for one transit batch. It positions itself along its cable from the batch's
 * distance, slides its three cars in or out, records the overlay resource, and drives a spatial
 * traveling sound. The sound's speed and capacity parameters come from a copy of the batch and
 * from the debug depot. Audio is released when the map is zoomed out or the object is disabled or
 * destroyed.
 */
using UnityEngine;

public class TransitBatchVisuals : MonoBehaviour {
    public MachineInstanceRef<TransitDepotInstance> parentDepot;
    public MachineInstanceRef<TransitCableInstance> parentCable;
    public int index;
    public bool isOnLeft;
    public bool isStalledOnCable;

    /// <summary>
    /// A struct copy taken in Init; later changes to the batch are not seen here until Init runs
    /// again.
    /// </summary>
    public TransitBatchInstance debugBatch;
    public TransitCableInstance debugCable;
    public TransitDepotInstance debugDepot;

    public Transform car1;
    public Transform car2;
    public Transform car3;
    public Transform euler;

    [SerializeField] float overlayBillboardScale;
    [SerializeField] float overlayBillboardHeight;
    MaterialPropertyBlock propBlock;
    public bool car1IsVisible;
    public bool car2IsVisible;
    public bool car3IsVisible;
    public Vector4 variationProps;
    public Matrix4x4 billboardTRSMatrix;
    public bool showIsOn;
    public int lastDisplayedResourceID; // -1 for empty
    [Header("Audio")]
    [SerializeField] FMODAudioSource travelingAudio;
    float prevSpeed;
    bool prevAccelerating;

    public void Init(ref TransitBatchInstance batchInstance) {
        index = batchInstance.index;
        parentDepot = batchInstance.sourceDepot.Cast<TransitDepotInstance>();
        debugBatch = batchInstance;
    }

    public void Update() {
        // At a map zoom of 100 or more, car animation pauses and audio is released.
        if(gameObject.activeInHierarchy && Player.instance.mapCam.currentZoom < 100f) {
            // Each frame a car moves 5 times deltaTime of the remaining distance, about 8 percent
            // at 60 fps, easing toward 0 or 5 units along z. Car 1 hides forward; cars 2 and 3
            // hide backward.
            car1.localPosition = Vector3.Lerp(car1.localPosition, new Vector3(0, 0, car1IsVisible ? 0 : 5), 5f * Time.deltaTime);
            car2.localPosition = Vector3.Lerp(car2.localPosition, new Vector3(0, 0, car2IsVisible ? 0 : -5), 5f * Time.deltaTime);
            car3.localPosition = Vector3.Lerp(car3.localPosition, new Vector3(0, 0, car3IsVisible ? 0 : -5), 5f * Time.deltaTime);
            UpdateAudio();
        } else {
            ReleaseAudio();
        }
    }

    public void SetTransformFromBatch(ref TransitBatchInstance batch, ref TransitCableInstance cableInst) {
        if(gameObject != null && gameObject.activeInHierarchy) {
            parentCable = batch.currentCable;
            debugCable = cableInst;

            // Position is derived from curDistance, the side the batch rides on and its direction
            // of travel.
            Vector3 newPos = cableInst.GetNonDirectionalPosAlongCable(batch.curDistance, isOnLeft, batch.isMovingUpstream, out Quaternion newRot);

            // A jump of more than about 0.97 units (0.95 squared distance), once five seconds have
            // passed since the level started, turns the object off and on before moving it. That
            // runs OnDisable and releases its audio.
            if((transform.position - newPos).sqrMagnitude > 0.95f && (Time.unscaledTime > SaveState.instance.timeLevelStarted + 5f)) {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }

            transform.SetPositionAndRotation(newPos, newRot);
        }
    }

    public void RefreshOverlayMode(bool shouldShow, ResourceInfo resourceInfo = null) {
        showIsOn = shouldShow;
        // A hidden overlay or a missing resource is recorded as -1.
        if(!shouldShow || resourceInfo == null) {
            lastDisplayedResourceID = -1;
            return;
        }
        lastDisplayedResourceID = resourceInfo.uniqueId;
    }

    /// <summary>
    /// Disable and destroy share the same teardown: the debug depot is notified and audio is
    /// released.
    /// </summary>
    public void OnDestroy() {
        debugBatch.visuals = null;
        debugDepot.VisualsDestroyed();
        ReleaseAudio();
    }

    public void OnDisable() {
        debugBatch.visuals = null;
        debugDepot.VisualsDestroyed();
        ReleaseAudio();
    }

    public void UpdateAudio()
    {
        // Uses the cached debug cable when it has a definition; otherwise the cable is read
        // through parentCable.
        TransitCableInstance cableInstance = debugCable.myDef != null ? debugCable : parentCable.Get();
        // Sound requires a valid, moving cable and an active depot, either the parent depot or the
        // debug one.
        bool _shouldMakeSound = parentCable.IsValid() && cableInstance.isMoving && ((parentDepot.IsValid() && parentDepot.Get().IsActiveOnMap()) || (debugDepot.IsActiveOnMap()));
        
        // The branch is chosen by the previous frame's acceleration flag, which each branch
        // updates at its end.
        if (parentCable.IsValid() && cableInstance.isMoving && prevAccelerating)
        {   // transiting with acceleration
            if (!_shouldMakeSound)
            {
                ReleaseAudio();
                return;
            }
            // The audio source is created from Resources on first need and parented to this
            // object.
            if(travelingAudio.IsNull) {
                travelingAudio = Object.Instantiate(Resources.Load<GameObject>("Audio/TransitBatchChainSpatialAudioSource"), transform).GetComponent<FMODAudioSource>();
            }
            travelingAudio.Play();
            travelingAudio.CustomSetupParameters();
            travelingAudio.SetMachinePitch(parentCable.index, 4000);
            // With curSpeed 3 and batchMovementSpeed 6, this gives (3 - 1) / (6 - 2) = 0.5; the
            // other branch doubles the numerator and gives 1.0.
            travelingAudio.SetParamAsPercent("Speed", (debugBatch.curSpeed - 1f) / (debugDepot.batchMovementSpeed - 2f));
            // capacity is cast to float first, so 3 of 6 gives 0.5 rather than the 0 of integer
            // division.
            travelingAudio.SetParamAsPercent("Capacity", (float)debugBatch.capacity / debugBatch.maxCapacity);
            // The flag stays true only while the absolute speed keeps rising.
            prevAccelerating = Mathf.Abs(debugBatch.curSpeed) - Mathf.Abs(prevSpeed) > 0;
            prevSpeed = debugBatch.curSpeed;
        }
        else
        { // Acceleration: Stop moving
            if (!_shouldMakeSound)
            {
                ReleaseAudio();
                return;
            }
            if (travelingAudio.IsNull)
            {
                travelingAudio = Object.Instantiate(Resources.Load<GameObject>("Audio/TransitBatchChainSpatialAudioSource"), transform).GetComponent<FMODAudioSource>();
            }
            travelingAudio.Play();
            travelingAudio.CustomSetupParameters();
            travelingAudio.SetMachinePitch(parentCable.index, 4000);
            // Speed for deceleration
            travelingAudio.SetParamAsPercent("Speed", (debugBatch.curSpeed - 1f)*2f / (debugDepot.batchMovementSpeed - 2f) );
            travelingAudio.SetParamAsPercent("Capacity", (float)debugBatch.capacity / debugBatch.maxCapacity);
            // The flag becomes true when the batch is inactive or its absolute speed is falling.
            prevAccelerating = (!debugBatch.isActive) || (parentCable.IsValid() && Mathf.Abs(debugBatch.curSpeed) - Mathf.Abs(prevSpeed) < 0);
            prevSpeed = debugBatch.curSpeed;
        }
    }

    public void ReleaseAudio()
    {
        if (!travelingAudio.IsNull)
        {
            travelingAudio.ReleaseFromMachine();
            FMODAudioManager.ReturnSequencedSourceToPool(travelingAudio);
            // Reset to default so the next UpdateAudio creates a fresh source.
            travelingAudio = default;
        }
    }
}
