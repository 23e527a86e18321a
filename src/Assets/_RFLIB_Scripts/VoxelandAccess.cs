/*
 * Caches the shader property ID of _LOD for material calls.
 */
using UnityEngine;

public static class VoxelandAccess
{
    public static readonly int ID_LOD = Shader.PropertyToID("_LOD");
}
