/*
 * Drives placement of a vertical run of stairs. OnUpdate follows the start corner from the grid
 * placement until end-point tracking is on; after that it refreshes the holograms, derives the
 * drag offset from the end point, checks buildability and draws the previews. OnBuildPress and
 * BuildFromNetworkData both go through the static Build, which checks every entry and then places
 * one stair per unit of vertical drag, with PreBuild and PostBuild around the placement. Snapping
 * to a neighbouring stairs sets the yaw and flags that snap point as used until OnReset clears the
 * flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StairsBuilder : ProceduralBuilder
{
    /// <summary>
    /// The placement being edited; entries[0] supplies the machine type and build rotation used by
    /// the preview, the checks and the build.
    /// </summary>
    public StairsBuildInfo stairsBuildInfo = new StairsBuildInfo();
    /// <summary>
    /// Set every OnUpdate from the first entry's resource check and CheckCanBuildStairs;
    /// OnBuildPress refuses to build while it is false.
    /// </summary>
    public bool canBuildHere;
    
    [SerializeField]
    [SnapLayer]
    public string floorSnapLayer;
    [SerializeField]
    [SnapLayer]
    public string stairSnapLayer;
    
    [Space(10f)]
    public readonly List<StreamedHologramData> stairHolograms = new List<StreamedHologramData>();

    /// <summary>
    /// Number of pooled holograms currently visible, kept in step by SetHologramCount.
    /// </summary>
    public int numActiveHolograms = 0;
    public Vector3 startPoint;
    public Vector3 endPoint;
    /// <summary>
    /// Yaw index; UpdateEndPoint copies it from the player builder and then turns it by two quarter
    /// turns, and a snap overwrites it.
    /// </summary>
    public int myCurrentYawRotation;
    public PlayerBuilder.Perspective myCurrentPerspective;
    /// <summary>
    /// False while the start corner still follows the aim; Reassemble switches it on and
    /// UpdateEndPoint sets it from whether the drag is usable.
    /// </summary>
    public bool useEndPoint = false;

    public readonly HashSet<string> layerFilters = new HashSet<string>();
    /// <summary>
    /// The stairs machine and snap index last flagged as snapped, kept so OnReset can clear exactly
    /// that flag.
    /// </summary>
    public GenericMachineInstanceRef lastSnapMachine;
    public int lastSnapIndex;
    
    /// <summary>
    /// One stair per grid step of vertical drag, counting the start cell: a dragDiff.y of -3 gives
    /// 4 units.
    /// </summary>
    public override int currentNumUnits => Mathf.Abs(stairsBuildInfo.dragDiff.y) + 1;

    public override bool allowSnapping => true;
    public override bool needsSnapRaycasts => true;

    public override bool canRotate => true;

    public void OnEnable()
    {
        
        // A HashSet ignores repeats, so enabling the component again still leaves only these two
        // layer names.
        layerFilters.Add(floorSnapLayer);
        layerFilters.Add(stairSnapLayer);
    }

    public override void OnReset()
    {
        SetHologramCount(0);
        canBuildHere = false;
        // Clear the snap flag that the snap callback in CheckCanBuildStairs set on the
        // neighbouring stairs, then forget that neighbour.
        if (lastSnapMachine.IsValid())
        {
            lastSnapMachine.builderInfo.SetSnapPointState(lastSnapMachine, lastSnapIndex, false);
        }
        lastSnapMachine = GenericMachineInstanceRef.INVALID_REFERENCE;
    }

    /// <summary>
    /// Shows or hides pooled holograms so that the first count are visible. Going from 2 to 5 shows
    /// indices 2, 3 and 4, creating them through GetVisualPackageForClone when the pool is shorter,
    /// and gives them the preview material; going from 5 to 2 hides indices 2, 3 and 4. An equal
    /// count only stores the number.
    /// </summary>
    public void SetHologramCount(int count)
    {
        if (count > numActiveHolograms)
        {
            for (int i = numActiveHolograms; i < count; ++i)
            {
                // GetVisualPackageForClone runs first so that stairHolograms[i] below is in range.
                var curPkg = GetVisualPackageForClone(i);
                var curStream = stairHolograms[i];
                curPkg.SetVisible(true);
                var myHolo = curStream;
                myHolo.materialType = StreamedHologramData.MaterialType.Preview;
                stairHolograms[i] = myHolo;
            }
        }
        else if (count < numActiveHolograms)
        {
            for (int i = count; i < numActiveHolograms; ++i)
            {
                var curStream = stairHolograms[i];
                var curPkg = curStream;
                curPkg.SetVisible(false);
            }
        }

        numActiveHolograms = count;
    }

    public override void CreateNewInstance(BuilderInfo newType)
    {
        curBuilderInfo = newType;
        // A new placement starts with one entry of the chosen machine type; the other fields take
        // their defaults.
        stairsBuildInfo = new StairsBuildInfo { entries = { new BuildData { machineType = newType.GetInstanceType() } } };
        // The entry's visual offset size becomes the player builder's _snapBoximensions.
        Player.instance.builder._snapBoximensions = stairsBuildInfo.entries[0].visualOffsetSize;
    }

    /// <summary>
    /// Moves each of the first currentNumUnits previews to GetPos(i). Previews whose `to` is set
    /// are also turned to entries[0].buildRot quarter turns about Y, so a buildRot of 3 gives 270
    /// degrees; the others only take the position and resync their transform.
    /// </summary>
    public void RefreshHolograms()
    {
        var camTraPos = Player.instance.cam.transform.position;
        for (int i = 0; i < currentNumUnits; ++i)
        {
            var curHolo = GetVisualPackageForClone(i);
            var myPos = GetPos(i);
            if (curHolo.to != null)
            {
                curHolo.rotation = Quaternion.Euler(0f, stairsBuildInfo.entries[0].buildRot * 90f, 0f);
                curHolo.SetTransform(myPos, curHolo.rotation);
            }
            else
            {
                curHolo.position = myPos;
                curHolo.SyncHologramTransform();
            }
        }
    }

    public override bool OnBuildPress()
    {
        if (!canBuildHere)
            return false;
        
        // A local build takes resources and is not forced.
        Build(stairsBuildInfo, true, false);

        return true;
    }

    public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
        bool tempInteractable = false;
        base.UpdatePlaceableInstanceVisibility(shouldShow, info, ref curHolo);
        DrawHologramVisPackageOrStructPkg(curHolo, shouldShow, ref tempInteractable);
    }

    /// <summary>
    /// Packs a clone of the current placement into a network action, so later edits here do not
    /// change what is sent. The start corner and the current yaw (the value already turned by
    /// UpdateEndPoint) go through a NetworkBuildableData and are written into the clone.
    /// </summary>
    public override BuildMachineAction GenerateNetworkData()
    {
        var newBuildableData = new NetworkBuildableData(stairsBuildInfo.startCorner, myCurrentYawRotation);
        var retval = new StairsBuildAction { info = (StairsBuildInfo) stairsBuildInfo.Clone() };
        retval.info.startCorner = newBuildableData.startCorner;
        retval.info.rotation = newBuildableData.yawRotation;
        return retval;
    }

    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        // Builds received over the network take no resources; forceBuild is passed on to the entry
        // checks and to each machine placement.
        bool retval = Build(buildInfo as StairsBuildInfo, false, forceBuild);
        return retval;
    }
    
    /// <summary>
    /// Builds every stair of a placement for local and network callers alike. If any entry fails
    /// CanBuildMachine, nothing is placed and the result is false. Otherwise PreBuild runs on the
    /// player's stairs builder, one machine is placed per unit of vertical drag, the quest system
    /// is told once, and PostBuild rebuilds meshes. When logObjs is given, it is cleared and then
    /// gets the StairsVisuals of each valid placed machine; it can receive null when the object or
    /// the component is missing.
    /// </summary>
    public static bool Build(StairsBuildInfo buildInfo, bool removeResources, bool forceBuild, List<StairsVisuals> logObjs = null)
    {
        foreach (var entry in buildInfo.entries)
        {
            string extraString = entry.machineType.ToString();
            if (!entry.CanBuildMachine(removeResources, forceBuild, extraString))
            {
                
                return false;
            }
        }
        var sBuildInfo = buildInfo as StairsBuildInfo;
        bool localLog = logObjs != null;
        if (localLog)
        {
            logObjs.Clear();
        }
        // PreBuild and PostBuild act on the player builder's own stairsBuildInfo. That is the
        // object passed in only when the caller is that same builder.
        var sBuilder = Player.instance.builder._stairBuilder;
        {
            sBuilder.PreBuild();
            // A negative vertical drag runs the loop from the top index down. Example: startCorner
            // (10,5,4), dragDiff (1,-2,3) gives heightDir -1 and 3 units, i goes 2, 1, 0, so y is
            // 3, 4, 5, all at x 11 and z 7.
            bool placeForward = sBuildInfo.dragDiff.y >= 0;
            float heightDir = placeForward ? 1 : -1;
            int numUnits = Mathf.Abs(sBuildInfo.dragDiff.y) + 1;
            int startSpotId, endSpotId;
            int iterAppend;
            if (placeForward)
            {
                startSpotId = 0;
                endSpotId = numUnits - 1;
                iterAppend = 1;
            }
            else
            {
                startSpotId = numUnits - 1;
                endSpotId = 0;
                iterAppend = -1;
            }

            for (int i = startSpotId; placeForward ? (i <= endSpotId) : (i >= endSpotId); i+=iterAppend)
            {
                // Every stair shares the column at startCorner plus the horizontal drag; only y
                // changes with i.
                var gridInfo = new GridInfo(
                    new Vector3Int((int)(sBuildInfo.startCorner.x + sBuildInfo.dragDiff.x),
                        (int)(sBuildInfo.startCorner.y + i*heightDir),
                        (int)(sBuildInfo.startCorner.z + sBuildInfo.dragDiff.z)));
                // All stairs take the rotation and machine type of the first entry.
                gridInfo.rotationIndex = buildInfo.entries[0].buildRot;
                var machineDef = MachineManager.instance.GetDefinition(sBuildInfo.entries[0].machineType);
                var startRef = machineDef.BuildGenericHelper(gridInfo.rotationIndex, gridInfo.gridMin, (uint) machineDef.uniqueId, forceBuild);
                if (localLog && startRef.IsValid())
                    logObjs.Add(startRef.GetCommonInfo().refGameObj?.GetComponent<StairsVisuals>());
            }

            // Sent once per build with the start corner, not once per stair; it is skipped when
            // there is no quest system instance.
            PlayerQuestSystem.instance?.OnBuildMachine(MachineManager.instance.GetDefinition(sBuildInfo.entries[0].machineType), sBuildInfo.entries[0].machineType, sBuildInfo.startCorner);
            sBuilder.PostBuild();
        }

        // True once the entries pass, whether or not each placement returned a valid reference.
        return true;
    }

    /// <summary>
    /// Reads the player's grid offset from the start corner. SetPlayerPerspective returns how far,
    /// in multiples of 90 degrees, the player's facing yaw is from myCurrentYawRotation, and every
    /// entry's buildRot is turned back by that many quarter turns. Example: buildRot 1 and a
    /// returned 180 give offset -2, so ((1 - 2) % 4 + 4) % 4 = 3.
    /// </summary>
    public void PreBuild()
    {
        var retRot = SetPlayerPerspective(GameManager.instance.WorldToGrid(Player.instance.transform.position) - stairsBuildInfo.startCorner);
        int offset = -1 * (retRot / 90 );
        if (retRot != 0)
        {
            // Logs a hint whenever a correction is applied.
            Debug.Log("Press G before building to avoid incorrect build orientation");
        }
        // C# % keeps the sign of the dividend, so the second modulo brings negative sums back into
        // 0..3.
        var rotatedYaw = ((stairsBuildInfo.entries[0].buildRot + offset) % 4 + 4) % 4;

        for (int i = 0; i < stairsBuildInfo.entries.Count; ++i)
        {
            var curEntry = stairsBuildInfo.entries[i];
            curEntry.buildRot = (rotatedYaw);
        }
    }

    public void PostBuild()
    {
        var recomputeInfo = MachineManager.instance;
        // After placement, static meshes are flagged for rebuild, queued debug drawing is cleared
        // and every machine is updated once.
        recomputeInfo.FlagAllStaticMeshesForRebuild();

        UnityDebugDrawer.ClearQueuedCommands();
        MachineManager.instance.UpdateAll(true, false);
    }

    public override bool OnCancel()
    {
        OnReset();

        return true;
    }

    /// <summary>
    /// Highlights the first pooled hologram when myHolo exists. Until end-point tracking is on, it
    /// only copies the start corner from the current grid placement and stops there. After that,
    /// each call refreshes the previews, converts endPoint to grid space to recompute the drag,
    /// checks buildability and draws every active hologram.
    /// </summary>
    public override void OnUpdate()
    {
        if (myHolo != null)
        {
            var baseVal = myHolo;
            var pkg = GetVisualPackageForClone(0);
            var vis = pkg.go != null ? pkg.go.GetComponent<Highlightable>() : null;
            if (vis != null) vis.isHighlighted = true;
            baseVal.SetVisible(true);
        }
        
        if (!useEndPoint)
        {
            // Return early so that no drag, buildability check or preview drawing happens before
            // an end point exists.
            stairsBuildInfo.startCorner = curGridPlacement.gridMin;
            return;
        }
        
        RefreshHolograms();

        var point = GameManager.instance.WorldToGrid(endPoint);
        UpdateEndPoint(point);
        MachineManager.instance.modifiedGridChunks.Clear();
        
        bool tempInteractable = false;
        var firstEntry = stairsBuildInfo.entries[0];
        // The resource check here takes nothing and forces nothing, and both checks must pass.
        // CheckCanBuildStairs can also snap, which changes the yaw and flags a neighbour's snap
        // point.
        canBuildHere = firstEntry.CanBuildMachine(false, false, string.Empty) && CheckCanBuildStairs(stairsBuildInfo.startCorner, curBuilderInfo, WorldGrid.inst);
        for (int i = 0; i < numActiveHolograms; ++i) DrawHologramVisPackageOrStructPkg(stairHolograms[i], true, ref tempInteractable);
    }

    /// <summary>
    /// Restarts the drag at the current aim point. It hides all previews, stores the start corner
    /// and copies the yaw into entries[0].buildRot on the player builder's stairs builder, while
    /// startPoint and useEndPoint are this object's fields, and then turns end-point tracking on.
    /// </summary>
    public void Reassemble()
    {
        Player.instance.builder._stairBuilder.SetHologramCount(0);

        useEndPoint = false;
        startPoint = Player.instance.builder.CurrentAimTarget;
        Player.instance.builder._stairBuilder.stairsBuildInfo.startCorner = GameManager.instance.WorldToGrid(startPoint);
        Player.instance.builder._stairBuilder.stairsBuildInfo.entries[0].buildRot = Player.instance.builder._stairBuilder.myCurrentYawRotation;

        useEndPoint = true;
    }

    /// <summary>
    /// Fails when info is not a StairsDefinition or the region sphere check fails. Otherwise the
    /// result comes from RefreshSpawnSnapPoints with allowWithoutSnap set to true, so a placement
    /// with no matching neighbour snap point is still accepted; a snap only adjusts the yaw.
    /// </summary>
    public bool CheckCanBuildStairs(in Vector3Int pos, BuilderInfo info, WorldGrid gm)
    {
        if ((info as StairsDefinition) == null)
        {
            Debug.LogError("DID NOT WORK");
            return false;
        }
        var entry = stairsBuildInfo.entries[0];
        if (!gm.CheckRegionSphere(pos, entry.buildRot, entry.EmptyPlaceholderGridInfo(), entry.gridOffset, -1f))
            return false;
        
        return RefreshSpawnSnapPoints(pos, entry.buildRot, GridHelpers.GetStructureGridLayer(entry.machineType), entry.machineType, OnSnap, true);

        // Called on the first matching neighbour snap point. It takes the neighbour's rotation and
        // adds two quarter turns only when the current buildRot is exactly opposite it (difference
        // 2 modulo 4); any other difference adds nothing. Example: buildRot 3 and a neighbour at 1
        // give rawDiff 2, so idealDiff is 2. It then flags the snap point as used and records it
        // for OnReset.
        unsafe void OnSnap(int snapMachineIndex, GenericMachineInstanceRef snapMachine, int snapIndex, SnapPointData snapPtRef)
        {
            int snapPtRot = snapMachine.GetGridInfo().rotationIndex;
            int rot = stairsBuildInfo.entries[0].buildRot;
            int idealDiff;
            if (rot != snapMachine.GetGridInfo().rotationIndex)
            {
                int rawDiff = ((rot - snapPtRot) % 4 + 4) % 4;
                idealDiff = (rawDiff == 2) ? 2 : 0;
            }
            else
            {
                idealDiff = 0;
            }
            myCurrentYawRotation = (BlockInfo.RotAngleToRotEnum(snapPtRot) + idealDiff) % 4;
            stairsBuildInfo.entries[0].buildRot = myCurrentYawRotation;
            
            snapMachine.builderInfo.SetSnapPointState(snapMachine, snapIndex, true);

            lastSnapMachine = snapMachine;
            lastSnapIndex = snapIndex;
        }
    }

    /// <summary>
    /// x and z are truncated before doubling, while y is doubled plus one and then truncated: a
    /// localScale of (1.5, 1.2, 0.75) gives a size of (2, 3, 0).
    /// </summary>
    public override void SetGridDimensions(Transform dimensionsBox)
    {
        var dims = dimensionsBox.localScale;
        myNewGridInfo.size = new Vector3Int((int) dims.x * 2, (int) (dims.y * 2 + 1), (int) dims.z * 2);
    }

    public void UpdateStartPoint(Vector3 placementPosition)
    {
        // Once end-point tracking is on, the start point no longer follows the placement.
        if (useEndPoint)
            return;
        
        // Without a snap, the start moves by two half-point offsets on x and down one unit; a
        // snapped start keeps the position as given.
        if(!lastSnapMachine.IsValid())
        {
            placementPosition.x += 2f * GridConstants.halfPointOffset;
            placementPosition.y -= 1f;
        }

        startPoint = placementPosition;
    }

    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        return CheckCanBuildStairs(gridInfo.gridMin, curBuilderInfo, WorldGrid.inst);
    }

    public Vector3 GetPos(int index)
    {
        var ret = startPoint + (Vector3.up * GridConstants.oneSixthVerticalBuildOffset) * (index + 1);
        ret.y = startPoint.y;
        return ret;
    }

    /// <summary>
    /// Picks a step direction and a local right axis for the yaw, and re-expresses the drag's x and
    /// y as counts along them. Yaw 0 keeps (x, y), yaw 2 negates both, and yaw 3 gives (y, -x). Any
    /// other value, 1 included, falls through to the last case, giving (-y, x). Example: yaw 3 with
    /// a difference of (2,4,0) gives numX 4 and numZ -2.
    /// </summary>
    public static void GetOffsetDirections(int yaw, Vector3Int startToEndDiff, out Vector3Int forwardAndUp, out Vector3Int localRight, out int numX, out int numZ)
    {
        if (yaw == 0)
        {
            forwardAndUp = new Vector3Int(0, 1, 1);
            localRight = new Vector3Int(1, 0, 0);
            numX = startToEndDiff.x;
            numZ = startToEndDiff.y;
            return;
        }
        if (yaw == 2)
        {
            forwardAndUp = new Vector3Int(0, 1, -1);
            localRight = new Vector3Int(-1, 0, 0);
            numX = -startToEndDiff.x;
            numZ = -startToEndDiff.y;
            return;
        }
        if (yaw == 3)
        {
            forwardAndUp = new Vector3Int(1, 1, 0);
            localRight = new Vector3Int(0, 0, -1);
            numX = startToEndDiff.y;
            numZ = -startToEndDiff.x;
            return;
        }

        forwardAndUp = new Vector3Int(-1, 1, 0);
        localRight = new Vector3Int(0, 0, 1);
        numX = -startToEndDiff.y;
        numZ = startToEndDiff.x;
    }

    public void UpdateEndPoint(Vector3Int point)
    {
        Debug.Assert(stairsBuildInfo.entries.Count > 0, "Must have at least one entry in stairs build info");
        var startCorner = stairsBuildInfo.startCorner;
        // The drag is measured from the stored start corner to the end point, in grid cells.
        var startToEndDiff = point - startCorner;

        // The Abs term equals |startToEndDiff.z|, so the test comes down to the z difference being
        // nonzero.
        bool validHeights = Mathf.Abs(startCorner.y - (startToEndDiff.z + startCorner.y)) >=  1 && startToEndDiff.z != 0;
        // This uses currentNumUnits from the dragDiff stored before this call, because dragDiff is
        // replaced further down.
        SetHologramCount(currentNumUnits);
        useEndPoint = validHeights;
        
        myCurrentYawRotation = Player.instance.builder.CurrentYawRotation;
        
        GetOffsetDirections(myCurrentYawRotation, startToEndDiff, out var forwardAndUp, out var localRight, out var numX, out var numZ);
        
        // This local hides the field of the same name, so the field keeps whatever
        // SetPlayerPerspective last stored; yaw 1 and any unlisted value stay SOUTH.
        PlayerBuilder.Perspective myCurrentPerspective = PlayerBuilder.Perspective.SOUTH;
        switch (myCurrentYawRotation)
        {
            case 0:
                myCurrentPerspective = PlayerBuilder.Perspective.EAST;
                break;
            case 2:
                myCurrentPerspective = PlayerBuilder.Perspective.WEST;
                break;
            case 3:
                myCurrentPerspective = PlayerBuilder.Perspective.NORTH;
                break;
        }
        if (myCurrentPerspective == myCurrentPerspective)
        {
            stairsBuildInfo.dragDiff = startToEndDiff;
        }
        else
        {
            if (numX * numZ > 1)
                numX = Mathf.Abs(numZ) * (int)Mathf.Sign(numX);
            stairsBuildInfo.dragDiff.x = numX;
            stairsBuildInfo.dragDiff.z = numZ;
            stairsBuildInfo.dragDiff.y = startToEndDiff.y;
        }
        // The entry keeps the yaw from before the turn below.
        stairsBuildInfo.entries[0].buildRot = myCurrentYawRotation;
        
        // Turned by two quarter turns, so 3 becomes 1; GenerateNetworkData and the next PreBuild
        // read this turned value.
        myCurrentYawRotation = (myCurrentYawRotation + 2) % 4;
    }

    /// <summary>
    /// Grows the pool until index exists and returns that hologram. New holograms take the prefab
    /// from the current builder info's unbuilt hologram data, or none when there is no builder
    /// info, and use this transform as perfHandler.
    /// </summary>
    public StreamedHologramData GetVisualPackageForClone(int index)
    {
        while (stairHolograms.Count <= index)
        {
            var holo = new GameObject("StairsHologram").AddComponent<StreamedHologramData>();
            holo.prefab = curBuilderInfo != null ? curBuilderInfo.GenerateUnbuiltHologramData()?.prefab : null;
            holo.perfHandler = transform;
            stairHolograms.Add(holo);
        }
        return stairHolograms[index];
    }

    /// <summary>
    /// Looks at the cell next to pos in each grid direction. A neighbour counts only when it is
    /// valid, shares a bit with layer, and is a stairs definition with snap data. The first snap
    /// point whose world position (the neighbour's gridMin plus worldOffset) equals pos calls
    /// onSnap and ends the search with true. With no match, the result is allowWithoutSnap.
    /// </summary>
    public bool RefreshSpawnSnapPoints(Vector3Int pos, int rot, BuilderInfo.SnapObjectType layer, MachineTypeEnum machineType, Action<int, GenericMachineInstanceRef, int, SnapPointData> onSnap, bool allowWithoutSnap)
    {
        foreach (var dir in WorldGrid.gridDirections)
        {
            var snapMachine = WorldGrid.inst.GetMachineInstanceRefAt(pos + dir);
            if (!snapMachine.IsValid() || (GridHelpers.GetStructureGridLayer(snapMachine.typeIndex) & layer) == 0 || !(snapMachine.builderInfo is StairsDefinition snapDef) || snapDef.snapData == null)
                continue;
            for (int i = 0; i < snapDef.snapData.Count; ++i)
            {
                if (snapMachine.GetGridInfo().gridMin + snapDef.snapData[i].worldOffset == pos)
                {
                    onSnap(snapMachine.index, snapMachine, i, snapDef.snapData[i]);
                    return true;
                }
            }
        }
        return allowWithoutSnap;
    }

    /// <summary>
    /// Takes the larger horizontal axis of the offset: when |x| &gt; |z|, positive x gives yaw 1
    /// and negative gives 3; ties and larger |z| give 0 for positive z and 2 otherwise. The result
    /// is the difference from myCurrentYawRotation, wrapped into 0..3 and multiplied by 90.
    /// Example: an offset of (5,0,-2) gives yaw 1 (SOUTH); with a current yaw of 3, ((1 - 3) % 4 +
    /// 4) % 4 = 2, which returns 180.
    /// </summary>
    public int SetPlayerPerspective(Vector3Int playerOffset)
    {
        int playerYaw = Mathf.Abs(playerOffset.x) > Mathf.Abs(playerOffset.z) ? (playerOffset.x > 0 ? 1 : 3) : (playerOffset.z > 0 ? 0 : 2);
        myCurrentPerspective = playerYaw == 0 ? PlayerBuilder.Perspective.EAST : playerYaw == 2 ? PlayerBuilder.Perspective.WEST : playerYaw == 3 ? PlayerBuilder.Perspective.NORTH : PlayerBuilder.Perspective.SOUTH;
        return ((playerYaw - myCurrentYawRotation) % 4 + 4) % 4 * 90;
    }
}
