/*
 * Network action carrying a CheatUpgradeInfo; the host returns the result of ApplyUpgrade on that
 * payload.
 */
using Mirror;
using System.Runtime.CompilerServices;
public class CheatUpgradeAction : NetworkAction
{
    public CheatUpgradeInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        return this.info.ApplyUpgrade();
    }
}
