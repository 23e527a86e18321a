/*
 * Region with an id, a priority and attached machines; WorldPos adds the grid space's coordinate,
 * converted to Unity world space, to a given base origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class Area {
    public uint uniqueId;
    public Priority priority;
    public List<GenericMachineInstanceRef> attachedMachines = new List<GenericMachineInstanceRef>();
    public GridSpace containingGridSpace;

    public Vector3 WorldPos(in Vector3 baseOrigin) {
        return baseOrigin + WorldGrid.inst.WorldGridPosToUnityWorldPos(containingGridSpace.coord);
    }
}
