/*
 * Definition of the high voltage cable machine. It builds the placement hologram by instantiating
 * the hologram prefab and wiring up its named children. It also creates the cable machine list and
 * sizes instance inventories. Connections round-trip through ExtraHVCSaveData in SaveStateData and
 * OnBuild. For streaming, OnStreamIn and InitStreamingDataFunctions seed the per-cable visual
 * state, the cached updateXfms delegate runs UpdateTransforms through UpdateStreamedVisuals, and
 * UpdateAudioState drives the idle and end-point sounds. The static sync methods copy an
 * instance's endpoints into a hologram and redraw its wire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Serialization;


public class HighVoltageCableDefinition : MachineDefinition<HighVoltageCableInstance, HighVoltageCableDefinition>
{
    /// <summary>
    /// Angle limit, 45 by default, that the hologram passes to ClosestRotationTo and
    /// ClosestPointDir when bending the wire ends.
    /// </summary>
    public float maxAngleBetweenConnections = 45;
    /// <summary>
    /// Local point that the machine's world matrix maps to the idle sound position.
    /// </summary>
    public Vector3 wireCenterPos;
    /// <summary>
    /// When above zero, AbandonHologramPreview removes hologram preview usages from the hand
    /// handler's pending changes.
    /// </summary>
    public int handedUsageIdx;
    [NonSerialized]
    public bool registered;
    public static int[] c_hologramMaterialToMaterialInstanceIdx;
    
    [Serializable]
    public class ExtraHVCSaveData
    {
        public MessagableHVCPortConnection startConn;
        public MessagableHVCPortConnection endConn;
    }

    /// <summary>
    /// Values index audioInstances: Idle is 0 (plus an offset in PlayVisualStateChange) and
    /// EndPtIdle is 1.
    /// </summary>
    public enum HvcAudioSrcs
    {
        Idle,
        EndPtIdle, 
    }


    public static readonly HashSet<int> _cachedChunkColNums = new HashSet<int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType()
    {
        return MachineTypeEnum.HighVoltageCable;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StreamedHologramData GenerateUnbuiltHologramData()
    {
        // The copy is parented under the world manager object without keeping its world position.
        var holographicVersion = Instantiate(visualInfo.hologramPrefab, WorldManager.worldManagerGameObject.transform, false);
        HighVoltageCableHologramData data = holographicVersion.gameObject.AddComponent<HighVoltageCableHologramData>();
        // Added disabled. The builder turns the hologram's GameObject on when it shows it.
        data.enabled = false;
        
        data.cableDef                          = this;
        // The first visuals prefab supplies defaultCableMaterials, which RefreshWires indexes by
        // material type.
        data.cablePrefab                       = visualsPrefabData[0].GetComponent<HighVoltageCableVisuals>();

        data.visFlags                          = StreamedHologramData.VisualsFlags.None;

        data.rootParent                        = holographicVersion;
        // The prefab must contain FreeObjStart and FreeObjEnd, each with FreeObjRing, CoordAttach1
        // and CoordAttach2 children. If one is missing, Find returns null and the call chained on
        // it throws.
        data.startSplitter               = holographicVersion.transform.Find("FreeObjStart" ).GetComponent<Transform>();
        data.endSplitter                 = holographicVersion.transform.Find("FreeObjEnd"   ).GetComponent<Transform>();
        data.startSplitterRing           = data.startSplitter             .Find("FreeObjRing").GetComponent<Transform>();
        data.endSplitterRing             = data.endSplitter               .Find("FreeObjRing").GetComponent<Transform>();

        data.startSplitterMainRenderer   = data.startSplitterRing         .GetComponent<MeshRenderer>();
        data.endSplitterMainRenderer     = data.endSplitterRing           .GetComponent<MeshRenderer>();

        // Collects every MeshRenderer on the ring's GameObject, including the main one.
        data.startSplitterAllRenderers   = data.startSplitterMainRenderer.GetComponents<MeshRenderer>();
        data.endSplitterAllRenderers     = data.endSplitterMainRenderer  .GetComponents<MeshRenderer>();

        data.startSplitterRingRef        = data.startSplitterRing         .GetComponent<RingSegmentMover>();
        data.endSplitterRingRef          = data.endSplitterRing           .GetComponent<RingSegmentMover>();

        var startSplitterCoordAttach1    = data.startSplitter             .Find("CoordAttach1").GetComponent<Transform>();
        var startSplitterCoordAttach2    = data.startSplitter             .Find("CoordAttach2").GetComponent<Transform>();
        data.startSplitterCoordAttach1PosAttr = startSplitterCoordAttach1.GetComponent<InstanceAttribute>();
        data.startSplitterCoordAttach2PosAttr = startSplitterCoordAttach2.GetComponent<InstanceAttribute>();

        var endSplitterCoordAttach1      = data.endSplitter               .Find("CoordAttach1").GetComponent<Transform>();
        var endSplitterCoordAttach2      = data.endSplitter               .Find("CoordAttach2").GetComponent<Transform>();
        data.endSplitterCoordAttach1PosAttr   = endSplitterCoordAttach1  .GetComponent<InstanceAttribute>();
        data.endSplitterCoordAttach2PosAttr   = endSplitterCoordAttach2  .GetComponent<InstanceAttribute>();

        data.startSplitterPosAttr        = data.startSplitter             .GetComponent<InstanceAttribute>();
        data.endSplitterPosAttr          = data.endSplitter               .GetComponent<InstanceAttribute>();

        
        // Rings start fully opaque, spanning the full 360 end angle, at zero scale.
        data.startSplitterRingAlpha      = true;
        data.endSplitterRingAlpha        = true;
        data.startSplitterRingAlphaPct   = 1;
        data.endSplitterRingAlphaPct     = 1;
        data.startSplitterRingEndDeg     = 360;
        data.endSplitterRingEndDeg       = 360;
        data.startSplitterRingScale      = 0;
        data.endSplitterRingScale        = 0;

        data.attributeArrays.ClearArrays();
        // The hologram stays hidden until a builder activates it.
        holographicVersion.gameObject.SetActive(false);
        
        return data;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceList<HighVoltageCableInstance, HighVoltageCableDefinition> GenerateMachineList()
    {
        return new HighVoltageCableMachineList();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Register(MachineManager machineManager)
    {
        base.Register(machineManager);
        registered = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref HighVoltageCableInstance newInstance)
    {
        base.InitInstance(ref newInstance);
        // One slot for each inventory the instance reports; the slots start out null.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<HighVoltageCableInstance> instRef, in SaveState.BuildableSaveData saveData)
    {
        // Saves without extra data leave the instance's connections as they are. Extra data of any
        // other type makes the cast throw.
        ExtraHVCSaveData extraData = (ExtraHVCSaveData) saveData.extraData;
        if (extraData == null)
            return;
        
        if(extraData.startConn.originSet)
            instRef.Get().startConn                = extraData.startConn.AsHvcPortConnection();
        if(extraData.endConn  .originSet)
            instRef.Get().endConn                  = extraData.endConn  .AsHvcPortConnection();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref HighVoltageCableInstance erasedInstance)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(ref HighVoltageCableInstance inst,
                                             ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData,
                                             float dt)
    {
        // Fetches the visual state and discards it; the work happens in UpdateTransforms.
        streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>();

        UpdateTransforms(ref inst, ref streamedData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool UpdateAudioState(ref HighVoltageCableInstance inst,
                                        ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData)
    {
        // With sound disabled, no audio is touched and false is returned.
        if (!GPUI_Optimizer.noSound)
        {
            var visState  = streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>().visState;
            var visFlags  = (VisibilityState)visState;
            

            // The Normal flag means the looping state, and Transitional asks for the one-shot idle
            // sound.
            bool isLooping     = visFlags.HasFlagFast(VisibilityState.Normal);
            bool nowVisualMode = visFlags.HasFlagFast(VisibilityState.Transitional);

            var center        = streamedData.type.wireCenterPos;
            var localPos      = streamedData.commonData.worldMatrix.MultiplyPoint3x4(center);

            // The one-shot sound can play only when not looping, and PlayVisualStateChange further
            // requires the transitional flag.
            if (!isLooping)
            {
                PlayVisualStateChange
                    (nowVisualMode, 0, ref streamedData, localPos, HvcAudioSrcs.Idle);
            }

            var localPositionEndPt = streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>().endPtPos;

            // Every call moves the end-point source to endPtPos and turns it on only while looping
            // and with audio in range.
            PlayExportWireSoundSimple(isLooping,
                HvcAudioSrcs.EndPtIdle,
                ref streamedData,
                localPositionEndPt);

            return isLooping;
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PlayVisualStateChange(bool play, int srcOffset,
                                             ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData,
                                             Vector3 position, HvcAudioSrcs src)
    {
        // Source index is the enum value plus srcOffset, so Idle with offset 0 uses slot 0. A null
        // array or an out-of-range index skips playback silently.
        int index = (int)src + srcOffset;
        if (!play || streamedData.audioInstances == null || index >= streamedData.audioInstances.Length)
            return;
        ref var aud = ref streamedData.audioInstances[index];
        aud.audioSource.fmod.PlayAtPosition(position);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void PlayExportWireSoundSimple(bool isLooping, HvcAudioSrcs src,
                                                 ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData,
                                                 Vector3 position)
    {
        // Same guard as above, without an offset: EndPtIdle uses slot 1.
        if (streamedData.audioInstances == null || (int)src >= streamedData.audioInstances.Length)
            return;
        ref var aud = ref streamedData.audioInstances[(int)src];
        aud.audioSource.fmod.SetPosition(position);
        aud.audioSource.fmod.ToggleSourcePlayback(isLooping && streamedData.audioInRange);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<HighVoltageCableInstance, HighVoltageCableDefinition> func)
    {
        // Makes the streaming system use UpdateAudioState for this machine's audio.
        func = UpdateAudioState;
        return true;
    }

    /// <summary>
    /// Per-cable streamed visual state. visState holds VisibilityState flags in a byte, and the two
    /// indices are copied onto the cable visuals in UpdateTransforms.
    /// </summary>
    [Serializable]
    public struct HvcVisStateData
    {
        public Vector3 endPtPos;
        public byte visState;
        public int startRenderPortConnection;
        public int endRenderPortConnection;
        public Material headBody;
        public VisibilityState visibleSplitter;
        public VisibilityState visibleEndpoint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData, ref HighVoltageCableInstance inst)
    {
        base.InitStreamingDataFunctions(ref streamedData, ref inst);
        
        // endPtPos is bottomCenter plus half of portDirSubPosInInt along the end connection's
        // rotated direction. UpdateTransforms recomputes it with the same formula, so the two must
        // stay in step.
        streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>() = new HvcVisStateData()
        {
            endPtPos = inst.commonInfo.bottomCenter + inst.endConn.startPortDir.DirectionRotatedByZAxisQuaternion() * inst.endConn.portDirSubPosInInt * 0.5f,
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates()
    {
        base.CacheUpdateDelegates();
        
        // The cached delegate passes a dt of 0.
        updateXfms = (ref HighVoltageCableInstance inst, ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData) =>
        {
            UpdateStreamedVisuals(ref inst, ref streamedData, 0);
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void NewHvcSyncHologramTransform(
        StreamedHologramData holo,
        ref HighVoltageCableInstance inst, 
        BuilderInfo myType,
        in Matrix4x4 startSplitterTRSMatrix,
        in Matrix4x4 endSplitterTRSMatrix)
    {
        // Reads both connections from the instance and the splitter settings from its network.
        // endSplitterPos works out to the end's world position: for example, a start at (1,0,0)
        // and an end at (5,0,0) give a toPos of (4,0,0) and an end splitter at (5,0,0).
        var cableHologram = (HighVoltageCableHologramData)holo;

        cableHologram.spf_localStartPtPos = inst.startConn.GetLocalPos();
        cableHologram.spf_localEndPtPos   = inst.endConn.  GetLocalPos();
        cableHologram.spf_toPos           = inst.endConn.  GetWorldPos() - inst.startConn.GetWorldPos();
        cableHologram.ind_fromPos         = inst.startConn.GetWorldPos();

        cableHologram.RefreshWires
        (
            cableHologram.ind_fromPos + cableHologram.spf_localStartPtPos,
            cableHologram.ind_fromPos + cableHologram.spf_toPos + cableHologram.spf_localEndPtPos,
            false,
            StreamedHologramData.MaterialType.Deconstruct
        );
        
        cableHologram.endSplitterPos      = cableHologram.ind_fromPos + cableHologram.spf_toPos;   
        // Splitter scale, query area, move, scale and ring values come from the instance's
        // containing network. That network must be set here.
        cableHologram.spf_maxSplitterScale = inst.commonInfo.containingNetwork.maxSplitterScale;
        cableHologram.spf_queryAreaInt    = inst.commonInfo.containingNetwork.queryArea;
        cableHologram.spf_movePct         = inst.commonInfo.containingNetwork.splitterMovePct;
        cableHologram.spf_scalePct        = inst.commonInfo.containingNetwork.splitterScalePct;
        cableHologram.spf_ringRot         = inst.commonInfo.containingNetwork.splitterRingRot;

        cableHologram.startSplitterPos    = cableHologram.ind_fromPos;
        cableHologram.startSplitterTRSMatrix = startSplitterTRSMatrix;
        cableHologram.endSplitterTRSMatrix   = endSplitterTRSMatrix;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DebugHvcSyncHologramTransform(
        StreamedHologramData holo,
        BuilderInfo myType,
        in Matrix4x4 startSplitterTRSMatrix,
        in Matrix4x4 endSplitterTRSMatrix)
    {
        // Redraws from the spf_ and ind_ values already stored on the hologram, without reading an
        // instance or network.
        var cableHologram = (HighVoltageCableHologramData)holo;

        cableHologram.RefreshWires
        (
            cableHologram.ind_fromPos + cableHologram.spf_localStartPtPos,
            cableHologram.ind_fromPos + cableHologram.spf_toPos + cableHologram.spf_localEndPtPos,
            false,
            StreamedHologramData.MaterialType.Deconstruct
        );
        
        cableHologram.endSplitterPos      = cableHologram.ind_fromPos + cableHologram.spf_toPos;   

        cableHologram.startSplitterPos    = cableHologram.ind_fromPos;
        cableHologram.startSplitterTRSMatrix = startSplitterTRSMatrix;
        cableHologram.endSplitterTRSMatrix   = endSplitterTRSMatrix;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateTransforms(
        ref HighVoltageCableInstance inst,
        ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData)
    {
        ref var dataPtr   = ref streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>();
        var renderPtr = streamedData.machineVisuals as HighVoltageCableVisuals;
        
        // Clears the event bits at the start of each update while keeping the other flags, so an
        // event flag lasts for one update.
        dataPtr.visState.AndFlag      ((byte)~VisibilityState.AllEventMask);
        dataPtr.endPtPos              =  inst.commonInfo.bottomCenter + inst.endConn.startPortDir.DirectionRotatedByZAxisQuaternion() * inst.endConn.portDirSubPosInInt * 0.5f;
        
        // Cables streamed without HighVoltageCableVisuals still get their state updated; only the
        // index copy is skipped.
        if (renderPtr != null)
        renderPtr.startConnIndex = dataPtr.startRenderPortConnection;
        if (renderPtr != null)
        renderPtr.endConnIndex = dataPtr.endRenderPortConnection;
        
        streamedData.UpdateStates();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStreamIn(ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> streamedData, ref HighVoltageCableInstance inst)
    {
        ref var dataPtr   = ref streamedData.animState.GetStreamedVisStateRef<HvcVisStateData>();
        
        // Initial state for a freshly streamed cable, set before base.OnStreamIn runs and before
        // the states are pushed.
        dataPtr.visState = (byte)VisibilityState.Destructible;
        dataPtr.headBody = WorldManager.instance.headBodyMat[(int)WorldManager.HeadBody.Body];
        
        dataPtr.visibleSplitter  = VisibilityState.UntransitionalNormal;
        dataPtr.visibleEndpoint  = VisibilityState.Untransitional;
        
        base.OnStreamIn(ref streamedData, ref inst);
        
        streamedData.UpdateStates();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref HighVoltageCableInstance inst, ref SaveState.BuildableSaveData saveData)
    {
        base.SaveStateData(ref inst, ref saveData);
        // Wraps both connections in serializable form; OnBuild turns them back into port
        // connections.
        saveData.extraData = new ExtraHVCSaveData
        {
            startConn = new MessagableHVCPortConnection(inst.startConn),
            endConn   = new MessagableHVCPortConnection(inst.endConn  )
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static HighVoltageCableDefinition()
    {
        // Filled once, when the type is first used.
        c_hologramMaterialToMaterialInstanceIdx = new []
        {
            0,2,1
        };
    }
}
