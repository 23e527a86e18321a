/*
 * Value pair naming a surface type at an integer grid coordinate.
 */
using UnityEngine;

public struct GameSurface {
    public SurfaceType type;
    public Vector3Int coord;
}
