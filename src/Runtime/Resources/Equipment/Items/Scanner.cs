using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameAnalyticsSDK;

public class Scanner : Equipment
{
    [SerializeField] public float _range = 2f;

    public bool prevIsUsing = false;
    public bool isUsing = false;
    public bool tempIsUsing = false;
    public ScannableData targetScannable = null;
    public PropStreaming.InstanceLookup targetLookup = null;

    public ScannableData prevTargetScannable = null;
    public PropStreaming.InstanceLookup prevTargetLookup = null;

    [Header("In World HUD")]
    [SerializeField] public TextMeshProUGUI progressText;
    [SerializeField] public Image fillBar;
    [SerializeField] public CanvasGroup mask;

    [Header("Audio")]
    [SerializeField] public FMODAudioSource scannerActive;
    [SerializeField] public FMODAudioSource scannerProgress;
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

    public bool _isOn = false;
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

        if (ClientGame.main.playerCrafting.isCrafting == true)
        {
            StopUsing();
            return;
        }

        if (isOn)
        {
            if (isUsing)
            {
                ScannableData tempScanData = null;
                PropStreaming.InstanceLookup tempLookup = null;

                prevTargetScannable = targetScannable;
                prevTargetLookup = targetLookup;
                if (CheckForScannable(out tempScanData, out tempLookup))
                {
                    StopUsing();
                    WorldSettings.current.speed = 1f;
                    Scan(tempLookup, tempScanData, true);
                }
                else
                {
                    if (_isOn)
                    {
                        if (!isUsing)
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
                Timer.main.SetGameSpeed(1f);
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Scan(PropStreaming.InstanceLookup lookup, ScannableData scanData, bool isScanning)
    {
        if (lookup == null)
        {
            Debug.LogError("Lookup is null, (no scannable data found)");
            return;
        }

        if (lookup.complete == false)
        {
            if (wasScanningTarget == false)
            {
                scannerActive.Play();
                scannerProgress.Play();

                scannerProgress.eventDescription.getParameterDescriptionByName("Increment", out FMOD.Studio.PARAMETER_DESCRIPTION paramDesc);
                scannerIncrementId = paramDesc.id;

                wasScanningTarget = true;
            }
            scannerProgress.eventInstance.setParameterByID(scannerIncrementId, lookup.curLookupDuration / scanData.scanTime);

            mask.alpha = Mathf.MoveTowards(mask.alpha, 1f, 3 * Time.deltaTime);

            // Speed up game time. Should be multiplicative with any other time shifts on top of it.
            Timer.main.SetGameSpeed(8f);

            if (lookup.curLookupDuration >= scanData.scanTime)
            {
                // Force complete the prop streaming part of it if applicable - this pops it instantly in.
                ClientGame.main.game.streaming.ForceCompleteLookup(lookup);

                scannerActive.Stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                scannerProgress.Stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

                // Take note of the scan
                GameAnalytics.NewDesignEvent("gameplay::instance_scan", scanData.GetId());

                ClientGame.main.gamePluginSystem._scanningCmd.scannables = new Scannable[1];
                ClientGame.main.gamePluginSystem._scanningCmd.scannables[0] = scanData;
                ClientGame.main.gamePluginSystem._scanningCmd.scanHash = lookup.hash;
                ClientGame.main.gamePluginSystem._scanningCmd.Execute();
                
                wasScanningTarget = false;
            }
        }
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckForScannable(out ScannableData scanData, out PropStreaming.InstanceLookup lookup)
    {
        RaycastHit hit;
        Vector3 position = ClientGame.main.gamePluginSystem.player.cam.transform.position;
        Vector3 forward = ClientGame.main.gamePluginSystem.player.cam.transform.forward;

        scanData = null;
        lookup = null;

        if (Physics.Raycast(position, forward, out hit, _range, ClientGame.main.game.world.voxelWorld.env.propLayer)) {
            if(hit.point.y - GameplayMainManager.main.tangent.transform.position.y > ClientGame.main.game.world.voxelWorld.waterHeight
                && hit.point.y - GameplayMainManager.main.tangent.transform.position.y < ClientGame.main.game.world.voxelWorld.waterHeight + ClientGame.main.game.world.voxelWorld.sizeY
            ) {
                if(ClientGame.main.game.world.voxelWorld.GetSingleVoxelData(hit.point - forward * ClientGame.main.game.world.voxelWorld.voxelSize / 2f) != 0) {
                    return false;
                }
            }

            PropStreaming.DormantChunk ch;
            PropStreaming.InstanceLookup l;

            PropStreaming.InstanceLookup.GetFromTransform(hit.collider.transform, out ch, out l);

            if(ch == null || l == null) {
                return false;
            }

            if (ch.physxProps.ContainsKey(l.index)) {
                SpawnableData d = ch.physxProps[l.index].spawnData;

                if(d.resource is Resource) {
                    Resource r = (Resource)d.resource;

                    if(r.scannable)
                    {
                        scanData = r.scannable;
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StopUsing()
    {
        if (targetScannable != null)
        {
            Timer.main.SetGameSpeed(1f);
        }

        prevTargetScannable = targetScannable;
        prevTargetLookup = targetLookup;
        prevIsUsing = isUsing;

        isUsing = false;
        tempIsUsing = false;

        targetScannable = null;
        targetLookup = null;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOn()
    {
        mainObj.SetActive(_isOn = true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TurnOff()
    {
        mainObj.SetActive(_isOn = false);
    }
}
