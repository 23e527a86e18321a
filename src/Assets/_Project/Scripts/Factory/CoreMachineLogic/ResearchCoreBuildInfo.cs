/*
 * Serializable build record for a line of research cores. It stores the rounded start and end grid
 * corners and a quarter-turn rotation index, so the same line can be rebuilt elsewhere.
 */
using UnityEngine;

[System.Serializable]
public class ResearchCoreBuildInfo : MultiBuildInfo
{
    public Vector3Int startCorner;
    public Vector3Int endCorner;
    public int rotation;

    public override BuilderInfo.BuilderType builderType
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => BuilderInfo.BuilderType.ResearchCoreBuilder;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkBuildInfo Clone()
    {
        // The corner and rotation fields are value types, so the clone does not share them with
        // the source.
        return (NetworkBuildInfo)MemberwiseClone();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return $"{base.ToString()} start: {startCorner}, end: {endCorner}, rotation: {rotation}";
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override int GetQuantityToBuild()
    {
        Vector3Int span = endCorner - startCorner;
        // Counts cells along the longest axis, inclusive. Start (0,0,0) and end (3,1,-5) give
        // max(3,1,5)+1 = 6.
        return Mathf.Max(Mathf.Abs(span.x), Mathf.Abs(span.y), Mathf.Abs(span.z)) + 1;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetRotation(Quaternion newRotation, ref GridInfo gridInfo)
    {
        // Yaw is snapped to the nearest multiple of 90 and masked to 0-3. For example, 270 gives
        // 3, and 359 rounds to 4, which becomes 4 & 3 = 0.
        rotation = Mathf.RoundToInt(newRotation.eulerAngles.y / 90f) & 3;
        while (gridInfo.rotationIndex != rotation)
        {
            gridInfo.RotateCoordinatesDiscreteCW();
        }
        // The matrices are rebuilt only after the rotation steps have brought rotationIndex to the
        // target.
        gridInfo.InitMatricesFromCurrentCoords();
    }
}
