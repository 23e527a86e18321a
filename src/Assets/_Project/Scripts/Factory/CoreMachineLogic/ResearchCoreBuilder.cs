using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Construction component of the research core. Manages the building of the core itself, and the testing for if a core can be built. 
/// </summary>
public class ResearchCoreBuilder : ProceduralBuilder
{
    public ResearchCoreBuildInfo coreBuildInfo;

    // Placeability
    /// <summary>
    /// Whether or not the core can be placed in the targeted area or not.
    /// </summary>
    public bool canBuildHere;

    [SerializeField]
    [SnapLayer]
    public string floorSnapLayer;

    [Space(10f)]
    public List<ResearchCoreInstance> coreUnits;
    public readonly Dictionary<int, ResearchCoreUnitPool> pools = new Dictionary<int, ResearchCoreUnitPool>(ResearchCoreDefinition.CoreType.Ultraviolet - ResearchCoreDefinition.CoreType.Red);
    public List<ResearchCoreVisuals> coreUnitVisuals;

    [System.NonSerialized]
    public Vector3 startPoint;
    [System.NonSerialized]
    public Vector3 endPoint;
    [System.NonSerialized]
    public Quaternion cachedRotation;
    [System.NonSerialized]
    public float myCurrentYawRotation;
    [System.NonSerialized]
    public PlayerBuilder.Perspective myCurrentPerspective;
    [System.NonSerialized]
    public bool useEndPoint;

    public ResearchCoreUnitPool coreUnitPool
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => pools[(int)currentType.coreType];
    }

    public ResearchCoreVisuals rootObj
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => coreUnitPool.GetUnitPrefab();
    }

    public ResearchCoreDefinition currentType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => coreEffInst[coreBuildInfo.currentIndex]; }

    public override int currentNumUnits { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => coreUnits.Count; }

    public override bool allowSnapping
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return !useEndPoint;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnReset()
    {
        // Make visible / update visibility
        coreUnitPool.activeObjs.Add(rootObj);

        // Reset anchor location for next build
        useEndPoint = false;
        startPoint = placementPositionAdjusted;
        UpdateStartPoint(startPoint);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool OnBuildPress()
    {
        if (!Mathf.Approximately(currentTransitionTimespan, -1f))
        {
            return false;
        }

        endPoint = currentlyHeldHologram.renderer.transform.position;

        if (!useEndPoint)
        {
            useEndPoint = true;
            return false;
        }

        if (!CheckBuildIsValid()) { return false; }

        currentTransitionTimespan = transformSwitchDelay;
        SetPosition();
        PreBuild();
        return true;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override BuildMachineAction GenerateNetworkData()
    {
        if (coreBuildInfo == null)
        {
            return null;
        }

        // Set build points for reconstruction
        coreBuildInfo.startCorner = Vector3Int.RoundToInt(startPoint);
        coreBuildInfo.endCorner = Vector3Int.RoundToInt(endPoint);

        // Rotation is not reliable for more complex spawning, so we need to save and rebuild from individual corners. 
        return base.GenerateNetworkData();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        if (Build((ResearchCoreBuildInfo)buildInfo, false, forceBuild))
        {
            // Show extra forward point to indicate direction for subsequent builds. 
            startPoint = coreBuildInfo.startCorner;
            endPoint = coreBuildInfo.endCorner;
            UpdateStartPoint(startPoint);
            PreBuild();
            myModels = returnedGridInfo;
            return true;
        }
        else { return false; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool Build(ResearchCoreBuildInfo buildInfo, bool removeResources, bool forceBuild, List<ResearchCoreVisuals> logObjs = null)
    {
        var pbInst = buildInfo.pb;
        if (forceBuild || (pbInst.CheckCanBuildResearchCore(buildInfo.serialGridRef.ToGridInfo(), pbInst.gm)))
        {
            ProceduralBuilder.BuildBasic<ResearchCoreDefinition>(pbInst.coreEffInst[buildInfo.currentIndex], buildInfo.serialGridRef.ToGridInfo(), out var targetSize, out var targetSpawn);
            Vector3 line = buildInfo.endCorner - buildInfo.startCorner;
            ResearchCoreInstance inst = new ResearchCoreInstance
            {
                gridInfo = targetSpawn,
                coreType = buildInfo.currentType.coreType,
                _myDef = buildInfo.currentType,
            };
            int lineDiv = Mathf.FloorToInt(line.magnitude / (inst.myDef.spacingBetweenInstances + 1e-4f)) + 1;

            for (int i = 0; i < lineDiv; i++)
            {
                inst.SetMyGridInfo(targetSpawn);
                inst.GetGridInfoRef(ref inst).linkUp = targetSpawn.ModifyGridPositionWithSceneConversion(line * ((float)i / lineDiv)).linkUp;
                pbInst.coreUnits.Add(inst);
            }
            if (removeResources)
            {
                buildInfo.SetRotation(pbInst.cachedRotation, ref targetSpawn);
                if (buildInfo.CompleteGridRemovalCheck())
                {
                    for (int i = 0; i < pbInst.coreUnits.Count; i++)
                    {
                        logObjs?.Add(pbInst.coreUnitPool.GetNewInstance());
                    }
                }
                else { return false; }
            }
            pbInst.returnedGridInfo = targetSpawn;
            return true;
        }
        else
        {
            return false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PreBuild()
    {
        for (int i = 0; i < coreUnits.Count; i++)
        {
            var inst = coreUnits[i];
            inst._myDef = currentType;
            if (pools.TryGetValue((int)currentType.coreType, out var value))
            {
                if (value != coreUnitPool)
                {
                    coreUnitPool.FreeInstanceFromPool(rootObj);
                    break;
                }
            }
            else
            {
                coreUnitPool.FreeInstanceFromPool(rootObj);
                break;
            }
        }
        coreUnitPool.InitPrefabs(coreUnits.Count);
        coreUnits.Clear();
        coreUnitVisuals.Clear();
        coreUnitPool.ClearAll();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PostBuild()
    {
        TrimInstances(coreUnits.Count);
        coreUnits.Clear();
        coreUnitVisuals.Clear();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool OnCancel()
    {
        base.OnCancel();

        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (useEndPoint)
        {
            endPoint = currentlyHeldHologram.renderer.transform.position;
            UpdateEndPoint(endPoint);
        }
        else
        {
            startPoint = placementPositionAdjusted;
            UpdateStartPoint(startPoint);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reassemble()
    {
        PreBuild();
        if (Build(coreBuildInfo, true, true, coreUnitVisuals))
        {
            PostBuild();
            for (int i = 0; i < coreUnits.Count; i++)
            {
                var inst = coreUnits[i];
                inst._myDef = currentType;
                var gridUp = inst.GetGridInfoRef(ref inst).linkUp;

                if (gm.networks.TryGetValue(inst.GetGridInfoRef(ref inst).networkPlaced, out Network home))
                {
                    home.objects.Add(inst, gridUp);
                    coreUnitVisuals[i].OnInitialize(home);
                }
            }
            GridInfo info = returnedGridInfo;
            info.PlaceBasicModel(ref info, 0, 0, true);
            rootObj.Initialize(returnedGridInfo.linkUp.pos.GetVector3(), false);
            SetPosition();
            ResetTransform(true);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckCanBuildResearchCore(GridInfo gridInfo, GridManager gm)
    {
        // No grid construction should occur beneath other structures
        canBuildHere = true;
        GridPos mainPoint = new GridPos(coreBuildInfo.startCorner);
        GridInfo validation = gridInfo.ModifyGridPositionWithSceneConversion(mainPoint.pos);
        if (validation.numUpLinks > 0)
        {
            GridPos truePt = validation.linkUp.pos;
            gm.networks.TryGetValue(validation.parentNetwork.uuid, out var link);
            if (!link.TryGetCheckBlockages(truePt) || !link.TryGetCheckBlockages(mainPoint))
            {
                mainPoint = gridInfo.parentNetwork.AStar(gridInfo.linkUp.pos, link.AStarAlg(truePt, gridInfo.linkUp.pos.GetVector3()).pos).pos;
                link.AddBlockage(mainPoint);
                link.AddBlockage(truePt);
                validation = gridInfo.ModifyGridPositionWithSceneConversion(mainPoint);
                canBuildHere = gridInfo.linkUp.pos == truePt;
                if (coreUnits.Count == 0)
                {
                    AddNewInstance();
                }
                return canBuildHere;
            }
            else
            {
                gm.networks.TryGetValue(validation.linkUp.pos.netID, out var downLink);
                return downLink.TryReservePlacement(validation.linkUp.pos);
            }
        }
        else
        {
            coreBuildInfo.currentTransformOffset = mainPoint;
            return false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateEndPoint(Vector3 point)
    {
        coreBuildInfo.endCorner = Vector3Int.RoundToInt(point);
        SetPosition();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TrimInstances(int targetCount)
    {
        for (int i = currentNumUnits - 1; i >= targetCount; i--)
        {
            coreUnitPool.DestroyInstance(coreUnitVisuals[i]);
            coreUnits.RemoveAt(i);
            coreUnitVisuals.RemoveAt(i);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AddNewInstance()
    {
        coreUnits.Add(new ResearchCoreInstance { _myDef = currentType });
        coreUnitVisuals.Add(coreUnitPool.GetNewInstance());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SetGridDimensions(Transform dimensionsBox)
    {
        dimensionsBox.localScale = Vector3.one;
        dimensionsBox.localPosition = Vector3.zero;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateStartPoint(Vector3 placementPosition)
    {
        coreBuildInfo.startCorner = Vector3Int.RoundToInt(placementPosition);
        SetPosition();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        if (!Mathf.Approximately(currentTransitionTimespan, -1f))
        {
            InvalidPlacement();
            return false;
        }

        // Line/path info
        if ((endPoint - startPoint) == Vector3.zero)
        {
            Debug.Log("StartPoint must differ from EndPoint");
            InvalidPlacement();
            return false;
        }

        return base.CheckBuildIsValid(ref gridInfo);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetPos(int index) => coreUnits[index].GetMyGridInfo().linkUp.pos.GetVector3();
}
