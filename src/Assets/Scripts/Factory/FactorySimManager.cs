/*
 * Runs the factory simulation at a fixed tick rate and keeps a ring of cloned MachineManager
 * snapshots. Update adds clamped frame time to an accumulator. For each whole tick it lets the
 * server hand queued client actions to the simulation and lets clients refresh their sync tick. It
 * then steps every system in SimUpdateAll and clones the resulting state into the next ring slot.
 * Queued actions are timed in real seconds from how many ticks remain before _nextActionTick.
 * Separately, UpdateOcclusion writes per-chunk dither values into machine visuals from chunk
 * visibility flags and fading obscured chunks. One static instance is kept, and it is created on
 * demand.
 */
using Buckets;
using MessagePack;
using Mirror;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;

public partial class FactorySimManager : MonoBehaviour, IVoxelChunkOccludable
{
    /// <summary>
    /// Assigned in OnEnable and cleared in OnDisable; the instance property creates a new manager
    /// object whenever this is null.
    /// </summary>
    public static FactorySimManager _instance;
    /// <summary>
    /// Ring of simulation snapshots; OnEnable sizes it when empty and Reset fills every slot.
    /// </summary>
    [SerializeField] public MachineManager[] machineManagers = null;
    [SerializeField] public int machineStateIndex = 0;  // Starts at zero, increments and mods when new machine state is cached
    [SerializeField] public int prevMachineStateIndex = 0;  // Index of machine state that we are currently sim'ing from

    [Tooltip("Cheat mode for toggling visual update modes without using distance checks")]
    [SerializeField] public PlayerCheats.OverrideMode visualsUpdateOverride = PlayerCheats.OverrideMode.AutoSet;
    public const float MAX_SIM_STEP_SIZE = .5f;  // Too large of a step can tank fps and mess up the simulation
    public const float CHUNK_PHASE_OUT_TIME = 2f;  // How long until we fade an obstruction once there's no more hits
    public const int CHUNK_SIZE = 30;  // Length of one voxel chunk in length/width/height

    public bool _needInit = true;  // Flag that we need to init after loading from save
    public float _timeToProcess = 0f;
    public int _targetTick = 0;
    public int _lastSyncTick = 0;  // Latest tick we have confirmed on clients
    public float _lastSyncRequestTime = 0f;  // How long ago (in floating point seconds) we last asked clients to sync tick
    public bool isMultiplayerClient;
    public Queue<NetworkActionInfo> _actionsToProcess = new Queue<NetworkActionInfo>();  // List of client actions we will process (clients only)
    public int _nextActionTick = 0;  // Tick number we will take an action by
    public int _lastActionQueued = 0;  // Last tick number that has been sent to server
    public double _lastRealtime;  // Timestamp for multiplayer server to know how long client took to process ticks
    public SnapPointPool snapCubePool;
    [System.NonSerialized] public bool needUpdateOcclusion;
    /// <summary>
    /// Indexed by chunk index; UpdateOcclusion loops over _chunksInMapRange and indexes
    /// _chunksVisibility with the same index, so both need the same length.
    /// </summary>
    [System.NonSerialized] public bool[] _chunksInMapRange;
    [System.NonSerialized] public bool[] _chunksVisibility;
    public static readonly Vector3 STREAMING_DEFAULT_POSITION;

    public static FactorySimManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("FactorySimManager").AddComponent<FactorySimManager>();
            }
            return _instance;
        }
    }

    public MachineManager machineManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Current ring slot; null until Reset or a clone has filled it.
            return machineManagers[machineStateIndex];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetCurIndex()
    {
        return instance.machineStateIndex;
    }

    public int targetTick
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _targetTick;
        }
    }

    public int lastSyncTick
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _lastSyncTick;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            _lastSyncTick = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        _instance = this;

        // The pool is built once and kept across disable and enable cycles.
        if (snapCubePool == null)
        {
            snapCubePool = new SnapPointPool(transform);
            snapCubePool.InitializePool();
        }

        if (machineManagers.Length == 0)
        {
            // With AFTER_PROCESSING_BUFFER_TICKS = 2 this is four slots, all null until Reset
            // runs; the Length check needs the array to be non-null.
            machineManagers = new MachineManager[AFTER_PROCESSING_BUFFER_TICKS + 2];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        _instance = null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // Dedicated servers and multiplayer clients tick at the multiplayer rate, everything else
        // at the single-player rate.
        var tickRate = (WorldInfo.isDedicatedServer || isMultiplayerClient) ? GameSetup.MULTIPLAYER_TICKS_PER_SECOND : GameSetup.SIM_TICKS_PER_SECOND;
        var dt = 1f / (float)tickRate;
        // A long frame adds at most half a second, which caps catch-up ticks; at 20 ticks per
        // second a 0.12 s frame runs two ticks and carries 0.02 s over.
        _timeToProcess += Mathf.Min(Time.deltaTime, MAX_SIM_STEP_SIZE);
        while (_timeToProcess >= dt)
        {
            _targetTick++;
            if (machineStateIndex < _targetTick)
            {
                if (NetworkServer.active)
                {
                    // Actions are handed over before SimUpdateAll, so they can affect this tick's
                    // step.
                    HandleEnqueuingClientActions();
                }

                if (NetworkClient.active)
            {
                HandleServerTimeSync(_targetTick);
            }

                SimUpdateAll(dt);

                // The snapshot is taken after the step, so the new slot holds post-tick state.
                CreateNewCachedState();
            }

            _timeToProcess -= dt;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static float ChunkDistanceHelper(int offsetIndex, float offsetFromChunkBase)
    {
        // Distance from a point to a chunk offset chunks away: 0 for its own chunk, the offset for
        // a neighbour, and one extra CHUNK_SIZE per further chunk, e.g. index 3 gives offset + 60.
        switch (offsetIndex)
        {
            case 0:  // Current chunk
                {
                    return 0;
                }
            case 1:  // Next chunk over
            case -1:  // Prev chunk over
                {
                    return offsetFromChunkBase;
                }
            default:  // Further out
                {
                    var extraChunkOffset = offsetIndex > 0 ? (offsetIndex - 1) : (offsetIndex + 1);
                    return offsetFromChunkBase + (extraChunkOffset * CHUNK_SIZE);
                }
        }
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    public static HashSet<int> GetChunksInRange(Vector3 pos, float radius)
    {
        HashSet<int> output = new HashSet<int>();
        float offsetForChunkLookup = FactoryManager.MapVoxelWorldToApproxVoxelFactoryPos(pos);
        // Only the chunk and its two neighbours are tried, so at most three indices come back and
        // the default branch of ChunkDistanceHelper is never reached; both neighbours share one
        // distance, so they are added together or not at all.
        for (int i = -1; i <= 1; ++i)
        {
            var dist = ChunkDistanceHelper(i, offsetForChunkLookup);
            if (dist <= radius)
            {
                output.Add(FactoryManager.GetChunkIndex(offsetForChunkLookup + i * CHUNK_SIZE));
            }
        }

        return output;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Reset()
    {
        // Replaces every slot with an empty MachineManager; CreateStartingCachedStates clones live
        // state into them afterwards.
        for (int i = 0; i < machineManagers.Length; ++i)
        {
            machineManagers[i] = new MachineManager();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SyncVisualsLists(MachineTypeEnum machineType, IMachineList srcList)
    {
        // Marks this machine type's visual list for resync.
        FactoryVisualsManager.instance.syncListDirtyBits[(int)machineType] = true;
        var dstList = FactoryVisualsManager.instance.machineLists[(int)machineType];
        dstList.Init(srcList.GetCurrentArrayCount());
        var lastItemIdx = srcList.GetCurrentArrayCount() - 1;
        // The cursor advances only between items, so it rests on the last copied one; an empty
        // source just leaves an empty list.
        for (int i = 0; i < srcList.GetCurrentArrayCount(); ++i)
        {
            dstList.CopyFrom(srcList, i);
            if (i != lastItemIdx)
            {
                dstList.Advance();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateOcclusion()
    {
        // Does nothing until the factory and its machine list exist.
        if (FactoryManager.instance == null || FactoryManager.instance.allMachineInstances == null)
        {
            return;
        }

        bool updateVisibility, updateMaps;
        CheckRebuildMapsAndVisibility(out updateMaps, out updateVisibility);

        var machineVisController = FactoryVisualsManager.instance;
        var occludedSet = machineVisController._obscuredChunkIndexSet;
        for (int i = 0; i < _chunksInMapRange.Length; ++i)
        {
            // && binds tighter than ||, so a chunk is dropped from the fade set when it is
            // invisible during a visibility update, or out of map range during a map update.
            if (!_chunksVisibility[i] && updateVisibility || !_chunksInMapRange[i] && updateMaps)
            {
                occludedSet.Remove(new ObscuredChunkCheckHelper(i));
                continue;
            }

            var alpha = 1f;
            if (occludedSet.TryGetValue(new ObscuredChunkCheckHelper(i), out var checkFader))
            {
                // Fades in linearly: with the 2 s phase-out and 0.5 s left, alpha is (2 - 0.5) / 2
                // = 0.75; chunks not in the set use 1.
                alpha = (CHUNK_PHASE_OUT_TIME - checkFader.timeToRemove) / CHUNK_PHASE_OUT_TIME;
            }

            var chunkLocalPosition = FactoryManager.GetChunkLowVoxelPos(i);
            var chunkWorldPosition = FactoryManager.instance.LocalVoxelToGlobalVoxelPos(chunkLocalPosition);
            // Axis-aligned box covering the whole chunk, CHUNK_SIZE on each side.
            var worldPositionMax = chunkWorldPosition + new Vector3(CHUNK_SIZE, CHUNK_SIZE, CHUNK_SIZE);
            var dither = new float2(alpha * machineVisController.chunkDitherAmount, machineVisController.chunkDitherRadius);
            UpdateMachineDith(machineVisController.cubeMachineMachineDithers, chunkWorldPosition, worldPositionMax, dither, updateMaps, i);

            UpdateMachineDith(machineVisController.conveyorMachineDithers, chunkWorldPosition, worldPositionMax, dither, updateMaps, i);
            // Preview, error and warning dithers exist only on clients.
            if (MachineManager.isClient)
            {
                UpdateMachineDith(machineVisController.machinePreviewDithers, chunkWorldPosition, worldPositionMax, dither, updateMaps, i);
                UpdateMachineDith(machineVisController.machineErrorDithers, chunkWorldPosition, worldPositionMax, dither, updateMaps, i);
                UpdateMachineDith(machineVisController.machineWarningDithers, chunkWorldPosition, worldPositionMax, dither, updateMaps, i); 
            
            }
        }
    }

    /// <summary>
    /// Applies one dither to every mapped machine inside the chunk box, then, during a map update,
    /// drops that chunk's map entries; values are written before the entries go.
    /// </summary>
    private void UpdateMachineDith(in MachineDitherData ditherData, Vector3 chunkWorldPosition, Vector3 worldPositionMax, float2 dither, bool updateMaps, int i)
{
    var mappedChunks = ditherData.chunkIndexToVoxelPositionToMapID;
        foreach (var cachedHit in mappedChunks.GetHitsInAABB(chunkWorldPosition, worldPositionMax))
        {
            var mapID = cachedHit.value;
            ditherData.isDirty[mapID] = true;
            ditherData.ditherValues[mapID] = dither;
        }

        if (updateMaps)
        {
            mappedChunks.BulkUnregister(mappedChunks.GetHitsInChunkIndex(i));
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckRebuildMapsAndVisibility(out bool updateMaps, out bool updateVisibility)
    {
        updateMaps = needUpdateOcclusion;
        // Consumes the request flag, so each request triggers one map rebuild.
        needUpdateOcclusion = false;

        var camTrans = Camera.current.transform;
        var camPos = camTrans.position;
        var camRot = camTrans.rotation;
        float offsetForChunkLookup = FactoryManager.MapVoxelWorldToApproxVoxelFactoryPos(camPos); 
        // Visibility is rechecked when the camera's own chunk is flagged invisible or the rotation
        // differs from _lastCameraRotation, which this method does not update.
        updateVisibility = 
            CHUNK_PHASE_OUT_TIME > 0f &&  // If we don't want to phase in, we skip visibility check
            (_chunksVisibility[FactoryManager.GetChunkIndex(offsetForChunkLookup)] == false ||
            camRot != _lastCameraRotation);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PostLoadInit()
    {
        // Clears construction zones on the shared MachineManager after a save is loaded.
        MachineManager.instance.constructionZones.Clear();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PreInit(bool isClient = false)
    {
        _needInit = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleServerTimeSync(int newTickNum)
    {
        // Rate-limits sync requests to one per MULTIPLAYER_SYNC_IDLE_TIME_IN_MS; at 500 ms that is
        // at most twice a second.
        if (Time.timeSinceLevelLoad - _lastSyncRequestTime > (GameSetup.MULTIPLAYER_SYNC_IDLE_TIME_IN_MS / 1000f))
        {
            ClientRequestServerTimeSync();
            _lastSyncRequestTime = Time.timeSinceLevelLoad;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleEnqueuingClientActions()
    {
        // Waits until the confirmed tick reaches _nextActionTick and something is queued.
        if (lastSyncTick >= _nextActionTick && _actionsToProcess.Count > 0)
        {
            ProcessPendingClientMessages(targetTick);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessPendingClientMessages(int tickNum)
    {
        var sim = GeneralSimManager.instance;
        // When the frame counter matches ForceActionOnFrame the batch is flagged forced and the
        // trigger is reset to -1, so it fires only once.
        var forcedAction = unchecked((uint)GeneralSimManager.framesSinceProgram == sim.ForceActionOnFrame);
        if (forcedAction)
        {
            GeneralSimManager.instance.ForceActionOnFrame = -1;
        }

        int handlesToProcess = 0;
        var now = Time.unscaledTimeAsDouble;
        // Hosts and single-player games run queued actions locally; a client that is not also the
        // server skips this.
        if (!isMultiplayerClient || NetworkServer.localClientActive)
        {
            ServerActionInfo actionInfo = new ServerActionInfo(forcedAction, this);
            actionInfo.realtimeReceived = now;
            // The count is taken before dequeuing, so actions queued while the loop runs wait for
            // the next call; one ServerActionInfo is reused and overwritten each pass.
            handlesToProcess = _actionsToProcess.Count;
            for (int i = 0; i < handlesToProcess; ++i)
            {
                var networkAction = _actionsToProcess.Dequeue();
                var tickDist = _nextActionTick - (targetTick + 1);
                // Schedules in real time from ticks remaining: _nextActionTick 12 and targetTick 9
                // give tickDist 2, so actions run 2 / MULTIPLAYER_TICKS_PER_SECOND seconds from
                // now.
                var targetTime = now + (tickDist / (float)GameSetup.MULTIPLAYER_TICKS_PER_SECOND);
                actionInfo.processAtRealtime[GeneralSimManager.playerIndex] = targetTime;
                actionInfo.enableActionBits = networkAction.enableActionBits;
                actionInfo.actionPack = MessagePackSerializer.Deserialize<PlayerCheats.PackedCheatData>(networkAction.messagePackData);
                ClientPackets.SimulateClientMessages(actionInfo);
            }
        }

        if (isMultiplayerClient && GameManager.isMultiplayerClient)
        {
            GeneralSimManager.instance.ReplicateActions(_nextActionTick, tickNum, 0, this);
            // On a pure client the handled count becomes the tick span replicated, not the queue
            // length.
            handlesToProcess = tickNum - _nextActionTick;
        }

        _lastActionQueued = _nextActionTick + handlesToProcess;
        // The next batch waits for a newer sync and at least the buffer ticks: lastSyncTick 10 and
        // targetTick 9 give max(11, 11) = 11.
        _nextActionTick = Math.Max(lastSyncTick + 1, targetTick + AFTER_PROCESSING_BUFFER_TICKS);
        _lastRealtime = now;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimulateClientMessages()
    {
        // Same scheduling as the local branch of ProcessPendingClientMessages, but never forced
        // and with no host or client check.
        var now = Time.unscaledTimeAsDouble;
        ServerActionInfo actionInfo = new ServerActionInfo(false, this);
        actionInfo.realtimeReceived = now;
        var handlesToProcess = _actionsToProcess.Count;
        for (int i = 0; i < handlesToProcess; ++i)
        {
            var networkAction = _actionsToProcess.Dequeue();
            var tickDist = _nextActionTick - (targetTick + 1);
            var targetTime = now + (tickDist / (float)GameSetup.MULTIPLAYER_TICKS_PER_SECOND);
            actionInfo.processAtRealtime[GeneralSimManager.playerIndex] = targetTime;
            actionInfo.enableActionBits = networkAction.enableActionBits;
            actionInfo.actionPack = MessagePackSerializer.Deserialize<PlayerCheats.PackedCheatData>(networkAction.messagePackData);
            ClientPackets.SimulateClientMessages(actionInfo);
        }

        _lastActionQueued = _nextActionTick + handlesToProcess;
        _nextActionTick = Math.Max(lastSyncTick + 1, targetTick + AFTER_PROCESSING_BUFFER_TICKS);
        _lastRealtime = now;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdateAll(float dt)
    {
        // Systems are stepped in this fixed order each tick.
        FracturablesManager.instance.SimUpdate(dt);

        FactoryManager.instance.allMachineInstances.SimUpdate(dt);
        FactoryManager.instance.prop_drills.SimUpdate(dt);
        FactoryManager.instance.pickaxes.SimUpdate(dt);
        FactoryManager.instance.conveyor_poles.SimUpdate(dt);
        MachineManager.instance.constructionZones.SimUpdate(dt);
        FactoryManager.instance.splitters.SimUpdate(dt);
        FactoryManager.instance.simRig.waterUpdates.SimUpdate(dt);
        FactoryManager.instance.simRig.soilMachineUpdates.SimUpdate(dt);
        FactoryManager.instance.simRig.transistorAssemblerUpdates.SimUpdate(dt);
        FactoryManager.instance.simRig.researchDockingPortUpdates.SimUpdate(dt);
        FactoryManager.instance.simRig.add_Erector_Updates.SimUpdate(dt);
        ConveyorBounds.SimUpdate(dt);
        SnakeConveyorBatch.SimUpdate(dt);
        LinearConveyorBatch.SimUpdate(dt);
        ConveyorLift.SimUpdate(dt);
        for (int i = 0; i < MAIN_PRODUCTION_TERMINAL_LEVELS; ++i)
        {
            // Assumes prodTerminalsMain holds at least MAIN_PRODUCTION_TERMINAL_LEVELS entries.
            FactoryManager.instance.prodTerminalsMain[i].SimUpdate(dt);
        }
        for (int i = 0; i < FactoryManager.instance.curMainBioTerms; ++i)
        {
            // Only the first curMainBioTerms vats are stepped.
            FactoryManager.instance.bioGelVats[i].SimUpdate(dt);
        }

        FactoryManager.instance.photoComputers.SimUpdate(dt);
        FactoryManager.instance._deconstructCubesAppearances.SimUpdate(dt);

        MachineManager.instance.deconstructZones.SimUpdate(dt);

        LiquidConveyor.SimUpdate(dt);
        LiquidMachineCommonFunctions.SimUpdateAll(dt);

        // Game time advances only with simulated ticks, so it stops whenever the accumulator holds
        // less than one tick.
        _inGameTimeInSeconds += dt;
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateNewCachedState()
    {
        // Current slots cycle through 0 .. Length-2 and the last slot never becomes current: with
        // four slots, index 2 steps to 3, wraps to 0, and prev becomes 2.
        machineStateIndex += 1;
        if (machineStateIndex >= machineManagers.Length - 1)
        {
            machineStateIndex = 0;
        }

        prevMachineStateIndex = machineStateIndex > 0 ? machineStateIndex - 1 : Math.Max(0, machineManagers.Length - 2);

        var stateToCopy = machineManagers[prevMachineStateIndex];

        var newState = machineManagers[machineStateIndex];
        // The new slot starts as a clone of the previous one and is then stepped on the following
        // tick.
        stateToCopy.CloneTo(ref newState);
    }

    public const int AFTER_PROCESSING_BUFFER_TICKS = 2;
    public const int MAIN_PRODUCTION_TERMINAL_LEVELS = 3;
    /// <summary>
    /// Compared in CheckRebuildMapsAndVisibility; no method here writes it.
    /// </summary>
    public Quaternion _lastCameraRotation;
    public float _inGameTimeInSeconds;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClientRequestServerTimeSync()
    {
        // Marks the current tick as confirmed, which lets HandleEnqueuingClientActions proceed
        // once it reaches _nextActionTick.
        lastSyncTick = targetTick;
    }
}
