/*
 * Places drills from the build UI and from network messages. OnShow fills a SimpleBuildInfo from
 * the current builder selection, PreBuild copies the current grid placement into it, and Build
 * asks the definition to create the machine at the placement's minimum corner. One item is taken
 * from the player's inventory only for builds started by OnBuildPress. Placement checks mark cells
 * without ore as invalid special cells, and auto-orientation, when allowed, turns the drill toward
 * the first neighboring ore found in a configured order.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrillBuilder : ProceduralBuilder
{
    public SimpleBuildInfo newBuildInfo;
    public HashSet<Vector3Int> _cachedCoordToRemove;
    public AutoOrientationDirection[] _orderedDirectionsToTest;
    public bool isAutoOrientationAllowed;


    /// <summary>
    /// Reuses an existing info object and refreshes the machine definition, id and variation from
    /// the builder each time it is shown.
    /// </summary>
    public override void OnShow()
    {
        if (newBuildInfo == null)
            newBuildInfo = new SimpleBuildInfo();
        newBuildInfo.machineDef = (IMachineDefinition)curBuilderInfo;
        newBuildInfo.machineId = newBuildInfo.machineDef.MACHINE_ID;
        newBuildInfo.variationIndex = currentVariationIndex;
    }

    public override void OnReset()
    {
        newBuildInfo = new SimpleBuildInfo();
        _cachedCoordToRemove?.Clear();
        currentAutoOrientationCoords?.Clear();
    }

    /// <summary>
    /// Returns true when the validity check or the build fails, and false after a successful build,
    /// which then resets for the next placement.
    /// </summary>
    public override bool OnBuildPress()
    {
        if (!CheckBuildIsValid(ref curGridPlacement))
            return true;

        PreBuild();
        if (!Build(newBuildInfo, removeResources: true, forceBuild: false))
            return true;

        PostBuild();
        return false;
    }


    /// <summary>
    /// Rotates the placement a quarter turn clockwise, then rebuilds its matrices from the new
    /// coordinates.
    /// </summary>
    public override void OnRotate()
    {
        curGridPlacement.RotateCoordinatesDiscreteCW();
        curGridPlacement.InitMatricesFromCurrentCoords();
    }



    public override bool useSpecialCoords { get { return true; } }

    /// <summary>
    /// A coordinate with no ore, or with a None ore, is added to invalidCoords and reported as
    /// true.
    /// </summary>
    public override bool CheckSingleCoordSpecial(Vector3Int coord, Vector3 objDimensions, HashSet<Vector3Int> invalidCoords)
    {
        ResourceInfo ore = VoxelManager.instance.QueryOre(coord);
        bool hasNoOre = ore == null || ore.IsNone();
        if (hasNoOre)
            invalidCoords.Add(coord);
        return hasNoOre;
    }

    /// <summary>
    /// Removes ore-bearing coordinates from the set, leaving only cells without ore. The cached set
    /// is cleared and reused on each call rather than allocated.
    /// </summary>
    public override void FilterSpecialCoords(HashSet<Vector3Int> specialCoords, in Vector3Int objDimensions)
    {
        if (_cachedCoordToRemove == null)
            _cachedCoordToRemove = new HashSet<Vector3Int>();
        _cachedCoordToRemove.Clear();

        foreach (Vector3Int coord in specialCoords)
        {
            ResourceInfo ore = VoxelManager.instance.QueryOre(coord);
            if (ore != null && !ore.IsNone())
                _cachedCoordToRemove.Add(coord);
        }

        specialCoords.ExceptWith(_cachedCoordToRemove);
    }


    
    public override bool useAutoOrientationCoords { get { return isAutoOrientationAllowed; } }

    /// <summary>
    /// Without a configured order this defers to the base class. Otherwise the first direction
    /// whose neighboring cell holds ore wins. Forward looks at -Z and Back at +Z, directions other
    /// than the four are skipped, and None means no neighbor had ore.
    /// </summary>
    public override AutoOrientationDirection FindBestDirectionAt(Vector3Int coord)
    {
        if (_orderedDirectionsToTest == null)
            return base.FindBestDirectionAt(coord);

        foreach (AutoOrientationDirection direction in _orderedDirectionsToTest)
        {
            Vector3Int offset;
            switch (direction)
            {
                case AutoOrientationDirection.Left: offset = new Vector3Int(-1, 0, 0); break;
                case AutoOrientationDirection.Right: offset = new Vector3Int(1, 0, 0); break;
                case AutoOrientationDirection.Forward: offset = new Vector3Int(0, 0, -1); break;
                case AutoOrientationDirection.Back: offset = new Vector3Int(0, 0, 1); break;
                default: continue;
            }

            ResourceInfo ore = VoxelManager.instance.QueryOre(coord + offset);
            if (ore != null && !ore.IsNone())
                return direction;
        }

        return AutoOrientationDirection.None;
    }

    /// <summary>
    /// When auto-orientation is disabled, all suggestions are cleared rather than filtered.
    /// </summary>
    public override void FilterAutoOrientationCoords(ref Dictionary<Vector3Int, AutoOrientationDirection> autoOrientationDirections)
    {
        if (!isAutoOrientationAllowed)
        {
            autoOrientationDirections.Clear();
            return;
        }

        base.FilterAutoOrientationCoords(ref autoOrientationDirections);
    }


    /// <summary>
    /// PreBuild runs first so the info that is sent carries the current placement.
    /// </summary>
    public override BuildMachineAction GenerateNetworkData()
    {
        PreBuild();
        return new SimpleBuildAction { info = newBuildInfo };
    }

    public void PreBuild()
    {
        if (newBuildInfo == null)
            OnShow();

        newBuildInfo.SetPlacement(curGridPlacement);
    }
    /// <summary>
    /// OnReset replaces the info object, so OnShow must run again to refill it for the next
    /// placement.
    /// </summary>
    public void PostBuild()
    {
        recentlyBuilt = true;
        OnReset();
        OnShow();
    }

    

    /// <summary>
    /// Network builds accept only SimpleBuildInfo and never remove resources from the local
    /// inventory.
    /// </summary>
    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        if (!(buildInfo is SimpleBuildInfo simpleBuildInfo))
            return false;

        return Build(simpleBuildInfo, removeResources: false, forceBuild);
    }


    /// <summary>
    /// A failed build returns false before any resources are taken. When logObj is given, it is
    /// pointed at the new machine's index.
    /// </summary>
    public static bool Build(SimpleBuildInfo buildInfo, bool removeResources, bool forceBuild, DrillVisuals logObj = null)
    {
        ref GridInfo gridInfo = ref buildInfo.gridInfo;
        GenericMachineInstanceRef generatedInstance = buildInfo.machineDef.BuildGenericHelper(gridInfo.rotationIndex, new Vector3Int(gridInfo.xMin, gridInfo.yMin, gridInfo.zMin), buildInfo.machineId, forceBuild);
        if (!generatedInstance.IsValid())
            return false;

        if (removeResources)
            Player.instance.inventory.TryRemoveResources(generatedInstance.builderInfo, 1);
        if (logObj != null)
            logObj.machineInstanceReference = generatedInstance.index;
        return true;
    }
    #region Unused Functions

    public override void SetGridDimensions(Transform dimensionsBox)
    {
        base.SetGridDimensions(dimensionsBox);
        curGridPlacement.InitGridInfoWithCoords(initMatrices: true, ignoreVoxels: false);
    }

    /// <summary>
    /// Validity is recomputed on every update so the hologram's visibility follows it.
    /// </summary>
    public override void OnUpdate()
    {
        bool canBuild = CheckBuildIsValid(ref curGridPlacement);
        if (myHolo != null)
            UpdatePlaceableInstanceVisibility(canBuild, curBuilderInfo, ref myHolo);
    }
    /// <summary>
    /// Requires both enough resources and a grid area that passes the build check in testing mode.
    /// </summary>
    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        return HasSufficientResources() && WorldGrid.inst.CheckCanBuild(ref gridInfo, isTesting: true);
    }
    #endregion
}
