using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;

using System;
using System.Runtime.CompilerServices;
using UnityEngine.Serialization;

using UnityEngine.Rendering;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class FrillBox : MonoBehaviour
{
    public const float axis_scale = 0.2f; //FOR GIZMO SIZE.  Generic Artifact.

    [HideInInspector]
    public PropStreaming.SpawnDataCollection[] spawnDataCollections;

    /// <summary>
    /// Which set of prefabs to spawn from
    /// </summary>
    [Tooltip("Which spawn groups to use, and their density modifiers")]
    public SpawnOption[] spawnOptions;

    /// <summary>
    /// Which layers to place objects on
    /// </summary>
    [FormerlySerializedAs("frillSurfaces")]
    [Tooltip("Which layers to place objects on")]
    public LayerMask placementSurfaces;

    /// <summary>
    /// Where to place objects relative to detected layers
    /// </summary>
    //Depending on our implementation, this can be 'the' feature that allows us to fulfill two goals at once
    [Tooltip("What direction to search in for placement surfaces")]
    public Direction surfaceDirection = Direction.Up;

    /// <summary>
    /// Random seed for placements
    /// </summary>
    [Tooltip("Random number seed for randomized item placement")]
    public int seed;

    /// <summary>
    /// Multiplier on how many objects to place
    /// </summary>
    [Range(0.01f, 10f)]
    [Tooltip("Number of placements to attempt as a fraction of available space")]
    public float density;

    /// <summary>
    /// Debug Bool for casts to ignore SendToBack belts. Marked Obsolete (0) after SendToBack changed to functional belts.
    /// </summary>
    public bool useAllRayHits;

    public string registeredID;

    /*Runtime Internal Data*/
    [NonSerialized]
    public GameObject outerContainer;
    [NonSerialized]
    public GameObject frillContainer;

    [NonSerialized]
    public List<Collider> colliders_to_ignore;
    [NonSerialized]
    public Dictionary<VoxelMaterial, List<Vector3>> material_voxels;
    [NonSerialized]
    public List<Vector3> wall_voxels;
    [NonSerialized]
    public List<Collider> no_spawn_zones;
    public HashSet<Collider> tempMeshColliders;

    public void Start()
    {
        int counter = 0;

        foreach (SpawnOption option in spawnOptions)
        {
            if (option.spawnGroup != null)
            {
                option.spawnGroup.UpdateParentageReferences();

                //FrillBoxes use throw distance to determine the spawning extent radius rather than prefab bounds
                //This makes loading much faster but at the risk of only approximating prefab bounds
                option.spawnGroup.VisitAllDefinitions((PlacementDefinition definition) => { definition.useThrowExtent = true; });

                JobifiedSpawnGenerator jsg = JobSerialization.Serialize<JobifiedSpawnGenerator>();
                jsg.spawnGroup = option.spawnGroup;
                jsg.density = option.density;
                jsg.seed = seed + counter;



                if (jsg.spawnGroup.MeetsMinVersion())
                    JobSerialization.RunJob(jsg);
                else
                    ConsolePlus.LogFormat("{0:D2} instructions skipped by FrillBox!", counter);

                ++counter;
            }
        }
    }

    [ContextMenu("Clear")]
    public void ClearFrillContainer()
    {
        for (int i = frillContainer.transform.childCount - 1; i >= 0; --i)
            frillContainer.transform.GetChild(i).SetParent(null);
    }

    [ContextMenu("Update")]
    public void UpdateFrillContainer()
    {
        ClearFrillContainer();
        Start();
    }

    public enum Direction
    {
        Up,
        Down,
        Wall,
        Omni
    }

    public class FrillPlace
    {
        public Ray ray;
        public RaycastHit hit;
        public float sqr_distance;
    }

    [Serializable]
    public class SpawnOption
    {
        [Expandable]
        public SpawnGroup spawnGroup;
        [Range(0.01f, 1f)]
        [Tooltip("Multiplier on how many objects to place")]
        public float density;
    }
}
