/*
 * Static lookup tables shared across the game: which objects are airborne, each object's ground
 * raycast distance, and the remote force for each machine ID.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AirDynamics
{
    public static readonly HashSet<GameObject> ObjectIsInAir = new HashSet<GameObject>();
    public static readonly Dictionary<GameObject, float> objectToGroundRaycastM = new Dictionary<GameObject, float>();
    public static readonly Dictionary<uint, Vector3> RemoteForcesPerMachine = new Dictionary<uint, Vector3>();
}
