/*
 * Handheld scanner whose activity and toolbar state both come down to its own on flag; setting
 * equippedToToolbar calls TurnOn or TurnOff. Use sets isUsing, and while the scanner is on and in
 * use, each frame casts a ray from the player camera for a streamed prop with scan data. It then
 * advances that prop's scan, plays audio, fades in the HUD mask and runs game time at eight times
 * speed. When the reported progress reaches the scan duration, it completes the scan, logs an
 * analytics event, processes a scan action on host and client, and stops. StopUsing ends use,
 * records the previous state and restores normal time when a target was held.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameAnalyticsSDK;

public class Scanner : Equipment
{
    [SerializeField] public float _range = 2f;

    /// <summary>
    /// Snapshot of isUsing taken by StopUsing; while not in use, OnUpdate calls StopUsing again
    /// only when this is true, and that call clears it.
    /// </summary>
    public bool prevIsUsing = false;
    public bool isUsing = false;
    public bool tempIsUsing = false;
    public ScannableData targetScannable = null;
    public PropStreaming.InstanceLookup targetLookup = default;

    public ScannableData prevTargetScannable = null;
    public PropStreaming.InstanceLookup prevTargetLookup = default;

    [Header("In World HUD")]
    [SerializeField] public TextMeshProUGUI progressText;
    [SerializeField] public Image fillBar;
    [SerializeField] public CanvasGroup mask;

    [Header("Audio")]
    [SerializeField] public FMODAudioSource scannerActive;
    [SerializeField] public FMODAudioSource scannerProgress;
    /// <summary>
    /// Cached on the first frame of each target run from the progress event's "Increment"
    /// parameter.
    /// </summary>
    public FMOD.Studio.PARAMETER_ID scannerIncrementId;

    /// <summary>
    /// The distance away from the player the scanner is able to target and scan.
    /// </summary>
    public float range
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _range;
        }
    }

    /// <summary>
    /// Returns true if there is a scannable target
    /// </summary>
    public bool hasScannableTarget
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return targetScannable != null;
        }
    }

    public override bool isActive
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }
    }

    /// <summary>
    /// Getter and setter both go through _isOn, so TurnOn and TurnOff replace the base setter's
    /// mainObj toggle, and turning off also stops use.
    /// </summary>
    public override bool equippedToToolbar
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _isOn;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        set
        {
            if (value)
                TurnOn();
            else
                TurnOff();
        }
    }

    public bool _isOn = false;
    /// <summary>
    /// True from the first scanning frame until completion; it keeps the audio from restarting
    /// every frame, and scanData.Scan receives it by ref and may change it.
    /// </summary>
    public bool wasScanningTarget = false;

    public bool isOn
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get { return _isOn; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Start()
    {

    }

    /// <summary>
    /// StopUsing restores normal time if a target was held, so destroying the scanner mid-scan
    /// leaves the game at normal speed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        StopUsing();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        if (!isActive)
        {
            return;
        }

        // Crafting ends any scan in progress.
        if (Player.instance.crafting.isCrafting == true)
        {
            StopUsing();
            return;
        }

        if (isOn)
        {
            if (isUsing)
            {
                ScannableData tempScanData = null;
                PropStreaming.InstanceLookup tempLookup = default;

                prevTargetScannable = targetScannable;
                prevTargetLookup = targetLookup;
                // StopUsing clears isUsing before Scan runs, so scanning goes on only on frames
                // where Use has been called again since. It also drops the target and time scale,
                // which Scan then sets again.
                if (CheckForScannable(out tempScanData, out tempLookup))
                {
                    StopUsing();
                    Time.timeScale = 1f;
                    Scan(tempLookup, tempScanData, true);
                }
                else
                {
                    // With nothing scannable in view, use stops only if the last frame had a
                    // target; otherwise isUsing stays set and the next frame looks again.
                    if (_isOn)
                    {
                        if (hasScannableTarget)
                        {
                            StopUsing();
                        }
                    }
                    else
                    {
                        StopUsing();
                    }
                }
            }
            else
            {
                Time.timeScale = 1f;
                if (prevIsUsing)
                {
                    StopUsing();
                }
            }
        }
        else
        {
            StopUsing();
        }
    }

    /// <summary>
    /// Advances one frame of scanning on a target not yet scanned; targets already scanned are left
    /// alone.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Scan(PropStreaming.InstanceLookup lookup, ScannableData scanData, bool isScanning)
    {
        if (scanData == null)
        {
            Debug.LogError("Lookup is null, (no scannable data found)");
            return;
        }

        // scanProgress comes from this call, before this frame's Scan step, so the audio parameter
        // and the completion check use the value from before the step.
        if (scanData.IsAlreadyScanned(lookup, out float scanProgress) == false)
        {
            if (wasScanningTarget == false)
            {
                scannerActive.Play();
                scannerProgress.Play();

                scannerProgress.eventDescription.getParameterDescriptionByName("Increment", out FMOD.Studio.PARAMETER_DESCRIPTION paramDesc);
                scannerIncrementId = paramDesc.id;

                wasScanningTarget = true;
            }
            scanData.Scan(lookup, isScanning, ref wasScanningTarget);
            // Sends progress as a fraction of the duration: 1.5 of 3 seconds sends 0.5.
            scannerProgress.eventInstance.setParameterByID(scannerIncrementId, scanProgress / scanData.GetScanDuration());

            // Rises by 3 per second, so the mask goes from hidden to full in about a third of a
            // second.
            mask.alpha = Mathf.MoveTowards(mask.alpha, 1f, 3 * Time.deltaTime);

            // Speed up game time. Should be multiplicative with any other time shifts on top of it.
            Time.timeScale = 8f;
            targetScannable = scanData;

            if (scanProgress >= scanData.GetScanDuration())
            {
                // Force complete the prop streaming part of it if applicable - this pops it instantly in.
                scanData.CompleteScan(lookup);

                scannerActive.Stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                scannerProgress.Stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                // Take note of the scan
                GameAnalytics.NewDesignEvent("gameplay::instance_scan", scanData.GetInstanceID());

                // unlockId is -1 when the scan data has no unlock.
                ScanAction scanAction = new ScanAction { info = new ScanInfo { lookup = lookup, unlockId = scanData.unlock != null ? scanData.unlock.uniqueId : -1 } };
                scanAction.info.instigatingPlayerNetworkID = Player.instance.networkedPlayer != null ? Player.instance.networkedPlayer.NetworkID : string.Empty;
                // Client processing runs only when the host accepts the action.
                if (scanAction.ProcessOnHost(null))
                    scanAction.GetInfo().ProcessOnClient();
                
                // Resetting this lets the next target start its audio again.
                wasScanningTarget = false;
                StopUsing();
            }
        }
    }


    /// <summary>
    /// Reports the scan data and lookup of the prop hit by a camera ray within _range, or false
    /// with both outputs cleared.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckForScannable(out ScannableData scanData, out PropStreaming.InstanceLookup lookup)
    {
        RaycastHit hit;
        Vector3 position = Player.instance.cam.transform.position;
        Vector3 forward = Player.instance.cam.transform.forward;

        scanData = null;
        lookup = default;

        if (Physics.Raycast(position, forward, out hit, _range, Player.instance.interaction.defaultMask)) {
            // Runs only for hits between the water height and the top of the voxel world, both
            // measured from the voxel manager's position; there, a non-zero shape material half a
            // voxel back toward the camera rejects the hit.
            if(hit.point.y - VoxelManager.instance.transform.position.y > VoxelManager.instance.waterHeight
                && hit.point.y - VoxelManager.instance.transform.position.y < VoxelManager.instance.waterHeight + VoxelManager.instance.worldSizeInChunks.y * VoxelManager.VoxelChunkSize
            ) {
                if(VoxelManager.instance.GetShapeMaterial(hit.point - forward * VoxelManager.instance.voxelSize / 2f) != 0) {
                    return false;
                }
            }

            Frobbable ch;
            PropStreaming.InstanceLookup l;

            // Searches the hit collider and its parents; the prop needs stream data marked
            // scannable.
            ch = hit.collider.GetComponentInParent<Frobbable>();

            if(ch == null || ch.streamData == null) {
                return false;
            }

            l = ch.lookup;
            if (ch.streamData.isScannable) {
                StreamableData d = ch.streamData;

                // The type test is false for null, and the Unity bool test below also rejects a
                // destroyed object.
                if(d.scannableData is ScannableData) {
                    ScannableData r = d.scannableData;

                    if(r)
                    {
                        scanData = r;
                        lookup = l;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Use()
    {
        Debug.Log("Using Scanner");

        isUsing = true;
    }

    /// <summary>
    /// Restores normal time only when a target was held, and snapshots the previous-state fields
    /// before clearing them.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StopUsing()
    {
        if (targetScannable != null)
        {
            Time.timeScale = 1f;
        }

        prevTargetScannable = targetScannable;
        prevTargetLookup = targetLookup;
        prevIsUsing = isUsing;

        isUsing = false;
        tempIsUsing = false;

        targetScannable = null;
        targetLookup = default;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        mainObj.SetActive(_isOn = true);
    }

    /// <summary>
    /// Stops use before hiding, so time scale and target are reset while the scanner turns off.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        StopUsing();
        mainObj.SetActive(_isOn = false);
    }
}
