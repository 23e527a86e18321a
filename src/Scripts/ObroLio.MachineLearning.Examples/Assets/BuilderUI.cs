/*
 * Draws the build-mode overlays for the player's current procedural builder. These are grid tiles
 * for each procedural part, an eraser box and post-process for erase mode, dimension and snapping
 * boxes, and four GPU-instanced pools of marker cubes. Init, run from Start or earlier, loads each
 * pool's GPU Instancer data and builds the cell tests. LateUpdate recomputes grid positions and
 * re-caches part cells when the cursor size changes. It then eases the eraser and grid centres and
 * runs UpdateEraserPostProcess and UpdateGrid. Finally it swaps boxes when grid alignment toggles
 * and fills each cube pool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GPUInstancer;
using UnityEngine;

public class BuilderUI : MonoBehaviour
{
    /// <summary>
    /// maxGridHeight also limits the vertical gap that UpdateGrid accepts before showing the block
    /// info panel.
    /// </summary>
    public int GetMaxGridHeight() { return maxGridHeight; }
    public int GetMaxGridRadius() { return maxGridRadius; }

    [SerializeField] GameObject dimensionsBox;
    [SerializeField] GameObject snappingBox;
    [SerializeField] GameObject eraserBox;
    [SerializeField] GameObject extraSnapFeedbackBox;
    [SerializeField] GameObject takeInserterBox;
    [SerializeField] GameObject giveInserterBox;
    [SerializeField] GPUInstancerPrefab clearanceCubeGpuiPrefab;
    [SerializeField] GPUInstancerPrefab invalidCubeGpuiPrefab;
    [SerializeField] GPUInstancerPrefab specialCubeGpuiPrefab;
    [SerializeField] GPUInstancerPrefab inserterIconCubeGpuiPrefab;
    /// <summary>
    /// Four pools of GPU-instanced marker cubes; SetupPool in Init binds each pool to one prefab.
    /// </summary>
    public CubeMarkerPool clearanceCubePool = new();
    public CubeMarkerPool inserterIconCubePool = new();
    public CubeMarkerPool invalidCubePool = new();
    public CubeMarkerPool specialCubePool = new();

    [SerializeField] int maxGridHeight = 16;
    [SerializeField] int maxGridRadius = 16;

    // --------- Inserter ---------

    [Space(10)]
    [SerializeField] List<LineRenderer> giveInserterLineRenderers = new();
    [SerializeField] List<LineRenderer> takeInserterLineRenderers = new();
    [SerializeField] List<Renderer> giveInserter3DIcons;
    [SerializeField] List<Renderer> takeInserter3DIcons;
    [Space(10)]
    [SerializeField] Gradient emptyGradient;
    [SerializeField] Gradient interactGradient;
    [SerializeField] Gradient errorGradient;
    [SerializeField] Material emptyMat;
    [SerializeField] Material interactMat;
    [SerializeField] Material errorMat;
    [Space(10)]
    [SerializeField] EraseModePostProcess eraseModePostProcess;

    /// <summary>
    /// Alignment as seen last frame. It starts false, so the first frame with alignment on swaps
    /// the boxes, while a first frame with alignment off does not.
    /// </summary>
    bool hadGridAlignment;

    // --------- Grid ---------
    public float gridVisibility;
    Vector3 targetGridCenter;
    Vector3 currentGridCenter;
    public int inserterArmLength;
    /// <summary>
    /// Cells flagged as invalid; both the invalid pool and the special pool test cells against this
    /// set.
    /// </summary>
    public HashSet<Vector3Int> currentInvalidCoords = new();

    public bool _hasInit;
    /// <summary>
    /// Applies a set of grid cells to a preloaded GPU Instancer data set. Each existing instance is
    /// shown only if the cell under its first-seen position is in currentCoords. A shown instance
    /// is moved by offset and may receive a rotation value from coordToRotation.
    /// </summary>
    public class CubeMarkerPool
    {
        public GPUI_Manager.DataForGPUI gpuiData;
        public HashSet<Vector3Int> currentCoords = new();
        public Vector3 offset;

        /// <summary>
        /// Per-cell rotation value that is written into the instance's custom float. ClearForFrame
        /// empties this map but leaves currentCoords alone.
        /// </summary>
        public Dictionary<Vector3Int, int> coordToRotation = new();
        public List<Transform> markers = new();
        /// <summary>
        /// Caches each instance's position the first time it is read, so the offset is always
        /// applied to the original position and does not accumulate from frame to frame.
        /// </summary>
        private Dictionary<int, Vector3> basePositions = new();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Transform> GetArrayOf_Local_Rotated(int minCount, int count, out int writeCount)
        {
            // Grows markers to at least max(minCount, count) but never shrinks it, so the returned
            // list may be longer than writeCount.
            while (markers.Count < Mathf.Max(minCount, count))
            {
                markers.Add(new GameObject("CubeMarker").transform);
            }
            writeCount = count;
            return markers;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearForFrame()
        {
            coordToRotation.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupPool(GPUInstancerPrefab prefab)
        {
            // A failure is only logged, with the prefab name; no exception is thrown here.
            if (GPUI_Manager.TryLoadData(prefab, out gpuiData))
            {
            }
            else { Debug.LogError("CubeMarkerPool.SetupPool - failed to setup pool for " + prefab.name); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateValues()
        {
            // Walks every instance in the data set, setting visibility type 0 for instances whose
            // cell is wanted and 1 for the rest.
            for (int i = 0; i < gpuiData.GetTransformDataListCount(); i++)
            {
                if (!basePositions.TryGetValue(i, out Vector3 basePosition))
                {
                    basePosition = gpuiData.GetTransformData(i).position;
                    basePositions[i] = basePosition;
                }
                // Cells are floored from the base position, so (2.7, 0.1, −0.3) becomes (2, 0,
                // −1).
                Vector3Int cubePosition = Vector3Int.FloorToInt(basePosition);
                if (currentCoords.Contains(cubePosition))
                {
                    gpuiData.SetVisiblityTypeValue(i, 0);
                    // The new matrix is the base position plus offset, with the instance's current
                    // rotation and unit scale.
                    var newMat = Matrix4x4.TRS(basePosition + offset,
                        gpuiData.GetTransformData(i).matrix.rotation, Vector3.one);
                    gpuiData.SetTransformDataMatrix(i, newMat);
                    if(coordToRotation.TryGetValue(cubePosition, out int ra))
                        gpuiData.SetCustomDataValueFloat(i, ra);
                }
                else
                {
                    gpuiData.SetVisiblityTypeValue(i, 1);
                }
            }
            // All changes are applied in one batch after the loop.
            gpuiData.ApplyChanges(true);
        }
    }

    /// <summary>
    /// Machine refs under the current parts and their immediate neighbours. They are rebuilt only
    /// when the cursor dimensions change, and _inserterCubeFunc tests against them.
    /// </summary>
    HashSet<GenericMachineInstanceRef> _cachedNeighbors = new();
    public Func<Vector3Int, bool>
        _clearanceFunc,
        _invalidFunc,
        _inserterCubeFunc;

    /// <summary>
    /// Init sets this to (1,1,1), so a 1×1×1 cursor on the first frame does not trigger the
    /// re-cache in LateUpdate.
    /// </summary>
    Vector3Int _lastGridDim;

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnEnable()
    {
        // Does nothing until Init has run. Later re-enables clear the per-cell rotations of all
        // pools and hide the boxes and the erase post-process.
        if (_hasInit == false)
            return;

        if (eraseModePostProcess != null)
            eraseModePostProcess.enabled = false;

        clearanceCubePool.ClearForFrame();
        inserterIconCubePool.ClearForFrame();
        invalidCubePool.ClearForFrame();
        specialCubePool.ClearForFrame();

        eraserBox.SetActive(false);
        takeInserterBox.SetActive(false);
        giveInserterBox.SetActive(false);
        snappingBox.SetActive(false);
        dimensionsBox.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Start()
    {
        // When the local world contains blocks and building is not yet free, bit 0 of the
        // "InventoryProgression60" stat decides. If that bit is 0, the global
        // Constants.buildReqIsFree is set: a stat of 6 (binary 110) sets it, while 7 does not.
        if (TerminalManager.instance.LocalWorldModel.doesContainBlocks == true && Constants.buildReqIsFree == false)
        {
            long invProgressionCheck = GameState.instance.simStats.FindStatByName("InventoryProgression60");

            if ((invProgressionCheck & 0x1) == 0)
                Constants.buildReqIsFree = true;
        }

        Init();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init()
    {
        if (_hasInit == true)
            return;
        // The flag is set before any work, so a repeated call returns at once.
        _hasInit = true;

        dimensionsBox.SetActive(false);
        snappingBox.SetActive(false);
        extraSnapFeedbackBox.SetActive(false);

        clearanceCubePool.SetupPool(clearanceCubeGpuiPrefab);
        invalidCubePool.SetupPool(invalidCubeGpuiPrefab);
        specialCubePool.SetupPool(specialCubeGpuiPrefab);
        inserterIconCubePool.SetupPool(inserterIconCubeGpuiPrefab);

        _lastGridDim = Vector3Int.one;

        // _clearanceFunc matches cells occupied in the world grid. _invalidFunc matches cells in
        // currentInvalidCoords. _inserterCubeFunc matches cells whose machine ref is cached as a
        // part or a neighbour.
        _clearanceFunc = (coord) => {
            return WorldGrid.inst.occupiedCells.ContainsKey(coord);
        };
        _invalidFunc = (coord) => {
            return currentInvalidCoords.Contains(coord);
        };
        _inserterCubeFunc = (coord) => {
            return _cachedNeighbors.Contains(WorldGrid.inst.GetMachineInstanceRefAt(coord));
        };
    }

    /// <summary>
    /// Erase-mode fade from 0 to 1; it rises at 2 per second and falls at 1.5 per second.
    /// </summary>
    float deconstructOn;
    Vector3 targetDeconstructCenter;
    Vector3 currentDeconstructCenter;
    bool deconstructWasOn;
    [MethodImpl(MethodImplOptions.NoInlining)]
    void LateUpdate()
    {
        if (_hasInit == false)
            return;

        ProceduralBuilder pb = Player.instance.builder.CurrentBuilder;
        GridManager gm = Player.instance.grid;
        var self = this;

        // Alignment is forced on when Constants.allowGridDirection is set, whatever the builder
        // supports.
        bool hasGridAlignment = Constants.allowGridDirection || pb.HasGridAlignedMode();

        // Grid positions are recomputed before any of the snapping below uses them.
        gm.CalculateGridPositions(hasGridAlignment);
        Vector3Int flatIntGridDim = GenericWorldState.FloorToInt(pb.GetGridCursorDimensions());

        if (_lastGridDim != flatIntGridDim)
        {
            // These offsets depend only on cursor size and padding. With dimensions (3,2,4) and
            // padding 0.5, the clearance z offset is 5 and the inserter offset is (2, 1.5, 2.5).
            self.clearanceCubePool.offset.z = flatIntGridDim.z + eraseModePostProcess.gridPadding * 2;
            self.inserterIconCubePool.offset = (flatIntGridDim + Vector3.one * eraseModePostProcess.gridPadding * 2) / 2f;
            _lastGridDim = flatIntGridDim;

            // cache the grid positions of the current procedural parts and their neighbors
            self.invalidCubePool.currentCoords.Clear();
            _cachedNeighbors.Clear();
            // Each part with a live renderer adds its snapped cell to the invalid pool, and adds
            // its machine ref and that ref's neighbours to _cachedNeighbors.
            for (int i = 0; i < pb.proceduralParts.Count; i++)
            {
                var item = pb.proceduralParts[i];
                if (item.renderer != null && !item.renderer.Equals(null))
                {
                    // The part position is shifted by 0.687 on each axis and made relative to the
                    // grid before snapping.
                    Vector3Int intPos = Player.instance.grid.NearestPositionClamped((item.partTrs.position - Vector3.one * 0.687f) - Player.instance.grid.transform.position, hasGridAlignment);
                    self.invalidCubePool.currentCoords.Add(intPos);
                    var gmiRef = WorldGrid.inst.GetMachineInstanceRefAt(Player.instance.grid.ToGridPosition(intPos));
                    _cachedNeighbors.Add(gmiRef);
                    _cachedNeighbors.UnionWith(gmiRef.GetImmediateNeighborsUnsafe(WorldGrid.inst));
                }
            }

            // The cursor centre is half its dimensions. Both the target and the current centre
            // jump there, so no easing runs after a size change.
            targetGridCenter = (Vector3)pb.GetGridCursorDimensions() / 2f;
            currentGridCenter = targetGridCenter;
        }


        // The erase post-process is enabled outside erase mode and disabled inside it.
        eraseModePostProcess.enabled = !Player.instance.builder.InEraseMode;
        // The lerp factor is capped at 1, so at 60 fps about a quarter of the remaining gap closes
        // each frame.
        self.gridVisibility = Mathf.Lerp(self.gridVisibility, Player.instance.builder.InEraseMode ? 0.05f : 1f, Mathf.Clamp01(Time.deltaTime * 15f));

        if (Player.instance.builder.InEraseMode)
        {
            // Midpoint of the two deconstruction points plus half a cell on each axis: A (0,0,0)
            // and B (4,2,2) give (2.5, 1.5, 1.5).
            targetDeconstructCenter = pb.deconstructionPointA + ((pb.deconstructionPointB - pb.deconstructionPointA) / 2f) + Vector3.one * 0.5f;

            // On entering erase mode, the eraser centre snaps to the target instead of sliding
            // from its last position.
            if (deconstructWasOn == false)
            {
                deconstructWasOn = true;
                currentDeconstructCenter = targetDeconstructCenter;
            }

            deconstructOn = Mathf.Min(deconstructOn + Time.deltaTime * 2f, 1f);
        }
        else
        {
            deconstructOn = Mathf.Max(deconstructOn - Time.deltaTime * 1.5f, 0f);
            deconstructWasOn = false;
        }

        eraserBox.transform.localScale = pb.deconstructionDimensions;
        // The centre slides at 50 units per second; eraserBox adds another half cell on top of it.
        currentDeconstructCenter = Vector3.MoveTowards(currentDeconstructCenter, targetDeconstructCenter, Time.deltaTime * 50f);
        eraserBox.transform.localPosition = currentDeconstructCenter + Vector3.one * 0.5f;

        // Need to do this so the change in height doesn't show the clearance cubes on 1 frame
        float previousYOffset = self.clearanceCubePool.offset.y;
        var gridDims = pb.GetGridCursorDimensions();
        // Clearance cubes sit half the cursor height down while the extra snap feedback box is
        // shown, and a full height down otherwise: a height of 4 gives −2 or −4.
        self.clearanceCubePool.offset.y = (extraSnapFeedbackBox.activeInHierarchy) == true ? -gridDims.y / 2f : -gridDims.y;
        currentGridCenter = Vector3.MoveTowards(currentGridCenter, targetGridCenter, Time.deltaTime * 50f);

        // The eraser post-process and the grid tiles are updated before the alignment check and
        // before the cube pools are filled.
        UpdateEraserPostProcess();
        UpdateGrid();

        bool gridChanged = false;
        if (hadGridAlignment != hasGridAlignment)
        {
            hadGridAlignment = hasGridAlignment;

            UpdateDimensionsBox(hasGridAlignment);
            UpdateGridModifiers(hasGridAlignment);
            gridChanged = true;            
        }

        // Per-cell rotations in every pool are dropped when the alignment changes.
        if (gridChanged == true)
        {
            clearanceCubePool.ClearForFrame();
            inserterIconCubePool.ClearForFrame();
            invalidCubePool.ClearForFrame();
            specialCubePool.ClearForFrame();            
        }

        Vector3Int gridObjIntPosition = pb.curGridPlacement.gridMin;

        dimensionsBox.transform.localScale = (Vector3)flatIntGridDim + Vector3.one * eraseModePostProcess.gridPadding * 2;

        // The clearance pool receives cells occupied in the world grid; the invalid and special
        // pools both receive cells from currentInvalidCoords.
        UpdateCubes(clearanceCubePool, gridObjIntPosition, _clearanceFunc);
        UpdateCubes(invalidCubePool, gridObjIntPosition, (coord) => { return self.currentInvalidCoords.Contains(coord); });
        UpdateCubes(specialCubePool, gridObjIntPosition, _invalidFunc);

        clearanceCubePool.currentCoords.Clear();
        clearanceCubePool.UpdateValues();

        invalidCubePool.currentCoords.Clear();
        invalidCubePool.UpdateValues();

        specialCubePool.currentCoords.Clear();
        specialCubePool.UpdateValues();

        inserterIconCubePool.currentCoords.Clear();
        inserterIconCubePool.UpdateValues();

        // The y offset changed above is restored at the end of the frame.
        self.clearanceCubePool.offset.y = previousYOffset;
    }

    private void UpdateEraserPostProcess()
    {
        if (_hasInit == false)
            return;

        var pb = Player.instance.builder.CurrentBuilder;
        // Outside erase mode the target is the stored outer-cube start position; in erase mode it
        // is the builder's current aim target.
        var cube = eraseModePostProcess.startPositionOuterCube;
        bool isDeconstruct = Player.instance.builder.InEraseMode;
        if (isDeconstruct)
        {
            cube = pb.currentAimTarget;
        }

        Vector3Int atIntPos = Vector3Int.FloorToInt(Player.instance.grid.transform.position);
        // Steps half a unit back along the player's forward, toward the player, before snapping
        // relative to the floored grid origin.
        Vector3 partIdealPos = (cube - Player.instance.transform.forward / 2f);

        Vector3Int finalIntPos = Player.instance.grid.NearestPositionClamped(partIdealPos - atIntPos, pb.HasGridAlignedMode());

        Vector3 pos = (Vector3)finalIntPos + atIntPos;

        // The two points are sorted per axis, so the first and second positions are the box's
        // minimum and maximum corners whichever point was set first. Both positions also get the
        // grid origin plus 0.475 added.
        var dimensions = Vector3.Max(pb.deconstructionPointA, pb.deconstructionPointB);
        var deconMin = Vector3.Min(pb.deconstructionPointA, pb.deconstructionPointB);
        eraseModePostProcess.secondGridPosition = dimensions + Player.instance.grid.transform.position + Vector3.one * 0.475f;
        eraseModePostProcess.firstGridPosition = deconMin + Player.instance.grid.transform.position + Vector3.one * 0.475f;

        eraseModePostProcess.kElapsedTime += Time.deltaTime;

        // Outside erase mode the target is the stored position itself, so the value only settles.
        // In erase mode, each axis eases toward pos with a smooth time of 1/8 second.
        var target = isDeconstruct ? pos : eraseModePostProcess.storedAndroidPosition;
        float lerp = 1f / 8f;
        eraseModePostProcess.storedAndroidPosition.x = Mathf.SmoothDamp(
            eraseModePostProcess.storedAndroidPosition.x, target.x
            , ref eraseModePostProcess.androidXSmoothDampVelocity, lerp);
        eraseModePostProcess.storedAndroidPosition.y = Mathf.SmoothDamp(
            eraseModePostProcess.storedAndroidPosition.y, target.y
            , ref eraseModePostProcess.androidYSmoothDampVelocity, lerp);
        eraseModePostProcess.storedAndroidPosition.z = Mathf.SmoothDamp(
            eraseModePostProcess.storedAndroidPosition.z, target.z
            , ref eraseModePostProcess.androidZSmoothDampVelocity, lerp);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateGrid()
    {
        if (_hasInit == false)
            return;

        GenericWorldState gws = TerminalManager.instance.LocalWorldModel;
        ProceduralBuilder pb = Player.instance.builder.CurrentBuilder;
        var playerGrid = Player.instance.grid;
        Color gridClear = Settings.instance.gridClear;

        // The cell width comes from the player grid, or from the world grid's cell size when the
        // builder has grid-aligned mode.
        float cfgGridWidth = playerGrid.gridWidth;
        if (pb.HasGridAlignedMode() == true)
        {
            cfgGridWidth = WorldGrid.inst.GetGridCellSizeForGridDimension();
        }

        // A disabled player grid contributes no rotation.
        Quaternion worldGridRotation = playerGrid.enabled ? playerGrid.transform.rotation : Quaternion.identity;

        var flatIntGridDim = GenericWorldState.FloorToInt(pb.GetGridCursorDimensions());

        string showBlocksInGridTag = "show_blocks_in_grid";
        string mMDefaultSession = "global";
        string mMTrueParam = "True";
        // The setting counts as on only when the stored string is exactly "True".
        string showBlocksInGrid = PlayerPrefsGeneralized.GetString(showBlocksInGridTag, mMTrueParam, mMDefaultSession);

        Quaternion hologramRotation = (pb.currentRotation * worldGridRotation);


        AbstractGridRenderer holo = null;
        if (pb.hologram != null)
        {
            // When a hologram exists, its own rotation replaces the builder and grid rotation
            // product.
            hologramRotation = pb.hologram.rotation;
            holo = pb.hologram.GetComponent<AbstractGridRenderer>();
        }

        var currPos = (Vector3)pb.curGridPlacement.gridMin;
        for (int i = 0; i < pb.proceduralParts.Count; i++)
        {
            ProceduralPart item = pb.proceduralParts[i];
            Transform trs = item.partTrs;
            // A part's position is the cursor minimum plus the grid origin, moved back by half the
            // cursor dimensions and forward by the part's grid offset times the cell width, both
            // rotated by the part rotation times the hologram rotation. With identity rotation,
            // dimensions (2,2,2), minimum and origin at zero, offset (1,0,0) and width 1, the
            // result is (0, −1, −1).
            var opR = trs.rotation * hologramRotation;
            Vector3 centerOffset = opR * -flatIntGridDim / 2f;
            var renderer = item.renderer;
            Vector3
                partOffset = opR * item.gridOffset * cfgGridWidth;
            Vector3 gridPos = centerOffset + (currPos + Player.instance.grid.transform.position) + partOffset;

            trs.position = gridPos;

            // A part without a renderer takes one from the game state's renderer pool and keeps
            // it.
            if (renderer == null)
            {
                renderer = GameState.instance.proceduralPartRendererPool.GetObject().transform;
                item.renderer = renderer;
            }

            var grr = renderer.GetComponent<GridRenderer>();

            // While blocks are shown, a part counts as opaque when the hologram's
            // RealIntPosition() differs from gridPos. Without a hologram a part is never opaque,
            // so its renderer is hidden.
            if (showBlocksInGrid == mMTrueParam)
            {
                bool isOpaque = false;
                if (holo != null)
                {
                    holo.canUpdateMaterials = true;

                    isOpaque = holo.RealIntPosition() != gridPos;
                }

                if (isOpaque == false)
                {
                    renderer.gameObject.SetActive(false);
                    // For hidden renderers the tile is set up only at full visibility; for shown
                    // renderers only below full visibility. Shown opaque parts use half the clear
                    // alpha.
                    if (gridVisibility == 1f)
                        grr.Setup(cfgGridWidth, gridPos, GridType.GridTile, true, gridClear.a);
                }
                else
                {
                    renderer.gameObject.SetActive(true);
                    if (gridVisibility < 1f)
                        grr.Setup(cfgGridWidth, gridPos, GridType.GridTile, true, gridClear.a * 0.5f);
                }
            }
            else
            {
                renderer.gameObject.SetActive(true);
                if (gridVisibility < 1f)
                    grr.Setup(cfgGridWidth, gridPos, GridType.GridTile, true, gridClear.a);
            }

            // Layer 22 is set on the renderer and its direct children only, not on deeper
            // descendants.
            renderer.gameObject.layer = 22;

            for (int j = 0; j < renderer.childCount; j++)
            {
                renderer.GetChild(j).gameObject.layer = 22;
            }

            renderer.rotation = playerGrid.transform.rotation;

            // Active renderers blend from the clear alpha toward the highlight alpha as the part's
            // offset grows, reaching it at an offset length of 8 (squared 64). A length of 4 goes
            // a quarter of the way, and Lerp clamps any length beyond 8. Inactive renderers use
            // the highlight alpha.
            var alpha = renderer.gameObject.activeInHierarchy ? Mathf.Lerp(gridClear.a, Settings.instance.gridBuildHighlighted.a, partOffset.sqrMagnitude / 64f) : Settings.instance.gridBuildHighlighted.a;

            grr.UpdateMatColorDictAlpha(alpha);

            // Only the first part drives the block info panel.
            if (i == 0)
            {
                var delta = (gridPos - currPos - Player.instance.grid.transform.position).sqrMagnitude;
                // The panel shows only when the first part is at least 8 units from its unshifted
                // position and the rounded vertical gap is less than maxGridHeight; otherwise it
                // is hidden.
                if (delta >= 64f)
                {
                    Vector3 offsetStandardGridPosition = currPos + Player.instance.grid.transform.position;
                    int yDiff = Mathf.RoundToInt(offsetStandardGridPosition.y) - Mathf.RoundToInt(gridPos.y);
                    if (Mathf.Abs(yDiff) < maxGridHeight)
                    {
                        // Erasing is allowed only when the first part's floored cell is in the
                        // invalid pool's cells and the cursor minimum is not zero.
                        gws.canEraseThisFrame = false;

                        if (invalidCubePool.currentCoords.Contains(Vector3Int.FloorToInt(gridPos)) == true)
                        {
                            gws.canEraseThisFrame = true;
                            if (currPos == Vector3.zero)
                                gws.canEraseThisFrame = false;
                        }



                        pb.blockInfoPanel.gameObject.SetActive(true);

                        pb.blockInfoPanel.blockImage.enabled = false;

                        pb.blockInfoPanel.blockImage.transform.localScale = Vector3.one * 1.5f;
                        pb.blockInfoPanel.blockImage.enabled = false;
                        // When erasable, the panel shows a larger icon and the deconstruct title.
                        // Otherwise the icon shows the builder's sprite only when no valid machine
                        // is at the cell, and the title is the builder's localized name.
                        if (gws.canEraseThisFrame == true)
                        {
                            pb.blockInfoPanel.blockImage.transform.localScale = Vector3.one * 2f;
                            pb.blockInfoPanel.blockImage.enabled = true;

                            pb.blockInfoPanel.blockNameText.text = "BlockInfoPanel_DeconstructTitle".Loc() + ": ";
                        }
                        else
                        {
                            if (WorldGrid.inst.GetMachineInstanceRefAt(GenericWorldState.FloorToInt(gridPos)).IsValid() == true)
                            {
                                pb.blockInfoPanel.blockImage.enabled = false;
                            }
                            else
                            {
                                pb.blockInfoPanel.blockImage.sprite = pb.curBuilderInfo.sprite;
                                pb.blockInfoPanel.blockImage.enabled = true;
                            }

                            pb.blockInfoPanel.blockNameText.text = pb.curBuilderInfo.rawName.Loc();
                        }

                        // Shows the raw float coordinates without formatting.
                        pb.blockInfoPanel.blockInfoText.text = "(" + gridPos.x + "," + gridPos.y + "," + gridPos.z + ")";
                    }
                    else
                    {
                        pb.blockInfoPanel.gameObject.SetActive(false);
                    }
                }
                else
                {
                    pb.blockInfoPanel.gameObject.SetActive(false);
                }
            }
        }

        // inserter stuff
        var counter = 0;

        #region inserter interact
        bool hasCurrentPosition = pb.hologram != null && pb.hologram.gameObject.activeInHierarchy;

        void HandleInserterProcess(List<LineRenderer> lineRenderers)
        {
            for (int i = 0; i < lineRenderers.Count; i++)
            {
                var lineRenderer = lineRenderers[i];
                lineRenderer.enabled = false;
            }
        }


        // With no active hologram, every line renderer is turned off first.
        if(hasCurrentPosition == false)
        {
            HandleInserterProcess(giveInserterLineRenderers);
            HandleInserterProcess(takeInserterLineRenderers);
        }

        // Uses the give list's count to index the take lines and both icon lists, so each of those
        // lists must be at least that long.
        while(counter < giveInserterLineRenderers.Count)
        {
            giveInserterLineRenderers[counter].enabled = false;
            takeInserterLineRenderers[counter].enabled = false;
            giveInserter3DIcons[counter].enabled = false;
            takeInserter3DIcons[counter].enabled = false;
            counter++;
        }
        #endregion
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateCubes(CubeMarkerPool pool, Vector3Int gridObjIntPosition, Func<Vector3Int, bool> func)
    {
        if (_hasInit == false)
            return;

        var pb = Player.instance.builder.CurrentBuilder;

        float animationOffset = 0.1f;

        var mainPos = Vector3Int.FloorToInt(Player.instance.grid.transform.position);

        // Inverse of MachineManager.OctopusRotationCache for the builder's current rotation; it
        // maps cells back into the builder's unrotated frame before the test.
        var orCache = Quaternion.Inverse(MachineManager.OctopusRotationCache(pb.currentRotation));
        // Scans 150 × 16 × 16 = 38,400 offsets, all with negative counters. Each flat index
        // i·blocksPerBand + j·16 + k becomes a cell through GameState.GetOffsetPos.
        for (int i = -150; i < 0; i++)
        {
            for (int j = -16; j < 0; j++)
            {
                for (int k = -16; k < 0; k++)
                {
                    int fullValue = i * GameState.blocksPerBand + j * 16 + k;
                    var delta = mainPos + GameState.GetOffsetPos(fullValue);
                    var iPos = delta;
                    var hologramPosition = pb.transform.position - Player.instance.transform.position;

                    // The tested cell is the offset cell made relative to the grid origin and the
                    // floored hologram offset, then rotated back and rounded.
                    Vector3Int iPos00 = Vector3Int.RoundToInt(orCache * (iPos
                        - mainPos
                        - Vector3Int.FloorToInt(hologramPosition)));

                    if (func(iPos00) == true)
                    {
                        // Cells that pass are snapped to the player grid, and the pool offset is
                        // added afterwards.
                        Vector3 finalPosition = delta - pb.transform.position + Player.instance.grid.transform.position;

                        Vector3 snappedToGrid
                            = Player.instance.grid.NearestPositionClamped(finalPosition - Player.instance.grid.transform.position, pb.HasGridAlignedMode());

                        finalPosition = snappedToGrid + Player.instance.grid.transform.position;

                        // Placement needs at least one part, whose renderer scale defines the
                        // bounds box. The box's y is the scale's z minus twice the padding, and
                        // its z is the scale's y.
                        if(pb.proceduralParts.Count > 0)
                        {
                            var box = new Vector3(pb.proceduralParts[0].renderer.localScale.x, pb.proceduralParts[0].renderer.localScale.z - eraseModePostProcess.gridPadding * 2f, pb.proceduralParts[0].renderer.localScale.y);
                            Vector3 origin = Player.instance.grid.ToGridPosition(Player.instance.grid.transform.position) + box / 2f;

                            Vector3 finalPosition00 = finalPosition + pool.offset;

                            var mL = box.x;
                            // Parts wider or deeper than one cell move back by half their rotated
                            // extent on that axis. They move back another 0.1 when the pallet
                            // dimension on that axis % 0.2 is exactly 0.
                            if (mL > 1f)
                            {
                                if (Player.instance.grid.palletDimension.x % 0.2f == 0f)
                                    finalPosition00.x -= 0.1f;

                                finalPosition00.x -= (pb.proceduralParts[0].renderer.rotation * Vector3.right * pb.proceduralParts[0].renderer.localScale.x / 2f).x;
                            }

                            var mD = box.z;
                            if (mD > 1f)
                            {
                                if (Player.instance.grid.palletDimension.z % 0.2f == 0f)
                                    finalPosition00.z -= 0.1f;

                                finalPosition00.z -= (pb.proceduralParts[0].renderer.rotation * Vector3.forward * pb.proceduralParts[0].renderer.localScale.z / 2f).z;
                            }

                            // Bounds are tested with the position lowered by 0.1 per unit of the
                            // cell's height above the grid origin, so a cell 3 units up is lowered
                            // by 0.3.
                            bool withinBounds =
                                Player.instance.grid.IsInBounds(
                                    (finalPosition00 - animationOffset * Vector3.up * (iPos.y - mainPos.y))
                                    , origin, box);

                            if (withinBounds)
                            {
                                pool.currentCoords.Add(GenericWorldState.FloorToInt(finalPosition00));
                                // Rotation is stored in quarter turns: a yaw of 90 gives −1 and
                                // 270 gives −3. A later write to the same cell replaces an earlier
                                // one.
                                pool.coordToRotation[Vector3Int.FloorToInt(finalPosition00)] = Mathf.RoundToInt(-pb.currentRotation.eulerAngles.y / 90f);
                            }
                        }
                    }
                }
            }
        }

        // Pushes this pool's cells to the GPU data.
        pool.UpdateValues();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void UpdateGridModifiers(bool hasGridAlignment)
    {
        // The player grid object is hidden while alignment is on, and the clearance pool is
        // refilled with every occupied world cell.
        Player.instance.grid.gameObject.SetActive(!hasGridAlignment);
        clearanceCubePool.currentCoords.Clear();
        foreach (var item in WorldGrid.inst.occupiedCells)
        {
            clearanceCubePool.currentCoords.Add(item.Key);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetValidInserterPosition(Vector3Int currentIntPosition)
    {
        return Player.instance.builder.CurrentBuilder.GetValidInserterPosition(currentIntPosition);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateDimensionsBox(bool hasGridAlignment)
    {
        dimensionsBox.SetActive(hasGridAlignment);
        snappingBox.SetActive(!hasGridAlignment);

        extraSnapFeedbackBox.SetActive(hasGridAlignment);

        // The builder's shadow-cast ignore list is reset to hold only the box that is now active
        // in the hierarchy. If this object is itself inactive, activeInHierarchy is false and the
        // snapping box is chosen.
        var ig = Player.instance.builder.CurrentBuilder.ignoreShadowCasts;
        ig.Clear();
        if(dimensionsBox.activeInHierarchy == true)
        {
            ig.Add(dimensionsBox);
        }
        else
        {
            ig.Add(snappingBox);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGiveInserterMats(Gradient g, Material m)
    {
        // Every give line gets the same gradient and material; SetTakeInserterMats does the same
        // for the take lines.
        for (int i = 0; i < giveInserterLineRenderers.Count; i++)
        {
            LineRenderer lineRenderer = giveInserterLineRenderers[i];
            lineRenderer.colorGradient = g;
            lineRenderer.material = m;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetTakeInserterMats(Gradient g, Material m)
    {
        for (int i = 0; i < takeInserterLineRenderers.Count; i++)
        {
            LineRenderer lineRenderer = takeInserterLineRenderers[i];
            lineRenderer.colorGradient = g;
            lineRenderer.material = m;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Transform GetNewSpecialMarker(ref CubeMarkerPool pool)
    {
        // The marker is parented to this object without keeping its world position, and is added
        // to the given pool's markers.
        var marker = new GameObject("SpecialMarker").transform;
        marker.SetParent(transform, false);
        pool.markers.Add(marker);
        return marker;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateEraserBox()
    {
        var pb = Player.instance.builder.CurrentBuilder;
        // Shows the eraser box only while erase mode is off.
        eraserBox.SetActive(!Player.instance.builder.InEraseMode);
    }
}
