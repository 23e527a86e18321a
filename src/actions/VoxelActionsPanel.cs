/*
 * Maps UI objects to voxel action types. An unregistered object gives the enum's zero value.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelActionsPanel
{
    public Dictionary<GameObject, VoxelActionType> actionObjects = new Dictionary<GameObject, VoxelActionType>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public VoxelActionType GetActionFromActionObject(GameObject actionObject)
    {
        return actionObjects.TryGetValue(actionObject, out VoxelActionType actionType) ? actionType : default(VoxelActionType);
    }
}
