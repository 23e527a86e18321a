/*
 * Network action carrying a CompleteResourceGateInfo. The host returns the result of CompleteGate,
 * so a failed lookup or missing resources make the action fail.
 */
using Mirror;
using System.Runtime.CompilerServices;
using System;

[Serializable]
public class CompleteResourceGateAction : NetworkAction
{
    public CompleteResourceGateInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return this.info.CompleteGate();
    }
}
