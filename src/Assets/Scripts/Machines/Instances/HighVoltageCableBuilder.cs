/*
 * Places a high voltage cable in two steps. The first build press fixes the start connection at
 * the cursor's grid cell. After that, OnUpdate moves the end connection with the cursor every
 * frame, copies both ends into the pending instance and shows either the valid (myHolo) or the
 * invalid hologram through UpdatePreBuiltState. GenerateNetworkData packages the pending cable
 * into an HVCBuildAction and starts a fresh one. The static Build applies such an action, writes
 * both connections into the stored instance and marks the chunks the cable spans. newBuildInfo,
 * isPlacingStart and hasInit are the state these methods share.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;


public class HighVoltageCableBuilder : ProceduralBuilder
{
    /// <summary>
    /// Set in CreateNewInstance by casting the BuilderInfo it receives, and copied into both
    /// holograms and every outgoing build action.
    /// </summary>
    public HighVoltageCableDefinition cableDef;
    
    /// <summary>
    /// The cable being placed. ResetCableBuilder replaces the whole object, and OnUpdate rewrites
    /// its connections each frame.
    /// </summary>
    public HvcBuildInfo newBuildInfo;

    /// <summary>
    /// True until the first valid build press fixes the start. ResetCableBuilder sets it back to
    /// true.
    /// </summary>
    public bool isPlacingStart;

    /// <summary>
    /// Nearby port collections. UpdateAllSpecialCoords clears them each time special coords are
    /// updated.
    /// </summary>
    public readonly  HashSet<GenericMachineInstanceRef> _nearbyMachinesSet   = new HashSet<GenericMachineInstanceRef>(); 
    public           List<HVCPortConnection>            _nearbyPortsList     = new  List<HVCPortConnection>();
    public           Dictionary<Vector3Int, HVCPortConnection> _nearbyPortsLookup   = new Dictionary<Vector3Int, HVCPortConnection>();

    public List<Vector3Int> DEBUG_specialCoords            = new List<Vector3Int>();
    public List<Vector3Int> DEBUG_arrowCoords               = new List<Vector3Int>();
    public List<AutoOrientationDirection> DEBUG_arrowDirs   = new List<AutoOrientationDirection>();
    public List<GenericMachineInstanceRef> DEBUG_machinesWithPorts = new List<GenericMachineInstanceRef>();
    /// <summary>
    /// Serializable record of one port's placement checks: whether the port lies in bounds, whether
    /// it is unobstructed, and the cells that were examined.
    /// </summary>
    [Serializable] public class PortDebugState
    {
        public HVCPortConnection port;
        public bool              inBounds;
        public bool              unobstructed;
        public List<Vector3Int>  spaces;
    }
    public List<PortDebugState> DEBUG_portStates = new List<PortDebugState>();

    /// <summary>
    /// Refreshed from myHolo after CreateNewInstance and at the end of every OnUpdate.
    /// </summary>
    public HighVoltageCableHologramData prevCableHologram;
    /// <summary>
    /// Shown in place of myHolo when UpdatePreBuiltState gets an invalid build. Its cableDef is
    /// assigned together with myHolo's.
    /// </summary>
    public StreamedHologramData invalidHologram;
    /// <summary>
    /// Set by every UpdatePreBuiltState call. OnReset and the Q key check it to decide whether to
    /// tear the preview down or reinitialise it.
    /// </summary>
    public bool hasInit;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CreateNewInstance(BuilderInfo newType)
    {
        base.CreateNewInstance(newType);
        // Both holograms must be HighVoltageCableHologramData, because the explicit casts below
        // throw otherwise.
        cableDef = (HighVoltageCableDefinition)newType;
        ((HighVoltageCableHologramData)myHolo).cableDef = ((HighVoltageCableHologramData)invalidHologram).cableDef = cableDef;

        // The reset runs before prevCableHologram is captured. It also calls UpdateForRotation, so
        // the placement matrices match the new definition.
        ResetCableBuilder();
        prevCableHologram = myHolo as HighVoltageCableHologramData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnShow()
    {
        ResetCableBuilder();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnReset()
    {
        // Calling UpdatePreBuiltState with false abandons the valid preview and shows the invalid
        // one. It also sets hasInit, so the flag is cleared again right after the call.
        if (hasInit)
        {
            UpdatePreBuiltState(newBuildInfo, isPlacingStart, false);
            hasInit = false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool OnBuildPress()
    {
        // A negative rotation index marks a cursor with no usable placement. The press is ignored
        // in that case.
        bool validPlacement = curGridPlacement.rotationIndex >= 0;
        if (!validPlacement)
            return false;
        
        // HvcBuildInfo is a class, so myInfo refers to the same object as newBuildInfo and the
        // setters below change the pending cable directly.
        var myInfo = newBuildInfo;
        if (isPlacingStart)
        {
            // First press: the start is fixed at the cursor cell and rotation, and the builder
            // switches to end placement, which OnUpdate then tracks.
            myInfo.SetStartConnection(GetNearbyPortCoordOverlap(), curGridPlacement.rotationIndex);
            isPlacingStart = false;
        }
        else
        {
            // Later presses only overwrite the end. The cable itself is emitted through
            // GenerateNetworkData, and this method returns false on every path.
            myInfo.SetEndConnection  (GetNearbyPortCoordOverlap(), curGridPlacement.rotationIndex);
        }
        Debug.Log($"{(isPlacingStart ? "Start" : "End")} port coord: {GetNearbyPortCoordOverlap()}");

        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool OnCancel()
    {
        UpdatePreBuiltState(newBuildInfo, isPlacingStart, false);
        
        return false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Vector3 GetGridCursorCenter()
    {
        // Midpoint of the two endpoints. For example, a start at (0,0,0) and an end at (4,2,0)
        // give (2,1,0).
        return (newBuildInfo.startConnection.connection.GetWorldPos()+newBuildInfo.endConnection.connection.GetWorldPos())/2;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Vector3Int GetGridCursorDimensions()
    {
        // The signed difference is converted to integers before the signs are dropped, so the
        // rounding applies to the signed value. The result is the absolute per-axis span.
        var dimensions = (newBuildInfo.startConnection.connection.GetWorldPos() - newBuildInfo.endConnection.connection.GetWorldPos()).ToVector3IntCeil();
        dimensions.x = Mathf.Abs(dimensions.x);
        dimensions.y = Mathf.Abs(dimensions.y);
        dimensions.z = Mathf.Abs(dimensions.z);
        return dimensions;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnRotate()
    {
        UpdateForRotation();
    }

    public override bool canRotate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => true;
    }

    /// <summary>
    /// Special coords are enabled, but UpdateAllSpecialCoords below only clears state, and
    /// auto-orientation coords are off.
    /// </summary>
    public override bool useSpecialCoords
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => true;
    }

    public override bool useAutoOrientationCoords
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CheckSingleCoordInvalid(VoxelManager voxelManager, Vector3Int coord, Vector3 objDimensions)
    {
        // No single coordinate is ever rejected here; whether the cable can be built is decided by
        // CheckBuildIsValid.
        return false;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void UpdateAllSpecialCoords(
        BuilderUI                       builderUi,      ref BuilderUI.CubeMarkerPool specialCubePool,
        Vector3Int                      gridObjPos,     Vector3Int                   objDimensions,
        HashSet<Vector3Int>             invalidCoords)
    {
        // Every call empties the nearby port caches and the caller's invalid set, so no cell is
        // reported invalid.
        _nearbyPortsList.Clear();
        _nearbyPortsLookup.Clear();

        invalidCoords.Clear();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override BuildMachineAction GenerateNetworkData()
    {
        HVCBuildAction buildMachineData = new HVCBuildAction();
        // While the start is still being placed, or the cable fails CheckBuildIsValid, an action
        // with default info is returned.
        if (isPlacingStart || !CheckBuildIsValid(ref newBuildInfo.machineInst.gridInfo))
            return buildMachineData;
        // The chunk ref is reset to the null chunk before the info is sent.
        newBuildInfo.containingChunkRef = ChunkRef.NullChunk;
        buildMachineData.info = newBuildInfo;
        buildMachineData.info.machineDef = cableDef;
        buildMachineData.player = Player.instance.networkedPlayer;
        buildMachineData.info.machineId = cableDef.MACHINE_ID;
        // The cable is anchored at its start port coordinate with rotation 0, whatever rotation
        // the cursor had.
        buildMachineData.info.gridInfo = new GridInfo() { rotationIndex = 0, gridMin = newBuildInfo.startConnection.connection.portCoord };
        
        // The reset assigns a new HvcBuildInfo object, so the action keeps the old one unchanged.
        ResetCableBuilder();
        return buildMachineData;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        // forceBuild is also passed as removeResources, so resources are removed only on forced
        // builds.
        return Build((HvcBuildInfo)buildInfo, forceBuild: forceBuild, removeResources: forceBuild);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Build(HvcBuildInfo buildInfo, bool removeResources, bool forceBuild, HighVoltageCableVisuals logObj=null)
    {
        Debug.Log($"Builiding HOLOGRAM BOI");
        bool success = MachineInstanceDefaultBuilder.Build(
            buildInfo, 
            removeResources: removeResources, 
            out GenericMachineInstanceRef builtRef,
            forceBuild: forceBuild
        );
        if (success)
        {
            ref var builtInst = ref MachineManager.instance.Get<HighVoltageCableInstance>(builtRef);
            builtInst.startConn = buildInfo.startConnection.AsHvcPortConnection();
            builtInst.endConn   = buildInfo.endConnection.AsHvcPortConnection();
        }
        Vector3 startPos = buildInfo.startConnection.connection.GetWorldPos();
        Vector3 endPos   = buildInfo.endConnection.connection.GetWorldPos();
        // Marks the chunks within half the cable length of its midpoint. For example, ends at
        // (0,0,0) and (10,0,0) give a centre of (5,0,0) and a radius of 5.
        MachineManager.instance.modifiedGridChunks.UnionWith(FactorySimManager.GetChunksInRange((startPos + endPos) * 0.5f, Vector3.Distance(startPos, endPos) * 0.5f));
        return success;
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PreBuild()
    {
        // Adds the pending machineInst straight to the machine manager. That instance holds the
        // connections last copied by UpdateMachineData.
        MachineManager.instance.Add<HighVoltageCableInstance, HighVoltageCableDefinition>(newBuildInfo.machineInst);
    }
                
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PostBuild()
    {
        // Shows the invalid hologram and clears the pending cable, so the next placement starts
        // again from the start step.
        UpdatePreBuiltState(newBuildInfo, isPlacingStart, false);
        ResetCableBuilder();
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetCableBuilder()
    {
        // A new object rather than a cleared one, so any earlier reference, such as a sent build
        // action, keeps its data.
        newBuildInfo = new HvcBuildInfo()
        {
            machineInst        = default,
            startConnection    = new MessagableHVCPortConnection(),
            endConnection      = new MessagableHVCPortConnection(),
        };

        isPlacingStart = true;

        UpdateForRotation();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateForRotation()
    {
        // Recomputes the placement matrices from the cursor's current coordinates.
        curGridPlacement.InitMatricesFromCurrentCoords();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetGridDimensions(Transform dimensionsBox)
    {
        HighVoltageCableHologramData newHologram = (HighVoltageCableHologramData)myHolo;
        
        // While the start is being placed, end B follows a point one unit in front of the camera,
        // since transform.forward has unit length. Otherwise B sits on the end connection.
        if (isPlacingStart)
        {
            newHologram.SetAttachPointA(newBuildInfo.startConnection.connection.GetWorldPos());
            newHologram.SetAttachPointB(Player.instance.cam.transform.position+Player.instance.cam.transform.forward);
        }
        else
        {
            newHologram.SetAttachPointA(newBuildInfo.startConnection.connection.GetWorldPos());
            newHologram.SetAttachPointB(newBuildInfo.endConnection.connection.GetWorldPos());
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        HighVoltageCableHologramData newHologram = (HighVoltageCableHologramData)myHolo;
        
        RaycastHit hit = WorldManager.instance.GenerateChunkPreview(10);
        if (isPlacingStart)
        {
            // During start placement the cursor box spans the current connections, which stay at
            // their defaults until a start is set.
            curGridPlacement.size = GetGridCursorDimensions();
            curGridPlacement.worldGridPosition = GetGridCursorCenter();
        }
        else
        {
            // During end placement the start is written back from its own port connection, and the
            // end follows the cursor cell every frame.
            newBuildInfo.SetStartConnection(newBuildInfo.startConnection.AsHvcPortConnection());
            newBuildInfo.SetEndConnection(GetNearbyPortCoordOverlap(), curGridPlacement.rotationIndex);
        }

        // Copies both connections into machineInst, which is what PreBuild adds, and then switches
        // the hologram according to the validity check.
        newBuildInfo.UpdateMachineData();
        UpdatePreBuiltState(newBuildInfo, isPlacingStart, CheckBuildIsValid(ref newBuildInfo.machineInst.gridInfo));
        
        prevCableHologram = myHolo as HighVoltageCableHologramData;

        // Q toggles the preview. If it is set up, Q shows the invalid hologram and clears hasInit;
        // otherwise OnShow resets the whole placement.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            if (hasInit)
            {
                UpdatePreBuiltState(newBuildInfo, isPlacingStart, false);
                hasInit = false;
            }
            else
            {
                OnShow();
            }
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3Int GetNearbyPortCoordOverlap()
    {
        // The "port" coordinate is simply the cursor's grid minimum; no search for nearby ports is
        // made.
        return curGridPlacement.gridMin;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePreBuiltState(HvcBuildInfo buildInfo, bool isPlacingStart, bool validBuild)
    {
        HighVoltageCableHologramData greenTempHologram = (HighVoltageCableHologramData)myHolo;
        HighVoltageCableHologramData redTempHologram = (HighVoltageCableHologramData)invalidHologram;

        // Exactly one of the two holograms is left active. The other one is abandoned, and the
        // active one becomes the player builder's buildable instance.
        hasInit = true;

        if (!validBuild)
        {
            greenTempHologram.AbandonHologramPreview();
            redTempHologram.syncPositionEveryFrame = true;
            redTempHologram.gameObject.SetActive(true);
            Player.instance.builder.SetBuildableInstance(redTempHologram);
        }
        else
        {
            redTempHologram.AbandonHologramPreview();
            greenTempHologram.syncPositionEveryFrame = true;
            greenTempHologram.gameObject.SetActive(true);
            Player.instance.builder.SetBuildableInstance(greenTempHologram);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        // Any start position is accepted. After that, the end must differ from the start, and the
        // start cell must not be in WorldGrid's occupied cells. For example, a start and end both
        // at (3,0,5) give false.
        if (isPlacingStart)
            return true;
        return newBuildInfo.startConnection.connection.portCoord != newBuildInfo.endConnection.connection.portCoord && !WorldGrid.inst.occupiedCells.TryGetValue(newBuildInfo.startConnection.connection.portCoord, out _);
    }
}
