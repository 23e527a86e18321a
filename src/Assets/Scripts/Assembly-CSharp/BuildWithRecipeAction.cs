/*
 * Wraps a BuildWithRecipeInfo as a network action. GetInfo exposes it, and host processing defers
 * to BuildMachineAction's shared ProcessOnHost overload, passing that info and the sending
 * connection.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class BuildWithRecipeAction : BuildMachineAction
{
    public BuildWithRecipeInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return base.ProcessOnHost(this.info, sender);
    }
}
