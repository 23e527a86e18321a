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
}
