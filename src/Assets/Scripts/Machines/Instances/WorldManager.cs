/*
 * World-level MonoBehaviour singleton. It holds head and body materials, grid bounds, world
 * options and a set of coordinates whose power tint needs refreshing. It also casts a ray from the
 * main camera for chunk previews.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WorldManager : MonoBehaviour
{
    public enum HeadBody
    {
        Head,
        Body
    }

    public static WorldManager _instance;

    public static WorldManager instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Unity's null check means that if no instance has woken, or the old one was
            // destroyed, a new GameObject with this component is created; its Awake also assigns
            // _instance.
            if (_instance == null)
            {
                _instance = new GameObject("WorldManager").AddComponent<WorldManager>();
            }
            return _instance;
        }
    }

    public static GameObject worldManagerGameObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => instance.gameObject;
    }

    public Material[] headBodyMat = new Material[2];
    public WorldGridBounds gridBounds;

    public WorldOptions worldOptions = new WorldOptions();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // A later Awake overwrites the static, so the last instance to wake wins.
        _instance = this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RaycastHit GenerateChunkPreview(float maxDistance)
    {
        Camera cam = Camera.main;
        // Casts from the main camera along its forward axis against all layers; with no camera or
        // no hit, a default RaycastHit is returned, and its collider is null.
        if (cam != null && Physics.Raycast(new Ray(cam.transform.position, cam.transform.forward), out RaycastHit hit, maxDistance, ~0))
        {
            return hit;
        }
        return default;
    }

    public Action<Vector3Int> onPowerNetworkChange;
    public HashSet<Vector3Int> powerTintDirtyCoords = new HashSet<Vector3Int>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRefreshPowerTintDirty(Vector3Int coord)
    {
        // The set ignores duplicates, so a coordinate marked twice is stored only once.
        powerTintDirtyCoords.Add(coord);
    }
}
