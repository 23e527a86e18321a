/*
 * Network action carrying an InteractInfo; the host returns whether Interact found the interaction
 * in the registry.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class InteractAction : NetworkAction
{
    public InteractInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return this.info.Interact();
    }
}
