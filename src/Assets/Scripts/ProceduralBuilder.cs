using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using FMODUnity;
using static BuilderInfo;

/// <summary>
/// Base for client-side & server-side objects which are built or placed using the builder arm visuals, or are related to that 
/// powering a given build hologram/ghost.
/// </summary>
public abstract partial class ProceduralBuilder : MonoBehaviour
{
    public bool recentlyBuilt; //Used for resource costs relative to surroundings (see also Player.lastBuildOrReplaceTime)

    public MachineBasedLogisticsObject myVisuals; //Representation logic that ties to the typical procedural building loop
    public BuilderInfo curBuilderInfo;

    public GridInfo myNewGridInfo; //Required info to build the new object from SOMEWHERE, hitting myNewGridInfo.info.OnPlace etc later.

    public StreamedHologramData myHolo; //Streamed hologram for build visuals

    public Func<Vector3Int, bool> _CheckSingleCoordSpecialDelegate;

    public int currentVariationIndex;

    public const bool showExtraSnapFeedback = false;

    /// <summary>
    /// Where/how to orient the new part being built in auto-orientation mode
    /// </summary>
    public Dictionary<Vector3Int, AutoOrientationDirection> currentAutoOrientationCoords;

    /// <summary>
    /// Run a build attempt
    /// </summary>
    public abstract bool OnBuildPress();

    /// <summary>
    /// Update the build preview
    /// </summary>
    public virtual void OnUpdate() { }

    /// <summary>
    /// Clear out any current build operations
    /// </summary>
    public abstract void OnReset();



    /// <summary>
    /// Check if the current build location is valid for whatever resource costs etc necessary to be able to build the thing!
    /// </summary>
    public abstract bool CheckBuildIsValid(ref GridInfo gridInfo);

    /// <summary>
    /// These forward to myVisuals, so it must be assigned before any of them is read.
    /// </summary>
    public bool hasCastHit => myVisuals.hasCastHit;
    public bool smartSnapEnabled => myVisuals.smartSnapEnabled;

    public RaycastHit currentAimHit => myVisuals.currentAimHit;
    public Vector3 currentAimDir => myVisuals.currentAimDir;
    public Vector3 currentAimOrigin => myVisuals.currentAimOrigin;

    /// <summary>
    /// Rounding uses Mathf.RoundToInt, which rounds halves to even. For example 3 units with a 1.5
    /// multiplier gives 4.5, which becomes 4, while 5 units gives 7.5, which becomes 8.
    /// </summary>
    public virtual int currentNumUnits {
        get {
            //The number of units of resources required to build the item
            return Mathf.RoundToInt(curBuilderInfo.units * (recentlyBuilt ? GameSettings.GetSettingFloat(FloatSettingsEnum.ConsecutivePlacementCostMultiplier) : 1.0f));
        }
    }


    //target (where the gun aims at)
    public Vector3 currentAimTarget => myVisuals.currentAimTarget;
    public Quaternion currentRotation => curGridPlacement.orientation;
    public int currentYawRotation => curGridPlacement.yawRotation;//this is a byte, contains orientation rotation rounded clockwise
    public PlayerBuilder.Perspective currentPerspective { get => myVisuals.currentPerspective; set => myVisuals.currentPerspective = value; }
    public virtual bool allowSnapping => myVisuals.allowSnapping;
    public virtual bool canRotate => myVisuals.canRotate;
    public virtual bool hasVariations => true;
    public virtual bool needsSnapRaycasts => true;

    public virtual void SetGridDimensions(Transform dimensionsBox) { }
    public virtual bool HasSufficientResources() { return true; } //Checks for user resources (Voxos!)
    public virtual Vector3 GetGridCursorCenter() { return this.currentAimTarget; }

    /// <summary>
    /// Returns true if building was successful
    /// </summary>
    public virtual bool OnBuildHold() { return false; }

    /// <summary>
    /// Returns true if building was successful
    /// </summary>
    public virtual bool OnBuildRelease() { return false; }

    /// <summary>
    /// Returns true if cancel was successful
    /// </summary>
    public virtual bool OnCancel() { return false; }

    public virtual void OnRotate() { }

    public virtual void OnSwapVariationPress() { }
    public virtual void OnToggleReplacementModePress() { }
    
    public virtual void OnShow() { }

    public void ChangeVariant(int change) {
        if(!hasVariations)
        {
            SetVariationIndex(0);
            return;
        }

        // Clamped to 1 so the modulo never divides by zero. With no variant unlocked the index
        // always lands on 0.
        int varCount = Mathf.Max(1, this.GetMaxValidVariantCount());
        // C# % keeps the sign of the dividend. With 3 variants, index 0 and change -1 give -1, and
        // the next step corrects it to 2.
        int newIndex = ((this.currentVariationIndex + change) % varCount);
        if (newIndex < 0)
            newIndex += varCount;
        SetVariationIndex(newIndex);
    }

    public virtual void SetVariationIndex(int variationIndex) {
        this.currentVariationIndex = variationIndex;
    }

    public virtual void CreateNewInstance(BuilderInfo newType) {
        curBuilderInfo = newType;
        PlayerBuilder.TryStartBuilderHover(); //This is handled by weird stuff. Trying to take care of it here.
    }

    /// <summary>
    /// The hologram is not destroyed here. It is only flagged so the GPUI streaming despawns it
    /// later.
    /// </summary>
    public virtual void CleanupInstance(ref StreamedHologramData oldHolo) {
        if(oldHolo != null) {
            oldHolo.state = StreamedHologramData.SpawnState.WaitingForDespawnGPUI;
        }
    }

    /// <summary>
    /// Unlike CleanupInstance, this does not check for null, so curHolo must be set.
    /// </summary>
    public virtual void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo) {
        curHolo.visible = shouldShow;
    }

    public virtual bool CheckSingleCoordInvalid(VoxelManager voxelManager, Vector3Int coord, Vector3 objDimensions) {
        return voxelManager.IsAnyCorner_SetTrue(coord, objDimensions);
    }


    //The following methods are primarily for display of the 'invalid cells' when building machines (i.e., the yellow xes)
    //However, they are also effective even bulldozer mode, so cells marked as invalid won't actually bulldoze.
    public virtual bool useSpecialCoords => false;
    /// <summary>
    /// The base only stores a delegate. The delegate holds the invalidCoords set itself, so later
    /// edits to that set are seen when it runs.
    /// </summary>
    public virtual void UpdateAllSpecialCoords(BuilderUI builderUi, ref BuilderUI.CubeMarkerPool specialCubePool, Vector3Int gridObjIntPosition, Vector3Int objDimensions, HashSet<Vector3Int> invalidCoords) {
        _CheckSingleCoordSpecialDelegate = (Vector3Int currentIntPosition) => CheckSingleCoordSpecial(currentIntPosition, objDimensions, invalidCoords);
    }
    public virtual bool CheckSingleCoordSpecial(Vector3Int coord, Vector3 objDimensions, HashSet<Vector3Int> invalidCoords) { return false; }
    public virtual void FilterSpecialCoords(HashSet<Vector3Int> specialCoords, in Vector3Int objDimensions) { }

    public virtual bool useAutoOrientationCoords => false;
    public virtual void UpdateAutoOrientationCoords() { }
    /// <summary>
    /// Runs only when useAutoOrientationCoords is true, and currentAutoOrientationCoords must exist
    /// then. A coord already in the dictionary gets None, because FindBestDirectionAt returns None
    /// for known coords.
    /// </summary>
    public virtual void UpdateAutoOrientationCoords(HashSet<Vector3Int> coordsToUpdate) 
    {
        if (useAutoOrientationCoords)
        {
            foreach(var coord in coordsToUpdate)
            {
                currentAutoOrientationCoords[coord] = FindBestDirectionAt(coord);
            }
        }
    }
    /// <summary>
    /// The X pair is tested before the Z pair, so a side neighbour wins over front or back. A pair
    /// is skipped if either of its neighbours is already recorded. Within a pair, right is tested
    /// before left and back before forward.
    /// </summary>
    public virtual AutoOrientationDirection FindBestDirectionAt(Vector3Int coord) 
    {
        //Already examined by both pairs!
        if (currentAutoOrientationCoords.ContainsKey(coord))
            return AutoOrientationDirection.None;

        Vector3Int leftCoord = coord + new Vector3Int(-1, 0, 0);
        Vector3Int rightCoord = coord + new Vector3Int(1, 0, 0);
        Vector3Int forwardCoord = coord + new Vector3Int(0, 0, -1);
        Vector3Int backCoord = coord + new Vector3Int(0, 0, 1);

        if (!currentAutoOrientationCoords.ContainsKey(leftCoord) && !currentAutoOrientationCoords.ContainsKey(rightCoord))
        {
            if (VoxelManager.instance.HasAnyVoxelNominal(rightCoord)) return AutoOrientationDirection.Right; //Left is clear, prefer it.
            else if (VoxelManager.instance.HasAnyVoxelNominal(leftCoord)) return AutoOrientationDirection.Left; //Right is clear, prefer it.
        }
        if (!currentAutoOrientationCoords.ContainsKey(forwardCoord) && !currentAutoOrientationCoords.ContainsKey(backCoord))
        {
            if (VoxelManager.instance.HasAnyVoxelNominal(backCoord)) return AutoOrientationDirection.Back; //Forward clear, prefer it.
            else if (VoxelManager.instance.HasAnyVoxelNominal(forwardCoord)) return AutoOrientationDirection.Forward; //Backward cleark prefer it.
        }

        return AutoOrientationDirection.None;
    }

    /// <summary>
    /// Builds a new dictionary without the None entries and rebinds the ref. The old dictionary
    /// object is untouched, so other references to it still hold None entries.
    /// </summary>
    public virtual void FilterAutoOrientationCoords(ref Dictionary<Vector3Int, AutoOrientationDirection> autoOrientationDirections) {
        var initialCoords = new Dictionary<Vector3Int, AutoOrientationDirection>(autoOrientationDirections);
        Dictionary<Vector3Int, AutoOrientationDirection> validCoords = new Dictionary<Vector3Int, AutoOrientationDirection>();

        foreach ((Vector3Int coord, AutoOrientationDirection direction) in initialCoords) {
            if (direction != AutoOrientationDirection.None)
                validCoords.Add(coord, direction);
        }

        autoOrientationDirections = validCoords;
    }

    public AutoOrientationDirection GetAutoOrientationDirection(Vector3Int coord) {
        //Overload for finding if AO exists at an unknown spot
        return currentAutoOrientationCoords.GetValueOrDefault(coord, AutoOrientationDirection.None);
    }

    /// <summary>
    /// The box is inclusive on every axis. x changes fastest, then z, then y, so the first hit with
    /// the lowest y, then z, then x is returned. If min is above max on any axis, the result is
    /// None.
    /// </summary>
    public AutoOrientationDirection GetAutoOrientationDirection(Vector3Int minCoord, Vector3Int maxCoord) {
        //Overload for find if there's any AO between two points.  Used specifically for conveyors.
        Vector3Int currentCoord = minCoord;
        while (currentCoord.y <= maxCoord.y)
        {
            currentCoord.z = minCoord.z;
            while (currentCoord.z <= maxCoord.z)
            {
                currentCoord.x = minCoord.x;
                while (currentCoord.x <= maxCoord.x)
                {
                    if (currentAutoOrientationCoords.ContainsKey(currentCoord)) {
                        return currentAutoOrientationCoords[currentCoord];
                    }
                    currentCoord.x++;
                }
                currentCoord.z++;
            }
            currentCoord.y++;
        }
        return AutoOrientationDirection.None;
    }
    
    /// <summary>
    /// If we should show some feedback on whether or not we are in a snapping position
    /// </summary>
    public virtual void SetSnapFeedback(Transform snapBox) { }

    /// <summary>
    /// If we're in an aligned position with a port, send back the port index, the number of tubes we need to build, and the aligned machine type
    /// If we're not, return -1
    /// </summary>
    public virtual bool IsAlignedWithAxlePort(out int portIndex, out int extensionLength, out MachineTypeEnum machineType, Func<GenericMachineInstanceRef,int,bool> validMachineToCheck = null) {
        // These are the "not aligned" results. Callers must check the return value before using
        // the outs.
        portIndex = -1;
        extensionLength = 1;
        machineType = MachineTypeEnum.AxleCoupler;
        return false;
    }

    /// <summary>
    /// Only checks and never spends anything. It needs a buildable region (index other than -1) and
    /// sinking material equal to twice the depth, so a depth of 3 requires 6 units.
    /// </summary>
    public bool CanSinkIntoTerrain(Vector3Int minInt) {
        Player p = Player.instance;

        bool sinkableToGround = false;

        bool inBuildableRegion = RegionManager.main.GetBuildableRegionIndex(minInt) != -1;

        //Check if player isn't about to build an object above ground
        if (inBuildableRegion && p.inventory.HasResources(ResourceTypeEnum.SinkingMaterial, MachineInfoGeneral.CalculateDepthToTerrain(minInt) * 2)) {
            sinkableToGround = true;
        }

        return sinkableToGround;
    }

    /// <summary>
    /// None must stay 0, since it is the enum's default value.
    /// </summary>
    public enum AutoOrientationDirection
    {
        None = 0,
        Left = 1,
        Right = 2,
        Forward = 3,
        Back = 4
    }

    public HologramPreviewManager hologramManager;

    /// <summary>
    /// Returned by ref, so writes through curGridPlacement change whatever storage an override
    /// points at.
    /// </summary>
    public virtual ref GridInfo curGridPlacement => ref myNewGridInfo;

    public virtual Vector3Int GetGridCursorDimensions() { return curGridPlacement.size; }

    public virtual BuildMachineAction GenerateNetworkData() { return null; }

    public virtual bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild) { return false; }

    public BlockInfoPanel blockInfoPanel;
    public List<ProceduralPart> proceduralParts = new List<ProceduralPart>();
    public Transform hologram;
    public Vector3 deconstructionPointA;
    public Vector3 deconstructionPointB;
    /// <summary>
    /// Gives the inclusive size in cells, whatever the order of the two points. A(0,0,0) and
    /// B(2,0,1) give (3,1,2).
    /// </summary>
    public Vector3 deconstructionDimensions => Vector3.Max(deconstructionPointA, deconstructionPointB) - Vector3.Min(deconstructionPointA, deconstructionPointB) + Vector3.one;
    public List<GameObject> ignoreShadowCasts = new List<GameObject>();

    /// <summary>
    /// By default, grid-aligned mode is available exactly when snapping is off.
    /// </summary>
    public virtual bool HasGridAlignedMode() { return !allowSnapping; }

    public virtual bool GetValidInserterPosition(Vector3Int coord) { return !WorldGrid.inst.occupiedCells.ContainsKey(coord); }

    /// <summary>
    /// A null hologram does nothing. isInteractable is only ever raised here and never cleared, so
    /// callers must reset it before each pass.
    /// </summary>
    public void DrawHologramVisPackageOrStructPkg(StreamedHologramData curHolo, bool shouldShow, ref bool isInteractable) {
        if (curHolo == null)
            return;
        curHolo.SetVisible(shouldShow && curHolo.visible);
        curHolo.SyncHologramTransform();
        isInteractable |= curHolo.visible && curHolo.go != null;
    }

    /// <summary>
    /// Counts unlocked variants among 0..numVariations-1. The result is 0 when none are unlocked.
    /// </summary>
    public int GetMaxValidVariantCount() {
        int count = 0;
        for (int i = 0; i < curBuilderInfo.numVariations; i++) {
            if (TechTreeState.instance.IsVariantAvailable(curBuilderInfo, i))
                count++;
        }
        return count;
    }

    /// <summary>
    /// size is read after InitGridInfo, so it reflects the definition's initialisation and not the
    /// incoming gridInfo.
    /// </summary>
    public static void BuildBasic<T>(T definition, GridInfo gridInfo, out Vector3Int size, out GridInfo spawn) where T : BuilderInfo {
        spawn = gridInfo;
        definition.InitGridInfo(ref spawn);
        size = spawn.size;
    }
}
