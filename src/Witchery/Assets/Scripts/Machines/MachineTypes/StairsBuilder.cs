using System.Collections.Generic;
using UnityEngine;

public class StairsBuilder : ProceduralBuilder
{
    public StairsBuildInfo stairsBuildInfo = new StairsBuildInfo();
    public bool canBuildHere;
    
    [SerializeField]
    [SnapLayer]
    public string floorSnapLayer;
    [SerializeField]
    [SnapLayer]
    public string stairSnapLayer;
    
    [Space(10f)]
    public readonly List<StreamedHologramData> stairHolograms = new List<StreamedHologramData>();

    public int numActiveHolograms = 0;
    public Vector3 startPoint;
    public Vector3 endPoint;
    public int myCurrentYawRotation;
    public PlayerBuilder.Perspective myCurrentPerspective;
    public bool useEndPoint = false;

    public readonly HashSet<string> layerFilters = new HashSet<string>();
    public GenericMachineInstanceRef lastSnapMachine;
    public int lastSnapIndex;
    
    public override int currentNumUnits => Mathf.Abs((stairsBuildInfo.startCorner.y - stairsBuildInfo.dragDiff.y) + 1);

    public override bool allowSnapping => true;
    public override bool needsSnapRaycasts => true;

    public override bool canRotate => true;

    public void OnEnable()
    {
        
        layerFilters.Add(floorSnapLayer);
        layerFilters.Add(stairSnapLayer);
    }

    public override void OnReset()
    {
        SetHologramCount(0);
        canBuildHere = false;
        if (lastSnapMachine != null)
        {
            lastSnapMachine.functionContainer.SetSnapPointState(lastSnapMachine, lastSnapIndex, false);
        }
        lastSnapMachine = null;
    }

    public void SetHologramCount(int count)
    {
        if (count > numActiveHolograms)
        {
            for (int i = numActiveHolograms; i < count; ++i)
            {
                var curStream = stairHolograms[i];
                var curPkg = GetVisualPackageForClone(i);
                curPkg.SetActive(true);
                var myHolo = GameManager.gm.GetHologramFromVis(curPkg);
                myHolo.shaderToUse = BuildPlacementConstants.I.buildCandidateHologramMaterial;
                curStream.myPackage = myHolo;
            }
        }
        else if (count < numActiveHolograms)
        {
            for (int i = count; i < numActiveHolograms; ++i)
            {
                var curStream = stairHolograms[i];
                var curPkg = curStream.myPackage as VisualPackage;
                curPkg.SetActive(false);
            }
        }

        numActiveHolograms = count;
    }

    public override void CreateNewInstance(BuilderInfo newType)
    {
        stairsBuildInfo = newType as StairsBuildInfo;
        UpdateFloatingSnapOffsetFromSize(stairsBuildInfo.entries[0].visualOffsetSize);
    }

    public void RefreshHolograms()
    {
        var camTraPos = Player.instance.cam.transform.position;
        for (int i = 0; i < currentNumUnits; ++i)
        {
            var curHolo = stairHolograms[i];
            var myPos = GetPos(i);
            if (curHolo.myPackage is VisualPackage visPack)
            {
                visPack.filter.sharedMesh.GetAllInstanceMatrices_RelativeToTarget(rawMeshTraRefs.mainTra, visPack.trans, camTraPos);
                visPack.position = myPos;
            }
            else if (curHolo.myPackage is InstancedHologramPackage hologram)
            {
                hologram.position = myPos;
                hologram.SetTransformMatrix();
            }
        }
    }

    public override bool OnBuildPress()
    {
        if (!canBuildHere)
            return false;
        
        Build(stairsBuildInfo, true, false);

        return true;
    }

    public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
        bool tempInteractable = false;
        base.UpdatePlaceableInstanceVisibility(shouldShow, info, ref curHolo);
        DrawHologramVisPackageOrStructPkg(curHolo, shouldShow, ref tempInteractable);
    }

    public override BuildMachineAction GenerateNetworkData()
    {
        var newBuildableData = new NetworkBuildableData(stairsBuildInfo.startCorner, myCurrentYawRotation);
        var retval = new BuildMachineAction(stairsBuildInfo as NetworkBuildInfo, stairsBuildInfo.entries, newBuildableData);
        return retval;
    }

    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        bool retval = Build(buildInfo as StairsBuildInfo, false, forceBuild);
        return retval;
    }
    
    public static bool Build(StairsBuildInfo buildInfo, bool removeResources, bool forceBuild, List<StairsVisuals> logObjs = null)
    {
        foreach (var entry in buildInfo.entries)
        {
            string extraString = entry.data.ToString();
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
        var sBuilder = Player.instance.builder._stairBuilder;
        {
            sBuilder.PreBuild();
            bool placeForward = sBuilder.stairsBuildInfo.dragDiff.y >= 0;
            float heightDir = placeForward ? 1 : -1;
            int startSpotId, endSpotId;
            int iterAppend;
            if (placeForward)
            {
                startSpotId = 0;
                endSpotId = sBuilder.currentNumUnits - 1;
                iterAppend = 1;
            }
            else
            {
                startSpotId = sBuilder.currentNumUnits - 1;
                endSpotId = 0;
                iterAppend = -1;
            }

            for (int i = startSpotId; placeForward ? (i <= endSpotId) : (i >= endSpotId); i+=iterAppend)
            {
                var gridInfo = new GridInfo(
                    false,
                    new Vector3Int((int)(sBuildInfo.startCorner.x + sBuildInfo.dragDiff.x),
                        (int)(sBuildInfo.startCorner.y + i*heightDir),
                        (int)(sBuildInfo.startCorner.z + sBuildInfo.dragDiff.z)),
                    buildInfo.entries[0].buildRot,
                    sBuildInfo.entries[0].machineType,
                    true,
                    false);
                var startRef = gridInfo.SpawnMachine(sBuildInfo.entries[0], BuilderInfo.GetIsMultiblock(sBuildInfo.tabId));
                if (localLog)
                    logObjs.Add(startRef.go.GetComponent<StairsVisuals>());
            }

            GameManager.gm._instance.OnNewMachineBuild?.Invoke();
            sBuilder.PostBuild();
        }

        return true;
    }

    public void PreBuild()
    {
        var retRot = SetPlayerPerspective(GameManager.instance.WorldToGrid(Player.instance.transform.position) - stairsBuildInfo.startCorner);
        int offset = -1 * (retRot / 90 );
        if (retRot != 0)
        {
            Debug.Log("Press G before building to avoid incorrect build orientation");
        }
        var rotatedYaw = (stairsBuildInfo.entries[0].buildRot + offset) % 4;

        for (int i = 0; i < stairsBuildInfo.entries.Count; ++i)
        {
            var curEntry = stairsBuildInfo.entries[i];
            curEntry.buildRot = (rotatedYaw);
        }
    }

    public void PostBuild()
    {
        var recomputeInfo = GameManager.gm.GetRecomputeChunkMeshesAABB();
        recomputeInfo.ComputeForMultibuilderType(stairsBuildInfo);

        UnityDebugDrawer.ClearQueuedCommands();
        GameManager.gm._instance.CheckForMachineMerge();
    }

    public override bool OnCancel()
    {
        Cancel();

        return true;
    }

    public override void OnUpdate()
    {
        if (placeholderRbalVisualSource != null)
        {
            var baseVal = placeholderRbalVisualSource.rbalVisuals;
            var pkg = baseVal.GetVisPackageAtIndex(0);
            var vis = pkg.trans.GetComponent<HighlightVisuals>();
            vis.shouldHighlight = true;
            baseVal.UpdateVisibility(true);
        }
        
        if (!useEndPoint)
            return;
        
        RefreshHolograms();

        var point = GameManager.instance.WorldToGrid(endPoint);
        UpdateEndPoint(point);
        chunksModified.Clear();
        
        bool tempInteractable = false;
        var firstEntry = stairsBuildInfo.entries[0];
        DrawInstancedPackagesFromRawMeshTraReferences(ref firstEntry, ref useReferenceTransformStack, ref tempInteractable, childPackagesToDraw, childRefTrackers);
    }

    public void Reassemble()
    {
        Player.instance.builder._stairBuilder.SetHologramCount(0);

        useEndPoint = false;
        startPoint = Player.instance.builder.CurrentAimTarget;
        Player.instance.builder._stairBuilder.stairsBuildInfo.startCorner = GameManager.instance.WorldToGrid(startPoint);
        Player.instance.builder._stairBuilder.stairsBuildInfo.entries[0].buildRot = Player.instance.builder._stairBuilder.myCurrentYawRotation;

        useEndPoint = true;
    }

    public bool CheckCanBuildStairs(in Vector3Int pos, BuilderInfo info, GridManager gm)
    {
        if ((info as StairsBuildInfo) == null)
        {
            Debug.LogError("DID NOT WORK");
            return false;
        }
        var entry = stairsBuildInfo.entries[0];
        if (!gm.CheckRegionSphere(pos, entry.buildRot, entry.EmptyPlaceholderGridInfo(), entry.gridOffset, -1f))
            return false;
        
        return RefreshSpawnSnapPoints(pos, entry.buildRot, GridHelpers.GetStructureGridLayer(BuilderInfo.rotatedBlockType), entry.machineType, OnSnap, true);

        unsafe void OnSnap(int snapMachineIndex, GenericMachineInstanceRef snapMachine, int snapIndex, SnapPointData snapPtRef)
        {
            int snapPtRot = snapMachine.baseData->commonInfo.dynamicCornerPositions.xRot;
            int rot = stairsBuildInfo.entries[0].buildRot;
            int idealDiff;
            if (rot != snapMachine.baseData->commonInfo.dynamicCornerPositions.xRot)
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
            
            snapMachine.functionContainer.SetSnapPointState(snapMachine, snapIndex, true);

            lastSnapMachine = snapMachine;
            lastSnapIndex = snapIndex;
        }
    }

    public override void SetGridDimensions(Transform dimensionsBox)
    {
        var dims = dimensionsBox.localScale;
        gridDimensions = new Vector3Int((int) dims.x * 2, (int) (dims.y * 2 + 1), (int) dims.z * 2);
    }

    public void UpdateStartPoint(Vector3 placementPosition)
    {
        if (useEndPoint)
            return;
        
        if(!PlaceCornerSet())
        {
            placementPosition.x += 2f * GridConstants.halfPointOffset;
            placementPosition.y -= 1f;
        }

        startPoint = placementPosition;
    }

    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        return CheckCanBuildStairs(gridInfo.startCorner, entryBuildInfo, GameManager.instance.grid);
    }

    public Vector3 GetPos(int index)
    {
        var ret = startPoint + (Vector3.up * GridConstants.oneSixthVerticalBuildOffset) * (index + 1);
        ret.y = startPoint.y;
        return ret;
    }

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
        var startToEndDiff = point - startCorner;

        bool validHeights = Mathf.Abs(startCorner.y - (startToEndDiff.z + startCorner.y)) >=  1 && startToEndDiff.z != 0;
        SetHologramCount(currentNumUnits);
        useEndPoint = validHeights;
        
        myCurrentYawRotation = Player.instance.builder.CurrentYawRotation;
        
        GetOffsetDirections(myCurrentYawRotation, startToEndDiff, out var forwardAndUp, out var localRight, out var numX, out var numZ);
        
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
        stairsBuildInfo.entries[0].buildRot = myCurrentYawRotation;
        
        myCurrentYawRotation = (myCurrentYawRotation + 2) % 4;
    }
}
