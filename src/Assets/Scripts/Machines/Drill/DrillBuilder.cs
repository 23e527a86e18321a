using System.Collections.Generic;
using UnityEngine;

public class DrillBuilder : ProceduralBuilder
{
    public SimpleBuildInfo newBuildInfo;
    public HashSet<Vector3Int> _cachedCoordToRemove;
    public AutoOrientationDirection[] _orderedDirectionsToTest;
    public bool isAutoOrientationAllowed;


    public override void OnShow()
    {
        throw null;
    }

    public override void OnReset()
    {
        throw null;
    }

    public override bool OnBuildPress()
    {
        throw null;
    }


    public override void OnRotate()
    {
        throw null;
    }



    public override bool useSpecialCoords { get; }

    public override bool CheckSingleCoordSpecial(Vector3Int coord, Vector3 objDimensions, HashSet<Vector3Int> invalidCoords)
    {
        throw null;
    }

    public override void FilterSpecialCoords(HashSet<Vector3Int> specialCoords, in Vector3Int objDimensions)
    {
        throw null;
    }


    
    public override bool useAutoOrientationCoords { get; }

    public override AutoOrientationDirection FindBestDirectionAt(Vector3Int coord)
    {
        throw null;
    }

    public override void FilterAutoOrientationCoords(ref Dictionary<Vector3Int, AutoOrientationDirection> autoOrientationDirections)
    {
        throw null;
    }


    public override BuildMachineAction GenerateNetworkData()
    {
        throw null;
    }

    public void PreBuild()
    {
        throw null;
    }
    public void PostBuild()
    {
        throw null;
    }

    

    public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
    {
        throw null;
    }


    public static bool Build(SimpleBuildInfo buildInfo, bool removeResources, bool forceBuild, DrillVisuals logObj = null) => throw null;
    #region Unused Functions

    public override void SetGridDimensions(Transform dimensionsBox)
    {
        throw null;
    }

    public override void OnUpdate()
    {
        throw null;
    }
    public override bool CheckBuildIsValid(ref GridInfo gridInfo)
    {
        throw null;
    }
    #endregion
}
