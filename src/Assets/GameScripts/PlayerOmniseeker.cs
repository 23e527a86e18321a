/*
 * Drives a scanner that counts seekable targets inside a view cone and range around the camera.
 * Targets come in three kinds: voxel frequencies, unbuilt machines and ore props. GetDiscoverables
 * lists the candidates, GetSeekables keeps those selected in the HUD, and Seek sums signal
 * strengths over coordinates read from a per-chunk cache. SeekCoords queues chunks missing from
 * the cache, and the ProcessChunk coroutine later fills them by scanning voxels around the chunk
 * centre and storing matching offsets. Refresh turns right-stick input into label updates, filter
 * and icon cycling, and frequency and step changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

using Voxeland5;
using PropStreaming;
using NaughtyAttributes;
using LitJson;

public partial class PlayerOmniseeker : MonoBehaviour
{
    public enum SeekType
    {
        Voxels,
        Buildables,
        Props
    }

    [Serializable]
    public partial class SeekInfo : IEquatable<SeekInfo>
    {
        public int frequency;
        public SeekType seekType;
        public List<int> ids;
        public int associatedResId;
        public Sprite sprite;
        public int quality;

        /// <summary>
        /// Sentinel that ProcessChunk compares against targetSeekInfo; its frequency is the default
        /// 0.
        /// </summary>
        public static SeekInfo tempSeekInfo = new SeekInfo(SeekType.Voxels, -1, new List<int>());

        public SeekInfo(SeekType seekType, int associatedResId, List<int> ids)
        {
            this.seekType = seekType;
            this.associatedResId = associatedResId;
            this.ids = ids;
        }

        /// <summary>
        /// Equality uses only seekType, associatedResId and frequency, and GetHashCode combines the
        /// same three. Sets of SeekInfo therefore treat entries that differ only in ids, sprite or
        /// quality as one.
        /// </summary>
        public bool Equals(SeekInfo other)
        {
            return other != null && seekType == other.seekType && associatedResId == other.associatedResId && frequency == other.frequency;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SeekInfo);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(seekType, associatedResId, frequency);
        }
    }

    public partial struct ChunkCacheSeekData
    {
        /// <summary>
        /// -1 marks an unused slot, which is how Init creates them.
        /// </summary>
        public int chunkIndex;
        /// <summary>
        /// Age counter: reset to 0 when the slot is used and raised for every slot on each cache
        /// hit, so a larger value means older.
        /// </summary>
        public int lastCached;
        /// <summary>
        /// Coordinates stored here are offsets from the chunk centre; SeekCoords adds the centre
        /// back.
        /// </summary>
        public Dictionary<int, HashSet<Vector3Int>> resourceCoordLookup;
        public Dictionary<int, HashSet<Vector3Int>> propCoordLookup;
        public Dictionary<int, HashSet<Vector3Int>> buildableCoordLookup;
        public Dictionary<int, HashSet<Vector3>> resourceDiscoverableCoords;
        public Dictionary<int, HashSet<Vector3>> propDiscoverableCoords;
        public Dictionary<int, HashSet<Vector3>> buildableDiscoverableCoords;

        public bool hasResources => resourceCoordLookup != null && resourceCoordLookup.Count > 0;
        public bool hasProps => propCoordLookup != null && propCoordLookup.Count > 0;
        public bool hasBuildables => buildableCoordLookup != null && buildableCoordLookup.Count > 0;

        /// <summary>
        /// Picks the dictionary for the given kind and creates an empty set for resId on first
        /// request, so callers can add to the returned set directly. Any kind other than Props or
        /// Buildables uses the resource dictionary.
        /// </summary>
        public HashSet<Vector3> GetDiscoverableCoords(SeekType seekType, int resId)
        {
            Dictionary<int, HashSet<Vector3>> lookup = seekType == SeekType.Props ? propDiscoverableCoords
                : seekType == SeekType.Buildables ? buildableDiscoverableCoords
                : resourceDiscoverableCoords;
            if (!lookup.TryGetValue(resId, out HashSet<Vector3> coords))
            {
                coords = new HashSet<Vector3>();
                lookup[resId] = coords;
            }
            return coords;
        }

        /// <summary>
        /// The dictionaries exist only after Clear, which GetCachedChunkDataIndex runs whenever it
        /// assigns a slot to a chunk.
        /// </summary>
        public void Clear()
        {
            lastCached = 0;
            resourceCoordLookup = new Dictionary<int, HashSet<Vector3Int>>();
            propCoordLookup = new Dictionary<int, HashSet<Vector3Int>>();
            buildableCoordLookup = new Dictionary<int, HashSet<Vector3Int>>();
            resourceDiscoverableCoords = new Dictionary<int, HashSet<Vector3>>();
            propDiscoverableCoords = new Dictionary<int, HashSet<Vector3>>();
            buildableDiscoverableCoords = new Dictionary<int, HashSet<Vector3>>();
        }
    }

    public partial class ChunkToProcess : IEquatable<ChunkToProcess>
    {
        public int chunkIndex;
        public Vector3Int position;

        /// <summary>
        /// Two entries are equal when they share chunkIndex, whatever their position, which lets
        /// MarkChunkForProcessing avoid queueing a chunk twice.
        /// </summary>
        public bool Equals(ChunkToProcess other)
        {
            return other != null && chunkIndex == other.chunkIndex;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ChunkToProcess);
        }

        public override int GetHashCode()
        {
            return chunkIndex;
        }
    }

    [SerializeField] public ResourceRadarInfo info;
    public int targetFrequency = 0;
    public int currentStepIndex = 0;
    /// <summary>
    /// Cosine of half the cone angle; a direction is inside the cone when its dot product with the
    /// camera's forward vector is at least this value.
    /// </summary>
    [SerializeField, ReadOnly] public float maxDotProduct;
    [SerializeField, ReadOnly] public float maxRangeSquared;

    /// <summary>
    /// Step size used for frequency panning and matching, chosen by currentStepIndex from the
    /// info's step table.
    /// </summary>
    public int currentStepValue { get => info.stepValues[currentStepIndex]; }

    public SeekInfo targetSeekInfo;

    /// <summary>
    /// Maps a chunk id to its slot in cachedChunkData; the id is removed when its slot is evicted.
    /// </summary>
    public Dictionary<int, int> cacheLookup = new Dictionary<int, int>(); // chunkId -> cachedIndex
    public List<ChunkCacheSeekData> cachedChunkData = new List<ChunkCacheSeekData>();
    /// <summary>
    /// Fixed slot count filled by Init; the cache never grows past it.
    /// </summary>
    public const int MAX_NUMBER_CACHED_CHUNKS = 30;
    public HashSet<int> chunksInRange = new HashSet<int>();
    public List<ChunkToProcess> chunksToProcess = new List<ChunkToProcess>();
    public Matrix3<byte> matData;
    public bool processingChunk = false;

    [Header("Discoverables")]
    [SerializeField] public Material discoverableIconMaterial;
    public HashSet<SeekInfo> discoverableProps = new HashSet<SeekInfo>();
    public HashSet<SeekInfo> discoverableBuildables = new HashSet<SeekInfo>();
    public HashSet<SeekInfo> discoverableFreqs = new HashSet<SeekInfo>();
    public HashSet<SeekInfo> seekableProps = new HashSet<SeekInfo>();
    public HashSet<SeekInfo> seekableBuildables = new HashSet<SeekInfo>();
    public HashSet<SeekInfo> seekableFreqs = new HashSet<SeekInfo>();

    public Mesh quadMesh;
    public float leftJoystickStartTime;
    public Direction_4Way lastRightStickDirection;

    public OmniseekerUI hud { get { return OmniseekerUI.instance; } }
    
    public Vector3 camPos { get { return Player.instance.cam.transform.position; } }
    public Vector3 camFwd { get { return Player.instance.cam.transform.forward; } }

    public bool isOn = false;
    public void TurnOff()
    {
        isOn = false;

        axisWithinThreshold = false;

        foreach (SeekInfo seekInfo in seekableProps)
        {
            HashSet<Vector3Int> propCoordsToSeek = SeekProps(seekInfo, chunksInRange);
        }
        foreach (SeekInfo seekInfo in seekableBuildables)
        {
            HashSet<Vector3Int> buildableCoordsToSeek = SeekBuildables(seekInfo, chunksInRange);
        }
        foreach (SeekInfo seekInfo in seekableFreqs)
        {
            HashSet<Vector3Int> voxelCoordsToSeek = SeekVoxels(seekInfo, chunksInRange);
        }

        hud.OnOffSprite.color = hud.offColor;
        hud.Clear();
    }

    public void TurnOn()
    {
        isOn = true;
        // Both limits must be set here, before Seek, because the cone and range checks read them.
        // A 60° cone gives a threshold of cos 30°, about 0.866.
        maxRangeSquared = info.maxRange * info.maxRange;
        maxDotProduct = Mathf.Cos(info.coneAngle * 0.5f * Mathf.Deg2Rad);
        hud.OnOffSprite.color = hud.onColor;
        // Fills targetSeekInfo with the frequency info nearest the current target frequency,
        // before seekables are rebuilt and seeking starts.
        GameDefines.instance.GetFrequencyInfo(GetFreqClosestToWaveHead(), out targetSeekInfo);
        GetSeekables();
        Seek();
    }

    #region Initialization
    public void Init()
    {
        // Pads the cache to its fixed size with unused slots; once it is full, calling again adds
        // nothing. GetCachedChunkDataIndex depends on these slots existing.
        for (int i = cachedChunkData.Count; i < MAX_NUMBER_CACHED_CHUNKS; i++)
            cachedChunkData.Add(new ChunkCacheSeekData { chunkIndex = -1 });
        GetDiscoverables();
    }

    public void GetDiscoverables()
    {
        discoverableBuildables.Clear();
        discoverableProps.Clear();
        List<MachineData> machines = Player.instance.builder.machineData;
        for (int i = 0; i < machines.Count; i++)
        {
            MachineData machine = machines[i];
            // A machine qualifies when it is on one of the listed layers, is not yet built and has
            // at least one machine of its type.
            if ((machine.machineLayer == info.heatAndMechanicalMachineAssetId
               || machine.machineLayer == info.electricMachineAssetId)
               && machine.machineState == MachineData.MachineBuiltState.IsNotBuilt
               && machine.machinesNet.machinesOfType.Count > 0)
            {
                discoverableBuildables.Add(new SeekInfo(PlayerOmniseeker.SeekType.Buildables, machine.assetId, new List<int>() { machine.assetId }));
            }
            else if (machine.machineLayer == info.electricAndFibrousPartsAssetId
               && machine.machineState == MachineData.MachineBuiltState.IsNotBuilt
               && machine.machinesNet.machinesOfType.Count > 0)
            {
                discoverableBuildables.Add(new SeekInfo(PlayerOmniseeker.SeekType.Buildables, machine.assetId, new List<int>() { machine.assetId }));

                // The first unbuilt parts-layer machine whose display name contains "Solar" is
                // kept; later matches do not replace it.
                if (machine.resourceInfo.displayName.Contains("Solar") && solarPanelId == null)
                {
                    solarPanelId = new SeekInfo(PlayerOmniseeker.SeekType.Buildables, machine.assetId, new List<int>() { machine.assetId });
                }
            }
        }
        PropManager propManager = PropManager.instance;
        for (int i = 0; i < propManager.prefabEntries.Count; i++)
        {
            PropManager.PrefabEntry prefabEntry = propManager.prefabEntries[i];
            // Ore prefabs become prop targets carrying the ids from SeekableImpl.GetDstrEntryIds.
            if (SeekableImpl.IsOre(prefabEntry.assetId))
            {
                discoverableProps.Add(new SeekInfo(PlayerOmniseeker.SeekType.Props, prefabEntry.assetId, SeekableImpl.GetDstrEntryIds(propManager, prefabEntry)));
            }
        }
        discoverableFreqs.Clear();
        // Every defined frequency becomes a voxel candidate.
        discoverableFreqs.UnionWith(GameDefines.instance.frequencyInfo);
    }

    /// <summary>
    /// Rebuilds the seekable sets from the discoverables the HUD has selected. The Seek calls
    /// inside matter for their side effect of queueing uncached chunks in range for processing.
    /// </summary>
    public void GetSeekables()
    {
        seekableProps.Clear();
        seekableBuildables.Clear();
        seekableFreqs.Clear();

        foreach (SeekInfo seekInfo in discoverableProps)
        {
            if (hud.selectedPropIds.Contains(seekInfo.ids[0]))
            {
                HashSet<Vector3Int> freqCoordLookupList = SeekProps(seekInfo, chunksInRange);
                seekableProps.Add(seekInfo);
            }
        }
        foreach (SeekInfo seekInfo in discoverableBuildables)
        {
            if (hud.selectedBuildableIds.Contains(seekInfo.associatedResId))
            {
                HashSet<Vector3Int> freqCoordLookupList = SeekBuildables(seekInfo, chunksInRange);
                seekableBuildables.Add(seekInfo);
            }
        }
        foreach (SeekInfo seekInfo in discoverableFreqs)
        {
            // An empty filter list defaults to the mineable band only.
            if (hud.selectedProps == null || hud.selectedProps.Count == 0)
                hud.selectedProps = new List<bool>() { true, false, false, false };

            // A frequency is seekable when it falls in an enabled band: filter 0 is mineable, 1
            // scannable and 2 silent.
            if (CheckFreqMineable(seekInfo.frequency) && hud.selectedProps[0]
                || CheckFreqScannable(seekInfo.frequency) && hud.selectedProps[1]
                || CheckFreqSilent(seekInfo.frequency) && hud.selectedProps[2])
            {
                HashSet<Vector3Int> freqCoordLookupList = SeekVoxels(seekInfo, chunksInRange);
                seekableFreqs.Add(seekInfo);
            }
        }
    }

    #endregion Init

    #region Seek Management
    /// <summary>
    /// Rebuilds seekables, then updates labels for the section chosen by hud.selectionIndex: 0
    /// shows all, 1 frequencies, 2 excavation and 3 resources, and all are shown when the panel is
    /// not selected. It then reads the right stick to cycle icons or filters and to change
    /// frequency and step. lastX and lastY are saved at the end so the next call can detect
    /// crossings.
    /// </summary>
    public void Refresh(bool isSelected)
    {
        GetSeekables();

        bool showFreq = false;
        bool showBuildable = false;
        bool showProp = false;

        if (isSelected)
        {
            showFreq = hud.selectionIndex == 1 || hud.selectionIndex == 0;
            showBuildable = hud.selectionIndex == 2 || hud.selectionIndex == 0;
            showProp = hud.selectionIndex == 3 || hud.selectionIndex == 0;
        }
        else
        {
            showFreq = true;
            showBuildable = true;
            showProp = true;
        }
        if (lookingForTypes.Count == 0)
        {
            lookingForTypes = new List<bool>() { false, false, false, false };
        }

        lblFreeqLookingFor.text = showFreq ? "Site Data" : "";
        lblPredictedData.text = "";
        lblExcavList.text = showBuildable ? "Excavation" : "";
        lblProp.text = showProp ? "Resource" : "";
        lblKilo.text = showFreq ? "Kilo" : "";
        lblHertz.text = showFreq ? "Hertz" : "";

        lblFreeqLookingForHighlighted.text = showFreq && isSelected && hud.selectionIndex != 0 ? "Site Data" : "";
        lblExcavListHighlighted.text = showBuildable && isSelected && hud.selectionIndex != 0 ? "Excavation" : "";
        lblPropHighlighted.text = showProp && isSelected && hud.selectionIndex != 0 ? "Resource" : "";

        // Each band value is shown only when its filter is enabled; otherwise it shows "-".
        lblFreqWaveLength.text = showFreq && hud.selectedProps != null && hud.selectedProps.Count > 0 && hud.selectedProps[0] ? minFreq + "" : "-";
        lblFreqWaveHeight.text = showFreq && hud.selectedProps != null && hud.selectedProps.Count > 1  && hud.selectedProps[1] ? hiFreq + "" : "-";
        lblFreqWavePeak.text = showFreq && hud.selectedProps != null && hud.selectedProps.Count > 2  && hud.selectedProps[2] ? silentFreq + "" : "-";

        float lastXRaw = lastX;
        float dampedLastX = lastXRaw / 2.5f;
        float curXRaw = Input.GetAxis("RightStickHorizontal");
        float dampedCurX = curXRaw / 2.5f;

        float lastYRaw = lastY;
        float dampedLastY = lastYRaw / 2.5f;
        float curYRaw = Input.GetAxis("RightStickVertical");
        float dampedCurY = curYRaw / 2.5f;

        if (hud.selectionIndex == 3)
        {
            // Edge-triggered: fires only on the call where the stick crosses past 0.5 or -0.5, so
            // holding it does not repeat.
            if (lastXRaw <= 0.5f && curXRaw > 0.5f)
                GoToNextPropIcon();
            if (lastXRaw >= -0.5f && curXRaw < -0.5f)
                GoToPrevPropIcon();
        }
        else if (hud.selectionIndex == 2)
        {
            if (lastXRaw <= 0.5f && curXRaw > 0.5f)
                GoToNextBuildableIcon();
            if (lastXRaw >= -0.5f && curXRaw < -0.5f)
                GoToPrevBuildableIcon();
        }
        else if (hud.selectionIndex == 1)
        {
            if (lastXRaw <= 0.5f && curXRaw > 0.5f)
                GoToNextEnabledFilter();
            if (lastXRaw >= -0.5f && curXRaw < -0.5f)
                GoToPrevEnabledFilter();
        }

        bool didDrag = false;

        if (hud.selectionIndex == 1)
        {
            if (Input.GetAxis("RightStickHorizontal") != 0f)
            {
                if (!isDragging)
                {
                    Debug.Log("Start Dragging " + curXRaw);
                    startDragX = curXRaw;
                    dragNumStepsAccumulated = 0f;
                    isDragging = true;
                }

                didDrag = true;
                // While the stick is off centre, frequency moves one step per quarter of stick
                // travel from where the drag started. Example: start at 0.1 and now at 0.65 gives
                // a difference of 0.55, which is 8 sixteenths or 2 steps. targetFrequency rises by
                // 2 and is clamped to the info range.
                float xrawDiff = curXRaw - startDragX;
                float numSixteenths = Mathf.Floor(Mathf.Abs(xrawDiff) / 0.0625f);
                int numSteps = Mathf.FloorToInt(numSixteenths / 4f);
                // Only the change since the last applied step count is added, so holding the stick
                // still adds nothing more.
                float changeStepsAmount = Mathf.Sign(xrawDiff) * (numSteps - dragNumStepsAccumulated);
                if (changeStepsAmount != 0)
                {
                    Debug.Log(changeStepsAmount + " numSteps (drag) changed: " + numSteps);
                    dragNumStepsAccumulated = numSteps;
                    targetFrequency += (int)changeStepsAmount;
                    targetFrequency = Mathf.Clamp(targetFrequency, info.minFreq, info.maxFreq);
                }
            }
            else
            {
                // Returning to zero ends the drag, so the next push records a new starting point.
                isDragging = false;
            }
        }

        if (!didDrag)
        {
            Debug.Log("Check </>" + curXRaw + "  " + dampedCurX + "  " + hud.selectionIndex);
            if (hud.selectionIndex == 1)
            {
                if (dampedLastX <= 0f && dampedCurX > 0f)
                    FrequencyPanRight();
                if (dampedLastX >= 0f && dampedCurX < 0f)
                    FrequencyPanLeft();
            }
        }

        if (showFreq && hud.selectionIndex == 1)
        {
            bool didDragUpDown = false;
            if (Input.GetAxis("RightStickVertical") != 0f)
            {
                if (!isDraggingUpDown)
                {
                    startDragYUpDown = curYRaw;
                    dragNumStepsAccumulatedUpDown = 0f;
                    isDraggingUpDown = true;
                }

                // Vertical drag uses the same quarter-travel steps but moves currentStepIndex,
                // clamped to the step table.
                didDragUpDown = true;
                float yrawDiff = curYRaw - startDragYUpDown;
                float numSixteenths = Mathf.Floor(Mathf.Abs(yrawDiff) / 0.0625f);
                int numSteps = Mathf.FloorToInt(numSixteenths / 4f);
                float changeStepsAmount = Mathf.Sign(yrawDiff) * (numSteps - dragNumStepsAccumulatedUpDown);
                if (changeStepsAmount != 0)
                {
                    dragNumStepsAccumulatedUpDown = numSteps;

                    currentStepIndex += (int)changeStepsAmount;
                    currentStepIndex = Mathf.Clamp(currentStepIndex, 0, info.stepValues.Length - 1);
                }
            }
            else
            {
                isDraggingUpDown = false;
            }
            if (!didDragUpDown)
            {
                if (dampedLastY <= 0f && dampedCurY > 0f)
                    StepValueDown();
                if (dampedLastY >= 0f && dampedCurY < 0f)
                    StepValueUp();

                // Prompts are refreshed only while the scanner is on.
                if (isOn)
                    RefreshButtonPrompts();
            }
        }
        // Stored so the next call compares against this frame's stick position.
        lastX = Input.GetAxis("RightStickHorizontal");
        lastY = Input.GetAxis("RightStickVertical");
    }

    /// <summary>
    /// Shows "Extract!" with multi-collect mode when the step value is nonzero and a seekable prop
    /// or buildable lies within range of the player in the surrounding chunks. Otherwise it clears
    /// the prompt and sets the mode to None.
    /// </summary>
    public void RefreshButtonPrompts()
    {
        PlayerInteraction.TakeResourceMode mode = PlayerInteraction.TakeResourceMode.None;
        string text = "";

        if (GetChunksInRadius(1).Count * currentStepValue != 0 
            && PlayerOmniseeker.GetClosestSeekablePropIdOrBuildableId(Player.instance, Player.instance.omniseeker, out _, out _, out _) > -1)
        {
            text = "Extract!";
            mode = PlayerInteraction.TakeResourceMode.MachineMultiCollect;
        }

        HUD.instance?.UpdateActionPromptText(PlayerInteraction.TOK_GATHER, text);
        HUD.instance?.UpdateTakeResourceModeText(mode);
    }

    public void Seek()
    {
        Vector3 camPosThisFrame = camPos;
        Vector3 camFwdThisFrame = camFwd;

        // Only the camera's own chunk is scanned (radius 0).
        chunksInRange.Clear();
        chunksInRange.UnionWith(GetChunksInRadius(0));

        // The total is rebuilt from zero on each call, counting in-cone, in-range coordinates over
        // all seekable kinds.
        currentTotalSeekerStrengths = 0;

        foreach(SeekInfo seekInfo in seekableProps)
        {
            HashSet<Vector3Int> propCoordsToSeek = SeekProps(seekInfo, chunksInRange);
            currentTotalSeekerStrengths += GetSignalStrength(camFwdThisFrame, camPosThisFrame, propCoordsToSeek);
        }
        foreach (SeekInfo seekInfo in seekableBuildables)
        {
            HashSet<Vector3Int> buildableCoordsToSeek = SeekBuildables(seekInfo, chunksInRange);
            currentTotalSeekerStrengths += GetSignalStrength(camFwdThisFrame, camPosThisFrame, buildableCoordsToSeek);
        }
        foreach (SeekInfo seekInfo in seekableFreqs)
        {
            HashSet<Vector3Int> voxelCoordsToSeek = SeekVoxels(seekInfo, chunksInRange);
            currentTotalSeekerStrengths += GetSignalStrength(camFwdThisFrame, camPosThisFrame, voxelCoordsToSeek);
        }

        // Logs which cache entries are missing for each pending chunk, then records discoveries
        // and empties the queue.
        if (chunksToDiscoverIn.Count > 0)
        {
            foreach (int chunkId in chunksToDiscoverIn.Keys)
            {
                string missing = "";
                if (cacheLookup[chunkId] == -1)
                    missing += "missing lookup in discover, ";
                if (!cachedChunkData[cacheLookup[chunkId]].resourceCoordLookup.ContainsKey(targetSeekInfo.associatedResId))
                    missing += "missing res key given available " + JsonMapper.ToJson(cachedChunkData[cacheLookup[chunkId]].resourceCoordLookup.Keys);
                if (!cachedChunkData[cacheLookup[chunkId]].resourceDiscoverableCoords.ContainsKey(targetSeekInfo.associatedResId))
                    missing += "missing disc key";
                if (missing != "")
                    Debug.Log(missing);
            }
            Discover();
            chunksToDiscoverIn.Clear();
        }
    }

    /// <summary>
    /// Counts coordinates whose direction from the camera lies within the cone and whose cell
    /// centre, offset by half a unit, is within maxRange. Coordinates with any zero component are
    /// not counted.
    /// </summary>
    public int GetSignalStrength(Vector3 camFwdThisFrame, Vector3 camPosThisFrame, HashSet<Vector3Int> coords)
    {
        int signalStrength = 0;
        foreach (Vector3Int targetProp in coords)
        {
            if (targetProp.x != 0 && targetProp.y != 0 && targetProp.z != 0)
            {
                float dotTarget = Vector3.Dot(camFwdThisFrame.normalized, (targetProp - camPosThisFrame).normalized);
                if (dotTarget >= maxDotProduct && 
                    (camPosThisFrame - (targetProp + new Vector3(0.5f, 0.5f, 0.5f))).sqrMagnitude <= maxRangeSquared
                    )
                {
                    signalStrength++;
                }
            }
        }
        return signalStrength;
    }

    /// <summary>
    /// For each queued chunk, adds the listed coordinates whose voxel material has a breakdown
    /// element to the target's discoverable set, then marks discoverables near the camera.
    /// </summary>
    public void Discover()
    {
        Debug.Log("Discover " + chunksToDiscoverIn.Count);
        foreach (int chunkId in chunksToDiscoverIn.Keys)
        {
            HashSet<Vector3> discPropCoordLookupList = cachedChunkData[cacheLookup[chunkId]].GetDiscoverableCoords(targetSeekInfo.seekType, targetSeekInfo.associatedResId);
            foreach (Vector3Int coord in chunksToDiscoverIn[chunkId])
            {
                // Sampling at +0.5 reads the centre of the voxel cell rather than its corner.
                int discMatAtCoord = VoxelManager.instance.GetShapeMaterial(coord + new Vector3(0.5f, 0.5f, 0.5f));
                bool hasBreakdownElements = VoxelManager.instance.voxelMaterials[discMatAtCoord].hasBreakdownElement;
                if (hasBreakdownElements)
                    discPropCoordLookupList.Add(coord);
            }
        }
        ShowDiscoverablesInRange(new HashSet<int>(chunksToDiscoverIn.Keys));
    }

    /// <summary>
    /// Any stored discoverable coordinate closer than maxRange to the camera marks its kind as
    /// discovered. SetSeekableDiscovered ignores repeats, so extra hits change nothing.
    /// </summary>
    public void ShowDiscoverablesInRange(HashSet<int> chunksToDiscoverIn)
    {
        foreach (SeekInfo discovSeekInfo in discoverableProps)
        {
            foreach (int chunkId in chunksToDiscoverIn)
            {
                foreach (Vector3 discovCoord in cachedChunkData[cacheLookup[chunkId]].GetDiscoverableCoords(discovSeekInfo.seekType, discovSeekInfo.associatedResId))
                {
                    if ((discovCoord - camPos).sqrMagnitude < maxRangeSquared)
                    {
                        SetSeekableDiscovered(discovSeekInfo);
                    }
                }
            }
        }
        foreach (SeekInfo discovSeekInfo in discoverableBuildables)
        {
            foreach (int chunkId in chunksToDiscoverIn)
            {
                foreach (Vector3 discovCoord in cachedChunkData[cacheLookup[chunkId]].GetDiscoverableCoords(discovSeekInfo.seekType, discovSeekInfo.associatedResId))
                {
                    if ((discovCoord - camPos).sqrMagnitude < maxRangeSquared)
                    {
                        SetSeekableDiscovered(discovSeekInfo);
                    }
                }
            }
        }
        foreach (SeekInfo discovSeekInfo in discoverableFreqs)
        {
            foreach (int chunkId in chunksToDiscoverIn)
            {
                foreach (Vector3 discovCoord in cachedChunkData[cacheLookup[chunkId]].GetDiscoverableCoords(discovSeekInfo.seekType, discovSeekInfo.associatedResId))
                {
                    if ((discovCoord - camPos).sqrMagnitude < maxRangeSquared)
                    {
                        SetSeekableDiscovered(discovSeekInfo);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the target to the HUD selection for its kind. For voxels it enables the band filters of
    /// the frequency nearest the wave head, not the frequency passed in.
    /// </summary>
    public void SetSeekableDiscovered(SeekInfo seekInfo)
    {
        if (seekInfo.seekType == SeekType.Props)
        {
            if (!hud.selectedPropIds.Contains(seekInfo.ids[0]))
                hud.selectedPropIds.Add(seekInfo.ids[0]);
        }
        else if (seekInfo.seekType == SeekType.Buildables)
        {
            if (!hud.selectedBuildableIds.Contains(seekInfo.associatedResId))
                hud.selectedBuildableIds.Add(seekInfo.associatedResId);
        }
        else if (seekInfo.seekType == SeekType.Voxels)
        {
            if (hud.selectedProps == null)
                hud.selectedProps = new List<bool>()
                { true, false, false, false };

            if (CheckFreqMineable(GetFreqClosestToWaveHead()))
                hud.selectedProps[0] = true;
            if (CheckFreqScannable(GetFreqClosestToWaveHead()))
                hud.selectedProps[1] = true;
            if (CheckFreqSilent(GetFreqClosestToWaveHead()))
                hud.selectedProps[2] = true;
        }
    }
    #endregion

    #region Processing
    /// <summary>
    /// Collects the camera's chunk and the chunks along the ±x and ±z axes out to 99 units; the set
    /// drops duplicates.
    /// </summary>
    public HashSet<int> GetChunksInLine()
    {
        HashSet<int> chunkIds = new HashSet<int>();
        Vector3Int camPosVectorInt = new Vector3Int(Mathf.RoundToInt(camPos.x), Mathf.RoundToInt(camPos.y), Mathf.RoundToInt(camPos.z));
        chunkIds.Add(Voxeland.GetChunkIndexByPosition(camPosVectorInt));
        for (int i = 0; i < 100; i++)
        {
            Vector3Int offsetPos = camPosVectorInt + new Vector3Int(i, 0, 0);
            chunkIds.Add(Voxeland.GetChunkIndexByPosition(offsetPos));
            Vector3Int offsetPos2 = camPosVectorInt + new Vector3Int(-i, 0, 0);
            chunkIds.Add(Voxeland.GetChunkIndexByPosition(offsetPos2));
            Vector3Int offsetPos3 = camPosVectorInt + new Vector3Int(0, 0, i);
            chunkIds.Add(Voxeland.GetChunkIndexByPosition(offsetPos3));
            Vector3Int offsetPos4 = camPosVectorInt + new Vector3Int(0, 0, -i);
            chunkIds.Add(Voxeland.GetChunkIndexByPosition(offsetPos4));
        }
        return chunkIds;
    }

    /// <summary>
    /// Collects the chunks in a (2·radius+1)³ block of chunk-sized offsets around the centre of the
    /// camera's chunk: 1 for radius 0, up to 27 for radius 1.
    /// </summary>
    public HashSet<int> GetChunksInRadius(int radius)
    {
        HashSet<int> chunkIds = new HashSet<int>();
        int centerId = Voxeland.GetChunkIndexByPositionForInt(new Vector3Int((int)camPos.x, (int)camPos.y, (int)camPos.z));
        var origCenter = GetChunkCenter(centerId);
        for (int c = -radius; c <= radius; c++)
        {
            for (int r = -radius; r <= radius; r++)
            {
                for (int z = -radius; z <= radius; z++)
                {
                    Vector3Int offsetPos = origCenter + new Vector3Int(c * CHUNK_SIZE, r * CHUNK_SIZE, z * CHUNK_SIZE);

                    chunkIds.Add(Voxeland.GetChunkIndexByPositionForInt(offsetPos));
                }
            }
        }
        return chunkIds;
    }
    /// <summary>
    /// Removes and returns the queued chunk whose centre is nearest the camera. The queue must not
    /// be empty, or RemoveAt(0) throws.
    /// </summary>
    public ChunkToProcess GetClosestChunk()
    {
        float minDist = int.MaxValue;
        int closestIndex = 0;
        ChunkToProcess closestChunk = default(ChunkToProcess);
        for (int i = 0; i < chunksToProcess.Count; i++)
        {
            float dist = Vector3.Distance(camPos, chunksToProcess[i].position);
            if (dist < minDist)
            {
                closestChunk = chunksToProcess[i];
                closestIndex = i;
                minDist = dist;
            }
        }
        chunksToProcess.RemoveAt(closestIndex);
        return closestChunk;
    }

    /// <summary>
    /// Returns the slot for chunkId. On a miss it evicts the slot with the highest age (ages 0, 3,
    /// 1 evict slot 1) and clears it, and Init must have filled the slots or lastIndex stays -1. On
    /// a hit every age rises by one and the hit slot resets to 0. The entries are structs, so each
    /// change is written back into the list.
    /// </summary>
    public int GetCachedChunkDataIndex(int chunkId)
    {
        int lastCached = int.MinValue;
        int lastIndex = -1;
        int chunkIndex = -1;
        for(int i = 0; i < cachedChunkData.Count; i++)
        {
            ChunkCacheSeekData data = cachedChunkData[i];
            if (data.chunkIndex == chunkId)
            {
                chunkIndex = i;
                break;
            }
            if (data.lastCached > lastCached)
            {
                lastCached = data.lastCached;
                lastIndex = i;
            }
        }
        if (chunkIndex == -1)
        {
            // Get eviction candidate
            ChunkCacheSeekData evictCandidate = cachedChunkData[lastIndex];
            cacheLookup.Remove(evictCandidate.chunkIndex);
            evictCandidate.Clear();
            cacheLookup[chunkId] = lastIndex;
            evictCandidate.chunkIndex = chunkId;
            cachedChunkData[lastIndex] = evictCandidate;
            return lastIndex;
        }
        for (int i = 0; i < cachedChunkData.Count; i++)
        {
            ChunkCacheSeekData data = cachedChunkData[i];
            data.lastCached += 1;
            cachedChunkData[i] = data;
        }
        ChunkCacheSeekData current = cachedChunkData[chunkIndex];
        current.lastCached = 0;
        cachedChunkData[chunkIndex] = current;

        return chunkIndex;
    }
    #endregion

    #region Resources/Freqs
    /// <summary>
    /// Snaps the target to a step multiple using integer division, then accepts freq if it or
    /// freq+1 is within one step. Example: target 47 with step 10 gives 40, so frequencies 29
    /// through 50 pass.
    /// </summary>
    public bool FrequencyWithinStep(int freq)
    {
        int curTargetFrequency = currentStepValue * (int)Mathf.Round((targetFrequency / currentStepValue));

        return Mathf.Abs(curTargetFrequency - freq) <= currentStepValue || Mathf.Abs(curTargetFrequency - (freq+1)) <= currentStepValue;
    }

    /// <summary>
    /// Queues chunkId with its centre position unless it is already queued.
    /// </summary>
    public void MarkChunkForProcessing(int chunkId)
    {
        ChunkToProcess ctp = new ChunkToProcess();
        ctp.chunkIndex = chunkId;
        ctp.position = GetChunkCenter(chunkId);
        if (!chunksToProcess.Contains(ctp))
            chunksToProcess.Add(ctp);
    }

    /// <summary>
    /// Handles one queued chunk per run. The whole scan happens before the single yield, so
    /// processingChunk is cleared on the following frame.
    /// </summary>
    public IEnumerator ProcessChunk()
    {
        processingChunk = true;

        ChunkToProcess chunk = GetClosestChunk();
        int cacheIndex = GetCachedChunkDataIndex(chunk.chunkIndex);

        Voxeland.VoxelProject vp = VoxelManager.instance.GetVoxelProjectByIndex(chunk.chunkIndex);
        // Releases the previous matrix's unmanaged memory before replacing it.
        if (matData != null)
            Destroy(matData.unmanagedMemory);
        matData = vp.GetMatData();

        Vector3Int coordMin = Vector3Int.zero;
        Vector3Int coordMax = Vector3Int.zero;

        Vector3Int centerPoint = GetChunkCenter(chunk.chunkIndex);

        // The scan box starts from the extent of coordinates already cached for the selected
        // resource, buildable or prop, checked in that order.
        if (cachedChunkData[cacheIndex].hasResources)
        {
            coordMin = cachedChunkData[cacheIndex].resourceCoordLookup[hud.selectedResId].First();
            coordMax = cachedChunkData[cacheIndex].resourceCoordLookup[hud.selectedResId].First();
            foreach (Vector3Int propPos in cachedChunkData[cacheIndex].resourceCoordLookup[hud.selectedResId])
            {
                coordMin = new Vector3Int(Mathf.Min(coordMin.x, propPos.x), Mathf.Min(coordMin.y, propPos.y), Mathf.Min(coordMin.z, propPos.z));
                coordMax = new Vector3Int(Mathf.Max(coordMax.x, propPos.x), Mathf.Max(coordMax.y, propPos.y), Mathf.Max(coordMax.z, propPos.z));
            }
        }
        else if (cachedChunkData[cacheIndex].hasBuildables)
        {
            coordMin = cachedChunkData[cacheIndex].buildableCoordLookup[hud.selectedBuildableIds[0]].First();
            coordMax = cachedChunkData[cacheIndex].buildableCoordLookup[hud.selectedBuildableIds[0]].First();
            foreach (Vector3Int propPos in cachedChunkData[cacheIndex].buildableCoordLookup[hud.selectedBuildableIds[0]])
            {
                coordMin = new Vector3Int(Mathf.Min(coordMin.x, propPos.x), Mathf.Min(coordMin.y, propPos.y), Mathf.Min(coordMin.z, propPos.z));
                coordMax = new Vector3Int(Mathf.Max(coordMax.x, propPos.x), Mathf.Max(coordMax.y, propPos.y), Mathf.Max(coordMax.z, propPos.z));
            }
        }
        else if (cachedChunkData[cacheIndex].hasProps)
        {
            coordMin = cachedChunkData[cacheIndex].propCoordLookup[hud.selectedPropIds[0]].First();
            coordMax = cachedChunkData[cacheIndex].propCoordLookup[hud.selectedPropIds[0]].First();
            foreach (Vector3Int propPos in cachedChunkData[cacheIndex].propCoordLookup[hud.selectedPropIds[0]])
            {
                coordMin = new Vector3Int(Mathf.Min(coordMin.x, propPos.x), Mathf.Min(coordMin.y, propPos.y), Mathf.Min(coordMin.z, propPos.z));
                coordMax = new Vector3Int(Mathf.Max(coordMax.x, propPos.x), Mathf.Max(coordMax.y, propPos.y), Mathf.Max(coordMax.z, propPos.z));
            }
        }

        // Widens the box by 50 in each direction and clamps it to ±100 offsets from the chunk
        // centre. With nothing cached it spans -50 to 49 on each axis, a million samples.
        coordMin = new Vector3Int(Mathf.Max(-100, coordMin.x - 50), Mathf.Max(-100, coordMin.y - 50), Mathf.Max(-100, coordMin.z - 50));
        coordMax = new Vector3Int(Mathf.Min(100, coordMax.x + 50), Mathf.Min(100, coordMax.y + 50), Mathf.Min(100, coordMax.z + 50));

        for (int dd = coordMin.x; dd < coordMax.x; dd++)
        {
            for (int w = coordMin.y; w < coordMax.y; w++)
            {
                for (int s = coordMin.z; s < coordMax.z; s++)
                {
                    Vector3Int v31 = new Vector3Int(dd, w, s);
                    int matAtCoord = VoxelManager.instance.GetShapeMaterial(centerPoint + v31);

                    // Voxels of these six materials are recorded as discoverable for the current
                    // target.
                    if (matAtCoord == GameMaterialManager.DIRT_MAT_ID ||
                        matAtCoord == GameMaterialManager.STONE_MAT_ID ||
                        matAtCoord == GameMaterialManager.LODE_MAT_ID ||
                        matAtCoord == GameMaterialManager.WEIRD_MAT_ID ||
                        matAtCoord == GameMaterialManager.WET_MAT_ID ||
                        matAtCoord == GameMaterialManager.MYSTERY_GLOW_MAT_ID)
                    {
                        cachedChunkData[cacheIndex].GetDiscoverableCoords(targetSeekInfo.seekType, targetSeekInfo.associatedResId).Add(v31);
                    }

                    // With the sentinel target, only discoverables are recorded.
                    if (targetSeekInfo.Equals(SeekInfo.tempSeekInfo)) continue;

                    if (targetSeekInfo.seekType == SeekType.Voxels)
                    {
                        int freqAtCoord = FreqMaterial.INSTANCE.GetFrequencyAtCoord(matAtCoord);

                        // Stores a voxel's coordinate, keyed by its frequency, when the frequency
                        // is positive and its stepped value lies between the floor and ceiling of
                        // the target's stepped value.
                        int closestStep = (int)Mathf.Floor(FloatSizeFunction.Linear(freqAtCoord, step: currentStepValue));
                        if (freqAtCoord > 0 && closestStep >= (int)Mathf.Floor(FloatSizeFunction.Linear(targetFrequency, step: currentStepValue))
                            && closestStep <= (int)Mathf.Ceil(FloatSizeFunction.Linear(targetFrequency, step: currentStepValue)))
                        {
                            cachedChunkData[cacheIndex].resourceCoordLookup.TryAdd(freqAtCoord, new HashSet<Vector3Int>());
                            cachedChunkData[cacheIndex].resourceCoordLookup[freqAtCoord].Add(v31);
                        }

                        continue;
                    }

                    int machineAssetId = -1;
                    // Buildable targets only consider positions where the machine manager reports
                    // a machine; other voxels are skipped.
                    if (targetSeekInfo.seekType == SeekType.Buildables)
                        if (MachineManager.instance.TryGetIndexAtLocation(v31, out _, out _))
                            machineAssetId = MachineManager.instance.GetResourceUniqueIdByPosition(v31);
                        else
                            continue;

                    OreSeekable ore = null;
                    if (targetSeekInfo.seekType == SeekType.Props)
                        ore = PropManager.instance.GetSpawnFromCoord(v31);

                    if (ore == null && machineAssetId == -1)
                        continue;

                    int resource = ore != null ? ore.assetId : machineAssetId;

                    // Matching positions are stored as offsets in the lookup for the target's
                    // kind.
                    if (targetSeekInfo.associatedResId == resource)
                    {
                        if (targetSeekInfo.seekType == SeekType.Props)
                        {
                            cachedChunkData[cacheIndex].propCoordLookup.TryAdd(resource, new HashSet<Vector3Int>());
                            cachedChunkData[cacheIndex].propCoordLookup[resource].Add(v31);
                        }
                        else if (targetSeekInfo.seekType == SeekType.Buildables)
                        {
                            cachedChunkData[cacheIndex].buildableCoordLookup.TryAdd(resource, new HashSet<Vector3Int>());
                            cachedChunkData[cacheIndex].buildableCoordLookup[resource].Add(v31);
                        }
                    }

                }
            }
        }
        yield return null;

        processingChunk = false;
    }
    #endregion

    [Header("HUD")]
    public TextMeshProUGUI lblFreeqLookingFor;
    public TextMeshProUGUI lblFreeqLookingForHighlighted;
    public TextMeshProUGUI lblPredictedData;
    public TextMeshProUGUI lblExcavList;
    public TextMeshProUGUI lblExcavListHighlighted;
    public TextMeshProUGUI lblProp;
    public TextMeshProUGUI lblPropHighlighted;
    public TextMeshProUGUI lblKilo;
    public TextMeshProUGUI lblHertz;
    public TextMeshProUGUI lblFreqWaveLength;
    public TextMeshProUGUI lblFreqWaveHeight;
    public TextMeshProUGUI lblFreqWavePeak;

    [Header("Frequency bands")]
    public int minFreq;
    /// <summary>
    /// Band edges: mineable runs from minFreq up to but not including hiFreq, scannable from hiFreq
    /// up to but not including silentFreq, and silent from silentFreq up. With the defaults, 50
    /// counts as scannable and 90 as silent.
    /// </summary>
    public int hiFreq = 50;
    public int silentFreq = 90;

    public bool axisWithinThreshold;
    public List<bool> lookingForTypes = new List<bool>();
    public float lastX;
    public float lastY;
    public bool isDragging;
    public float startDragX;
    public float dragNumStepsAccumulated;
    public bool isDraggingUpDown;
    public float startDragYUpDown;
    public float dragNumStepsAccumulatedUpDown;
    public int currentTotalSeekerStrengths;
    /// <summary>
    /// Maps a chunk id to the coordinates awaiting discovery; Seek processes and empties it.
    /// </summary>
    public Dictionary<int, HashSet<Vector3Int>> chunksToDiscoverIn = new Dictionary<int, HashSet<Vector3Int>>();
    public SeekInfo solarPanelId;
    public int propIconIndex;
    public int buildableIconIndex;
    public int enabledFilterIndex;

    public HashSet<Vector3Int> SeekProps(SeekInfo seekInfo, HashSet<int> chunks)
    {
        return SeekCoords(seekInfo.associatedResId, chunks, (ChunkCacheSeekData data) => data.propCoordLookup);
    }

    public HashSet<Vector3Int> SeekBuildables(SeekInfo seekInfo, HashSet<int> chunks)
    {
        return SeekCoords(seekInfo.associatedResId, chunks, (ChunkCacheSeekData data) => data.buildableCoordLookup);
    }

    public HashSet<Vector3Int> SeekVoxels(SeekInfo seekInfo, HashSet<int> chunks)
    {
        return SeekCoords(seekInfo.frequency, chunks, (ChunkCacheSeekData data) => data.resourceCoordLookup);
    }

    /// <summary>
    /// Gathers the key's coordinates from each chunk in world space by adding the chunk centre to
    /// the stored offsets. Chunks without a cache slot are queued for ProcessChunk and contribute
    /// nothing this time.
    /// </summary>
    public HashSet<Vector3Int> SeekCoords(int key, HashSet<int> chunks, Func<ChunkCacheSeekData, Dictionary<int, HashSet<Vector3Int>>> lookupOf)
    {
        HashSet<Vector3Int> coords = new HashSet<Vector3Int>();
        foreach (int chunkId in chunks)
        {
            if (!cacheLookup.TryGetValue(chunkId, out int cacheIndex) || cacheIndex < 0)
            {
                MarkChunkForProcessing(chunkId);
                continue;
            }
            Dictionary<int, HashSet<Vector3Int>> lookup = lookupOf(cachedChunkData[cacheIndex]);
            if (lookup != null && lookup.TryGetValue(key, out HashSet<Vector3Int> chunkCoords))
                coords.UnionWith(chunkCoords.Select(coord => coord + GetChunkCenter(chunkId)));
        }
        return coords;
    }

    public bool CheckFreqMineable(int freq)
    {
        return freq >= minFreq && freq < hiFreq;
    }

    public bool CheckFreqScannable(int freq)
    {
        return freq >= hiFreq && freq < silentFreq;
    }

    public bool CheckFreqSilent(int freq)
    {
        return freq >= silentFreq;
    }

    /// <summary>
    /// Returns the discoverable frequency nearest targetFrequency, keeping the first one on a tie,
    /// or targetFrequency itself when there are none.
    /// </summary>
    public int GetFreqClosestToWaveHead()
    {
        int closest = targetFrequency;
        int closestDist = int.MaxValue;
        foreach (SeekInfo seekInfo in discoverableFreqs)
        {
            int dist = Mathf.Abs(seekInfo.frequency - targetFrequency);
            if (dist < closestDist)
            {
                closestDist = dist;
                closest = seekInfo.frequency;
            }
        }
        return closest;
    }

    public void GoToNextPropIcon()
    {
        SelectPropIcon(propIconIndex + 1);
    }

    public void GoToPrevPropIcon()
    {
        SelectPropIcon(propIconIndex - 1);
    }

    public void SelectPropIcon(int index)
    {
        if (discoverableProps.Count == 0)
            return;
        // Wraps in both directions: with three entries, index -1 becomes 2 and 3 becomes 0. The
        // chosen entry follows the set's enumeration order.
        propIconIndex = (index % discoverableProps.Count + discoverableProps.Count) % discoverableProps.Count;
        hud.selectedPropIds.Clear();
        hud.selectedPropIds.Add(discoverableProps.ElementAt(propIconIndex).ids[0]);
    }

    public void GoToNextBuildableIcon()
    {
        SelectBuildableIcon(buildableIconIndex + 1);
    }

    public void GoToPrevBuildableIcon()
    {
        SelectBuildableIcon(buildableIconIndex - 1);
    }

    public void SelectBuildableIcon(int index)
    {
        if (discoverableBuildables.Count == 0)
            return;
        buildableIconIndex = (index % discoverableBuildables.Count + discoverableBuildables.Count) % discoverableBuildables.Count;
        hud.selectedBuildableIds.Clear();
        hud.selectedBuildableIds.Add(discoverableBuildables.ElementAt(buildableIconIndex).associatedResId);
    }

    public void GoToNextEnabledFilter()
    {
        SelectEnabledFilter(enabledFilterIndex + 1);
    }

    public void GoToPrevEnabledFilter()
    {
        SelectEnabledFilter(enabledFilterIndex - 1);
    }

    public void SelectEnabledFilter(int index)
    {
        // Only the first three filters can be chosen; the list is rebuilt with just the chosen one
        // enabled.
        enabledFilterIndex = (index % 3 + 3) % 3;
        hud.selectedProps = new List<bool>() { false, false, false, false };
        hud.selectedProps[enabledFilterIndex] = true;
    }

    /// <summary>
    /// Pans by the current step and clamps to the info's frequency range.
    /// </summary>
    public void FrequencyPanRight()
    {
        targetFrequency = Mathf.Clamp(targetFrequency + currentStepValue, info.minFreq, info.maxFreq);
    }

    public void FrequencyPanLeft()
    {
        targetFrequency = Mathf.Clamp(targetFrequency - currentStepValue, info.minFreq, info.maxFreq);
    }

    public void StepValueUp()
    {
        currentStepIndex = Mathf.Clamp(currentStepIndex + 1, 0, info.stepValues.Length - 1);
    }

    public void StepValueDown()
    {
        currentStepIndex = Mathf.Clamp(currentStepIndex - 1, 0, info.stepValues.Length - 1);
    }

    /// <summary>
    /// True only when some discoverable frequency equals the target exactly.
    /// </summary>
    public bool targetFreqFound
    {
        get
        {
            foreach (SeekInfo seekInfo in discoverableFreqs)
            {
                if (seekInfo.frequency == targetFrequency)
                    return true;
            }
            return false;
        }
    }

    public const int CHUNK_SIZE = 30;
    public const int CHUNKS_PER_AXIS = 1024;

    /// <summary>
    /// Decodes chunkId as x + z·1024 + y·1024², then returns the cell centre. Example: id 1025 is
    /// chunk (1, 0, 1), with centre (45, 15, 45).
    /// </summary>
    public Vector3Int GetChunkCenter(int chunkId)
    {
        int cx = chunkId % CHUNKS_PER_AXIS;
        int cz = chunkId / CHUNKS_PER_AXIS % CHUNKS_PER_AXIS;
        int cy = chunkId / (CHUNKS_PER_AXIS * CHUNKS_PER_AXIS);
        return new Vector3Int(cx, cy, cz) * CHUNK_SIZE + Vector3Int.one * (CHUNK_SIZE / 2);
    }

    /// <summary>
    /// Scans seekable props and buildables in the chunks around the camera for the coordinate
    /// nearest the player within maxRange. It returns that coordinate's id, or -1 with a zero
    /// coordinate when there is none. Ties go to the later match because the test uses &lt;=. Voxel
    /// frequencies are not considered.
    /// </summary>
    public static int GetClosestSeekablePropIdOrBuildableId(Player player, PlayerOmniseeker omniseeker, out Vector3Int closestCoord, out SeekType closestType, out float closestSqrDistance)
    {
        int closestId = -1;
        closestCoord = Vector3Int.zero;
        closestType = SeekType.Props;
        closestSqrDistance = omniseeker.maxRangeSquared;
        HashSet<int> chunks = omniseeker.GetChunksInRadius(1);
        foreach (SeekInfo seekInfo in omniseeker.seekableProps.Concat(omniseeker.seekableBuildables))
        {
            HashSet<Vector3Int> coords = seekInfo.seekType == SeekType.Props ? omniseeker.SeekProps(seekInfo, chunks) : omniseeker.SeekBuildables(seekInfo, chunks);
            foreach (Vector3Int coord in coords)
            {
                float sqrDistance = (player.transform.position - coord).sqrMagnitude;
                if (sqrDistance <= closestSqrDistance)
                {
                    closestId = seekInfo.associatedResId;
                    closestCoord = coord;
                    closestType = seekInfo.seekType;
                    closestSqrDistance = sqrDistance;
                }
            }
        }
        return closestId;
    }
}
