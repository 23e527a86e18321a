/*
 * Keeps at most one Add or Remove marker object per voxel coordinate, taken from two object pools.
 * coordToAction records the action at each coordinate, and coordToActionObj holds one
 * coordinate-to-object map per enum value. SetAction, RemoveAction and ClearAllActions update both
 * maps together, so each recorded coordinate has its object in the matching inner map. Start must
 * run before SetAction or RemoveAction, which use the dictionaries without a null check.
 * SpawnAction instead instantiates a fresh prefab and tracks nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;

public class VoxelActionUIManager : MonoBehaviour
{
    public enum VoxelAction
    {
        None,
        Add,
        Remove,
    }
    public Dictionary<VoxelAction, Dictionary<Vector3Int, GameObject>> coordToActionObj;
    public Dictionary<Vector3Int, VoxelAction> coordToAction;

    [SerializeField] public ObjectPool addActionPool;
    [SerializeField] public ObjectPool removeActionPool;
    [SerializeField] public GameObject addActionUIPrefab;
    [SerializeField] public GameObject removeActionUIPrefab;

    [MethodImpl(MethodImplOptions.NoInlining)] public void Start()
    {
        coordToAction = new Dictionary<Vector3Int, VoxelAction>();
        coordToActionObj = new Dictionary<VoxelAction, Dictionary<Vector3Int, GameObject>>();

        // The loop casts 0 to Length-1 to the enum, which covers None, Add and Remove because they
        // take the default values 0, 1 and 2.
        for (int i = 0; i < System.Enum.GetValues(typeof(VoxelAction)).Length; ++i)
        {
            coordToActionObj.Add((VoxelAction)i, new Dictionary<Vector3Int, GameObject>());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void SetAction(Vector3Int coord, VoxelAction action)
    {
        // A coordinate that already has an action is left as it is, even when a different action
        // is requested. Call RemoveAction first to change it.
        if (!coordToAction.ContainsKey(coord))
        {
            switch (action)
            {
                case VoxelAction.Add:
                    coordToActionObj[action].Add(coord, addActionPool.GetObject());
                    break;
                case VoxelAction.Remove:
                    coordToActionObj[action].Add(coord, removeActionPool.GetObject());
                    break;
                // None returns before the coordinate is recorded, so SetAction never stores None.
                case VoxelAction.None:
                    return;
            }
            coordToAction.Add(coord, action);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public GameObject SpawnAction(Vector3Int coord, VoxelAction action)
    {
        switch (action)
        {
            case VoxelAction.Add:
                return Instantiate(addActionUIPrefab, new Vector3(coord.x, coord.y, coord.z), Quaternion.identity);
            case VoxelAction.Remove:
                return Instantiate(removeActionUIPrefab, new Vector3(coord.x, coord.y, coord.z), Quaternion.identity);
            // None and any other value fall back to the add prefab.
            default:
                return Instantiate(addActionUIPrefab, new Vector3(coord.x, coord.y, coord.z), Quaternion.identity);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void RemoveAction(Vector3Int coord)
    {
        if (!coordToAction.ContainsKey(coord))
        {
            return;
        }
        // The pooled object is returned to the pool matching the recorded action before both map
        // entries are dropped.
        switch (coordToAction[coord])
        {
            case VoxelAction.Add:
                addActionPool.ReturnObject(coordToActionObj[VoxelAction.Add][coord]);
                coordToActionObj[VoxelAction.Add].Remove(coord);
                break;
            case VoxelAction.Remove:
                removeActionPool.ReturnObject(coordToActionObj[VoxelAction.Remove][coord]);
                coordToActionObj[VoxelAction.Remove].Remove(coord);
                break;
            case VoxelAction.None:
                break;
        }
        coordToAction.Remove(coord);
    }

    [MethodImpl(MethodImplOptions.NoInlining)] public void ClearAllActions()
    {
        // Returns quietly if Start has not run yet.
        if (coordToAction == null)
        {
            return;
        }
        // The keys are copied into a list first, because removing from a Dictionary while
        // enumerating its own key collection throws InvalidOperationException.
        foreach (Vector3Int coord in new List<Vector3Int>(coordToAction.Keys))
        {
            switch (coordToAction[coord])
            {
                case VoxelAction.Add:
                    addActionPool.ReturnObject(coordToActionObj[VoxelAction.Add][coord]);
                    coordToActionObj[VoxelAction.Add].Remove(coord);
                    break;
                case VoxelAction.Remove:
                    removeActionPool.ReturnObject(coordToActionObj[VoxelAction.Remove][coord]);
                    coordToActionObj[VoxelAction.Remove].Remove(coord);
                    break;
                case VoxelAction.None:
                    break;
            }
            coordToAction.Remove(coord);
        }
    }
}
