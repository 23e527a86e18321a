/*
 * Holds a cached Camera reference that ClearStatics resets to null.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MainCamera
{
    public static Camera cachedCamera;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearStatics()
    {
        cachedCamera = null;
    }
}
