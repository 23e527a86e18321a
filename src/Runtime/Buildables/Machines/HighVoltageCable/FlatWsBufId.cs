/*
 * Caches the shader property id for _WorldSpace so the name is not looked up again.
 */
using UnityEngine;

public static class FlatWsBufId
{
    public static readonly int _WorldSpace_ID = Shader.PropertyToID("_WorldSpace");
}
