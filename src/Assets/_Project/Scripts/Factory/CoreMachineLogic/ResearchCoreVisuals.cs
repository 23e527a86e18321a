/*
 * Visual component for one research core unit. Besides a deprecated build flag, it holds a
 * myModels value that the unit pool reads: ClearAll recycles only visuals whose myModels is
 * nonzero, and both builder reset methods set it back to zero.
 */
using System;
using UnityEngine;

public class ResearchCoreVisuals : MachineVisuals<ResearchCoreInstance, ResearchCoreDefinition>
{
    // OLD/OBSOLETE;

    [NonSerialized]
    public bool _canBuildHere;

    [Obsolete]
    public bool CanBuildHere
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get => _canBuildHere;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Obsolete]
    public void SetCanBuildHere(bool val)
    {
        _canBuildHere = val;
    }

    /// <summary>
    /// Not serialized. It stays zero unless set elsewhere, and the two methods below reset it.
    /// </summary>
    [NonSerialized]
    public Vector2Int myModels;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBuilderDeactivated()
    {
        // Also disables the GameObject, whereas SetBuilderDestroy leaves activation to the caller.
        myModels = Vector2Int.zero;
        gameObject.SetActive(false);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBuilderDestroy()
    {
        myModels = Vector2Int.zero;
    }
}
