/*
 * Keeps an ordered array of placement options, and that order is meaningful: an option may use
 * only options listed before it as a throw origin. UpdateParentageReferences links each option
 * back to this group. The per-option lookups use that link to get names from the group; without
 * it, they fall back to the option's own throwOrigin. VisitAllDefinitions lets callers change
 * every assigned definition. MeetsMinVersion gates whether the group is used at all.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using global::System;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.Rendering;
using static UnityEngine.Mathf;
using Object = UnityEngine.Object;

using UnityEngine.Serialization;
using Random = UnityEngine.Random;


/// <summary>
/// SpawnGroup represents a group of PlacementDefinitions to evaluate, and the order in
/// which to evaluate them.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "Spawn Group", menuName = "Spawn Group", order = 0)]
public partial class SpawnGroup : ScriptableObject
{
    /// <summary>
    /// GetThrowIndex maps Center, Walls and any other value outside None, Placement and Material to
    /// index 0 through its default case.
    /// </summary>
    public enum ThrowDistanceOrigin
    {
        None, //No Origin, throw distance is ignore (default if unset upon deserialization...)
        Placement, //Origin defined by another element of a placement
        Center, //Origin defined by center of the prefab
        Material, //Origin defined by a Voxel Material
        Walls, // Origin
    }

    [Serializable]
    public class PlacementOption
    {
        public string name;

        [Expandable]
        public PlacementDefinition placementDefinition;

        [FormerlySerializedAs("ignoreIncomingCollisions")]
        [Tooltip("Don't place decorations that would collide with decorations placed by a previous placement option")]
        public bool ignorePastColliders;

        [FormerlySerializedAs("ignoreIncomingCollisions")]
        [Tooltip("Don't place decorations that would collide with decorations placed by this placement option")]
        public bool ignorePresentColliders;

        [FormerlySerializedAs("ignoreOutgoingCollisions")]
        [Tooltip("Don't allow future decorations that would collide with decorations placed by this placement option")]
        public bool ignoreFutureColliders;

        public bool useFixedSpawnRate;

        [AllowNesting]
        [Tooltip("How many objects to place")]
        [ShowIf("useFixedSpawnRate")] //Hide this if we're not using a fixed spawn count
        public int fixedSpawnRate;

        [AllowNesting]
        [Tooltip("Multiplier on how many objects to place")]
        [HideIf("useFixedSpawnRate")] //Hide this if we are using a fixed spawn count
        public float density = 1.0f;

        [HideInInspector]
        public bool useThrowDistance;

        [Tooltip("The origin of the throw distance, if any")]
        public ThrowDistanceOrigin throwDistanceOrigin;
        public int throwOriginIndex;

        [Dropdown("GetValidPlacementNames")]
        [ShowIf("ThrowDistanceIsPlacement")]
        [Tooltip("Which element name to use as the origin of throws")]
        public string throwOrigin;

        [MinMaxSlider(0f, 10f)]
        [AllowNesting]
        [ShowIf("ThrowDistanceIsActive")]
        [Tooltip("Minimum and maximum range to place objects around the throw origin")]
        public Vector2 throwDistanceRange = new Vector2(3f, 6f);

        [AllowNesting]
        [ShowIf("ThrowDistanceIsActive")]
        [Tooltip("Exponent controlling distribution of distances around the throw origin")]
        [FormerlySerializedAs("throwDistanceStrength")]
        public float throwDistanceFalloff = 1.0f;


        [AllowNesting]
        [ShowIf("ThrowDistanceIsMaterial")]
        [Tooltip("What voxel material to place objects near")]
        public VoxelMaterial material;

        [HideInInspector]
        public SpawnGroup parentGroup;

        [NonSerialized]
        public List<GameObject> placed_objects;
        /// <summary>
        /// Caches the last result of GetThrowIndex. It keeps its old value when useThrowDistance is
        /// false, because that path returns before any assignment.
        /// </summary>
        public int foundThrowIndex;


        /// <summary>
        /// Method for naughty attributes to conditionally show ThrowDistance properties
        /// </summary>
        public bool ThrowDistanceIsActive()
        {
            // Both conditions are required, so an origin left over from earlier editing stays
            // hidden while useThrowDistance is off.
            return useThrowDistance && throwDistanceOrigin != ThrowDistanceOrigin.None;
        }

        public bool ThrowDistanceIsPlacement()
        {
            return throwDistanceOrigin == ThrowDistanceOrigin.Placement;
        }

        public bool ThrowDistanceIsMaterial()
        {
            return throwDistanceOrigin == ThrowDistanceOrigin.Material;
        }

        public bool ThrowDistanceIsWalls()
        {
            return throwDistanceOrigin == ThrowDistanceOrigin.Walls;
        }


        /// <summary>
        /// Feeds the throwOrigin dropdown. With a parent, it lists the names of options before this
        /// one. Without a parent, it offers only the current throwOrigin, so the field keeps its
        /// value.
        /// </summary>
        public List<string> GetValidPlacementNames()
        {
            if (parentGroup != null)
            {
                return parentGroup.GetValidPlacementNames(name);
            }
            else
            {
                return new List<string> {throwOrigin};
            }
        }

        /// <summary>
        /// Works like GetValidPlacementNames but also logs each name with a two-digit index, for
        /// example "00 yields placed_objects::[Rocks]".
        /// </summary>
        public List<string> GetAllPlacementNames()
        {
            if (parentGroup != null)
            {
                List<string> validNames = parentGroup.GetValidPlacementNames(name);
                for (int i = 0; i < validNames.Count; ++i)
                    ConsolePlus.LogFormat("\t{0:D2} yields placed_objects::[{1}]", i, validNames[i]);
                return validNames;
            }
            else
            {
                return new List<string> { throwOrigin };
            }
        }


        public int GetThrowIndex()
        {
            if(!useThrowDistance)
                return -1;

            switch (throwDistanceOrigin)
            {
                case ThrowDistanceOrigin.None:
                    // Each return both stores the result in foundThrowIndex and hands it back.
                    return foundThrowIndex = -1;
                case ThrowDistanceOrigin.Placement:
                    {
                        if (parentGroup != null)
                        {
                            // throwOriginIndex indexes the parent's full array, and an index out
                            // of range throws. The result is that name's position among the
                            // earlier options only. For example, with options A, B, C, this option
                            // C and throwOriginIndex 1, the name B is found in [A, B] at index 1.
                            // Pointing at C itself or a later option gives -1.
                            string throwName = parentGroup.placementOptions[throwOriginIndex].name;
                            List<string> placementNames = GetAllPlacementNames();
                            for (int i = 0; i < placementNames.Count; ++i)
                            {
                                // If names repeat, the first matching position wins.
                                if(placementNames[i] == throwName)
                                {
                                    return foundThrowIndex = i;
                                }
                            }
                        }
                        return foundThrowIndex = -1;
                    }
                // Material and every case handled by default return index 0.
                case ThrowDistanceOrigin.Material: return foundThrowIndex = 0;
                default: return foundThrowIndex = 0; //center
            }
        }
    }

    public PlacementOption[] placementOptions;

    public int version;
    /// <summary>
    /// With a minimum of 0, any non-negative version passes MeetsMinVersion.
    /// </summary>
    public const int MIN_VERSION = 0;

    /// <summary>
    /// Must run before options call GetThrowIndex or the name lookups, or those fall back to
    /// non-parent results. A null placementOptions array throws here.
    /// </summary>
    public void UpdateParentageReferences()
    {
        foreach (PlacementOption option in placementOptions)
            option.parentGroup = this;
    }

    public void VisitAllDefinitions(Action<PlacementDefinition> visitor)
    {
        foreach (PlacementOption option in placementOptions)
        {
            // Options without a definition are skipped, so the visitor never receives null.
            if (option.placementDefinition != null)
                visitor(option.placementDefinition);
        }
    }

    public bool MeetsMinVersion()
    {
        return version >= MIN_VERSION;
    }

    public List<string> GetValidPlacementNames(string name)
    {
        List<string> names = new List<string>();
        foreach (PlacementOption option in placementOptions)
        {
            // Stops at the first option with this name and returns only the names before it. For
            // example, options A, B, C and name "B" give [A]. The first option gives an empty
            // list, and a name that matches no option gives every name.
            if (option.name == name)
                break;
            names.Add(option.name);
        }
        return names;
    }

}
