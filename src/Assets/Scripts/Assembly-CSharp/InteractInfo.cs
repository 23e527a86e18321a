using System;
using System.Runtime.CompilerServices;

[Serializable]
public class InteractInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public InteractInfo() { }

    public string interactableID;

    public string instigatingPlayerNetworkID;
}
