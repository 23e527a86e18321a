/*
 * Serializable container of visual packages: a list of packages, plus arrays for lights and for
 * variation masks, each starting empty rather than null. VisualPkg's copy constructor copies every
 * field from a source package. The lookup returns the collider mask at an index when that index
 * lies inside the array.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[Serializable]
public class ProceduralRBALVisuals
{
    [Serializable]
    public class VisualPkg
    {
        [Serializable]
        public struct UpdateInfo
        {
            public bool bSetMask;
        }

        public bool networked;
        public bool isUnderGround;
        public bool isPointData;
        public int originalRetainerIndex = -1;
        public bool isEnabled = true;
        public bool hasOverride;
        public float overrideDistance;
        public UpdateInfo updateInfo;

        public VisualPkg(in Scene scene, VisualPkg src)
        {
            networked = src.networked;
            isUnderGround = src.isUnderGround;
            isPointData = src.isPointData;
            originalRetainerIndex = src.originalRetainerIndex;
            isEnabled = src.isEnabled;
            hasOverride = src.hasOverride;
            overrideDistance = src.overrideDistance;
            // UpdateInfo is a struct, so it is copied by value and the two packages do not share
            // it.
            updateInfo = src.updateInfo;
        }
    }

    public List<VisualPkg> packages = new List<VisualPkg>();
    public VisualPkg[] lights = Array.Empty<VisualPkg>();
    public VisualPkg[] variationColliderMasks = Array.Empty<VisualPkg>();
    public VisualPkg[] variationLightMasks = Array.Empty<VisualPkg>();

    public bool GetOrFindColliderForIndex(GPUI_Manager gpui, int index, out VisualPkg state)
    {
        // An index that is negative or past the end gives null and false instead of throwing. A
        // null entry inside the range also gives false.
        state = index >= 0 && index < variationColliderMasks.Length ? variationColliderMasks[index] : null;
        return state != null;
    }
}
