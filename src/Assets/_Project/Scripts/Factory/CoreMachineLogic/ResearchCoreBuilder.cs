/*
 * Drives placement of a line of research cores in two presses. While aiming, the start point
 * follows the aim target with one preview unit. The first build press locks the start and switches
 * to tracking an end point from the hologram. The second press validates and builds. The static
 * Build spreads core instances evenly from start corner to end corner, hands each to the
 * definition's build helper and credits its cores to the tech tree. GenerateNetworkData and
 * BuildFromNetworkData carry the corners so the same line can be rebuilt. coreUnits and
 * coreUnitVisuals are parallel lists, and preview visuals come from per-core-type pools.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Construction component of the research core. Manages the building of the core itself, and the testing for if a core can be built. 
/// </summary>
public class ResearchCoreBuilder : ProceduralBuilder
{
    /// <summary>
    /// Reused across builds. UpdateStartPoint and UpdateEndPoint write its corners, and
    /// GenerateNetworkData sends a clone, so later edits do not alter an action already sent.
    /// </summary>
    public ResearchCoreBuildInfo coreBuildInfo = new ResearchCoreBuildInfo();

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
    /// <summary>
    /// Keyed by (int)CoreType; the constructor argument is only an initial capacity. coreUnitPool
    /// indexes it with the current type and throws if that type has no pool.
    /// </summary>
    public readonly Dictionary<int, ResearchCoreUnitPool> pools = new Dictionary<int, ResearchCoreUnitPool>(ResearchCoreDefinition.CoreType.Ultraviolet - ResearchCoreDefinition.CoreType.Red);
    /// <summary>
    /// Index i holds the visual for coreUnits[i]. AddNewInstance and TrimInstances change both
    /// lists together.
    /// </summary>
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
    /// <summary>
    /// -1 means idle. Any other value makes OnBuildPress return early and CheckBuildIsValid fail.
    /// </summary>
    [System.NonSerialized]
    public float currentTransitionTimespan = -1f;
    /// <summary>
    /// Value the transition timer is set to when a build starts.
    /// </summary>
    public float transformSwitchDelay;

    public ResearchCoreUnitPool coreUnitPool
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => pools[(int)currentType.coreType];
    }

    /// <summary>
    /// Returns an existing pooled visual when there is one and creates one only for an empty pool.
    /// </summary>
    public ResearchCoreVisuals rootObj
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => coreUnitPool.GetUnitPrefab();
    }

    /// <summary>
    /// Casts the current builder info, which must be a ResearchCoreDefinition.
    /// </summary>
    public ResearchCoreDefinition currentType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => (ResearchCoreDefinition)curBuilderInfo; }

    public override int currentNumUnits { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => coreUnits.Count; }

    public override bool allowSnapping
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            // Snapping is on only before the start point is locked.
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
        // Re-anchors the start at the current aim and returns to start-point mode, so the next
        // press locks a fresh start.
        startPoint = currentAimTarget;
        UpdateStartPoint(startPoint);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool OnBuildPress()
    {
        // Presses are ignored while a build transition is running.
        if (!Mathf.Approximately(currentTransitionTimespan, -1f))
        {
            return false;
        }

        // The end is sampled from the hologram even on the first press.
        endPoint = myHolo.transform.position;

        if (!useEndPoint)
        {
            // The first press only locks the start and switches OnUpdate to tracking the end. It
            // reports no build.
            useEndPoint = true;
            return false;
        }

        // Fails for a running transition or for a start equal to the end, and otherwise defers to
        // the world grid.
        if (!CheckBuildIsValid(ref curGridPlacement)) { return false; }

        // Starting the timer blocks further presses until ResetTransform(true) sets it back to -1.
        // PreBuild then clears the preview units.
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
        // Both corners are rounded to whole grid cells so the receiver rebuilds on the same cells.
        // The clone detaches the sent data from coreBuildInfo.
        coreBuildInfo.endCorner = Vector3Int.RoundToInt(endPoint);

        // Rotation is not reliable for more complex spawning, so we need to save and rebuild from individual corners. 
        return new ResearchCoreBuildAction { info = (ResearchCoreBuildInfo)coreBuildInfo.Clone() };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        // Rebuilds without removing resources; forceBuild skips the placement check.
        if (Build((ResearchCoreBuildInfo)buildInfo, false, forceBuild))
        {
            // Show extra forward point to indicate direction for subsequent builds. 
            startPoint = ((ResearchCoreBuildInfo)buildInfo).startCorner;
            // After a successful rebuild, the local start and end are taken from the received
            // corners and the preview is cleared, so the builder matches what was built.
            endPoint = ((ResearchCoreBuildInfo)buildInfo).endCorner;
            UpdateStartPoint(startPoint);
            PreBuild();
            // Takes the grid info that Build stored in myNewGridInfo.
            curGridPlacement = myNewGridInfo;
            return true;
        }
        else { return false; }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static bool Build(ResearchCoreBuildInfo buildInfo, bool removeResources, bool forceBuild, List<ResearchCoreVisuals> logObjs = null)
    {
        // Works through the player's research core builder, so that builder's current type, unit
        // list and cached rotation decide what is built, even for network data.
        var pbInst = Player.instance.builder._researchCoreBuilderBuilder;
        // forceBuild skips CheckCanBuildResearchCore entirely.
        if (forceBuild || (pbInst.CheckCanBuildResearchCore(new GridInfo(buildInfo.startCorner), BuildingManager.instance.gm, buildInfo)))
        {
            ProceduralBuilder.BuildBasic<ResearchCoreDefinition>(pbInst.currentType, new GridInfo(buildInfo.startCorner), out var targetSize, out var targetSpawn);
            Vector3 line = buildInfo.endCorner - buildInfo.startCorner;
            ResearchCoreInstance inst = new ResearchCoreInstance
            {
                gridInfo = targetSpawn,
                coreType = pbInst.currentType.coreType,
                _myDef = pbInst.currentType,
            };
            // Number of units along the line. A 5-cell line with spacing 2 gives floor(5/2.0001)+1
            // = 3. A 4-cell line with spacing 2 gives floor(1.99995)+1 = 2, because the epsilon
            // nudges exact multiples down. A zero-length line gives 1.
            int lineDiv = Mathf.FloorToInt(line.magnitude / (inst.myDef.spacingBetweenInstances + 1e-4f)) + 1;

            for (int i = 0; i < lineDiv; i++)
            {
                inst.SetMyGridInfo(targetSpawn);
                // Unit i sits at fraction i/(lineDiv-1) along the line, so the first unit is on
                // the start corner and the last on the end corner. Mathf.Max keeps a single unit
                // from dividing by zero and places it at the start.
                inst.SetMyGridInfo(targetSpawn.ModifyGridPositionWithSceneConversion(buildInfo.startCorner + line * ((float)i / Mathf.Max(1, lineDiv - 1))));
                // inst is a struct, so each Add stores an independent copy for that position.
                pbInst.coreUnits.Add(inst);
                inst.myDef.BuildGenericHelper(inst.gridInfo.rotationIndex, inst.gridInfo.gridMin, inst.myDef.MACHINE_ID, forceBuild);
                // Each unit credits numProvided cores of its type to the tech tree.
                // ResearchCoreMachineList.Destroy withdraws maxNumProvided when an instance is
                // removed.
                TechTreeState.instance.MarkResearchCoresAvailable(inst.coreType, inst.myDef.numProvided);
            }
            if (removeResources)
            {
                // Resource-consuming builds apply the cached rotation to the spawn grid info
                // before checking cost.
                buildInfo.SetRotation(pbInst.cachedRotation, ref targetSpawn);
                // Insufficient resources return false at this point, after the units above have
                // already been added and credited.
                if (pbInst.HasSufficientResources())
                {
                    for (int i = 0; i < pbInst.coreUnits.Count; i++)
                    {
                        // When logObjs is given, it receives one pooled visual per entry in
                        // coreUnits.
                        logObjs?.Add(pbInst.coreUnitPool.GetNewInstance());
                    }
                }
                else { return false; }
            }
            // The spawn grid info is stored for callers to read after a successful build.
            pbInst.myNewGridInfo = targetSpawn;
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
        // Ensures the current pool holds at least as many visuals as there were units. It then
        // empties both lists and returns every active visual with a nonzero myModels to the
        // inactive list.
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
            // In end-point mode the end follows the hologram and the start stays fixed.
            endPoint = myHolo.transform.position;
            UpdateEndPoint(endPoint);
        }
        else
        {
            // Before the start is locked, start and end both follow the aim target, and one
            // preview unit is created if none exists.
            startPoint = endPoint = currentAimTarget;
            UpdateStartPoint(startPoint);
            if (coreUnits.Count == 0)
            {
                AddNewInstance();
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Reassemble()
    {
        // Rebuilds from the stored coreBuildInfo with resource removal and forced placement,
        // collecting pooled visuals into coreUnitVisuals.
        PreBuild();
        if (Build(coreBuildInfo, true, true, coreUnitVisuals))
        {
            PostBuild();
            for (int i = 0; i < coreUnits.Count; i++)
            {
                var inst = coreUnits[i];
                inst._myDef = currentType;
                var gridUp = inst.GetGridInfoRef(ref inst).gridMin;

                if (WorldGrid.inst.occupiedCells.TryGetValue(inst.GetGridInfoRef(ref inst).gridMin, out var home))
                {
                    // coreUnits holds struct copies, so the modified inst is written back by index
                    // before its visual is linked to the occupied cell's instance number.
                    coreUnits[i] = inst;
                    coreUnitVisuals[i].machineInstanceReference = home.instanceNum;
                }
            }
            GridInfo info = myNewGridInfo;
            currentType.InitGridInfo(ref info, 0, true);
            // Moves the root visual to the built grid position. The timer then returns to -1, so
            // presses are accepted again.
            rootObj.transform.position = myNewGridInfo.worldGridPosition;
            SetPosition();
            ResetTransform(true);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool CheckCanBuildResearchCore(GridInfo gridInfo, GridManager gm, ResearchCoreBuildInfo buildInfo)
    {
        // No grid construction should occur beneath other structures
        canBuildHere = true;
        // The start corner is validated first; the end corner is checked only if the start can be
        // built.
        Vector3Int mainPoint = buildInfo.startCorner;
        GridInfo validation = gridInfo.ModifyGridPositionWithSceneConversion(mainPoint);
        if (WorldGrid.inst.CheckCanBuild(ref validation, true))
        {
            Vector3Int truePt = buildInfo.endCorner;
            var link = WorldGrid.inst;
            // When either corner is already an occupied cell, the end's check also sets
            // canBuildHere and a preview unit is ensured. Otherwise the end's result is returned
            // without changing canBuildHere, which stays true.
            if (link.occupiedCells.ContainsKey(truePt) || link.occupiedCells.ContainsKey(mainPoint))
            {
                validation = gridInfo.ModifyGridPositionWithSceneConversion(truePt);
                canBuildHere = link.CheckCanBuild(ref validation, true);
                if (coreUnits.Count == 0)
                {
                    AddNewInstance();
                }
                return canBuildHere;
            }
            else
            {
                validation = gridInfo.ModifyGridPositionWithSceneConversion(truePt);
                return link.CheckCanBuild(ref validation, true);
            }
        }
        else
        {
            // A blocked start records its cell in coreBuildInfo.posGrid.
            coreBuildInfo.posGrid = mainPoint;
            return false;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateEndPoint(Vector3 point)
    {
        // Only the end corner changes here; SetPosition still places the grid at the start corner.
        coreBuildInfo.endCorner = Vector3Int.RoundToInt(point);
        SetPosition();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void TrimInstances(int targetCount)
    {
        // Removes from the back so the remaining indexes stay valid, and shrinks both lists in
        // step. Nothing happens when targetCount is at or above the unit count.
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
        // Adds one unit and one visual together, so the two lists keep the same length.
        coreUnits.Add(new ResearchCoreInstance { _myDef = currentType });
        coreUnitVisuals.Add(coreUnitPool.GetNewInstance());
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void SetGridDimensions(Transform dimensionsBox)
    {
        // The dimensions box is reset to unit scale at the origin, whatever the length of the
        // line.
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

        // Unity's Vector3 equality above is approximate, so points within about 1e-5 of each other
        // also count as equal. Past those checks the world grid alone decides.
        return WorldGrid.inst.CheckCanBuild(ref gridInfo, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Vector3 GetPos(int index) => coreUnits[index].GetMyGridInfo().worldGridPosition;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetPosition()
    {
        // Moves the new grid info to the start corner through scene conversion; the end corner
        // plays no part.
        myNewGridInfo = myNewGridInfo.ModifyGridPositionWithSceneConversion(coreBuildInfo.startCorner);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InvalidPlacement()
    {
        canBuildHere = false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ResetTransform(bool endTransition)
    {
        // true ends the transition (-1), and false restarts it at transformSwitchDelay.
        currentTransitionTimespan = endTransition ? -1f : transformSwitchDelay;
    }
}
