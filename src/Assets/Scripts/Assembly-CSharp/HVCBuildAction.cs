/*
 * Network action carrying an HvcBuildInfo. Host processing passes only that info and the sending
 * connection to BuildMachineAction's shared overload.
 */
using Mirror;
using System.Runtime.CompilerServices;
public class HVCBuildAction : BuildMachineAction
{
    public HvcBuildInfo info;
    public NetworkedPlayer player;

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
