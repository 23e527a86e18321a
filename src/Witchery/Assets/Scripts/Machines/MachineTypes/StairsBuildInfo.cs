/*
 * Holds the serializable description of one stairs placement: a start grid corner, a drag offset,
 * a yaw rotation, the build entries and an array of machine and upgrade pairs. Clone returns a
 * copy with each entry cloned and the stairs array copied, so the copy can be edited apart from
 * the source. The quantity to build is the number of voxels in the box spanned by the start corner
 * and the drag offset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StairsBuildInfo : MultiBuildInfo
{
    public Vector3Int startCorner;
    public Vector3Int dragDiff;
    public int rotation;
    public List<BuildData> entries = new List<BuildData>();

    public override BuilderInfo.BuilderType builderType => BuilderInfo.BuilderType.StairsBuilder;

    public override NetworkBuildInfo Clone()
    {
        var ret = new StairsBuildInfo() {
            startCorner = startCorner,
            dragDiff = dragDiff,
            rotation = rotation,
            entries = new List<BuildData>(),
            stairs = (Stair[])stairs.Clone()
        };
        foreach (var entry in entries)
        {
            ret.entries.Add(entry.Clone());
        }
        return ret;
    }

    public override string ToString()
    {
        return $"StairsBuildInfo: startCorner={startCorner} dragDiff={dragDiff} rotation={rotation} entries={this.entries}";
    }

    public override int GetQuantityToBuild()
    {
        return GridHelpers.EvaluateNumVoxelsInside(new BoundsInt(startCorner, dragDiff));
    }

    public Stair[] stairs = new Stair[0];

    [System.Serializable]
    public struct Stair
    {
        public GameObject machine;
        public int upgrade;
    }
}
