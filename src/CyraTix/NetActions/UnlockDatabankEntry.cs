using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class UnlockDatabankEntryAction : NetworkAction
{
    public UnlockDatabankEntryInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        if (!this.info.UnlockDatabankEntry(DataConfig.GetDatabankEntry(this.info.databankEntryID)))
        {
            return false;
        }
        if (NetworkConnector.isClient)
        {
            NetworkLogger.LogAction(this.action, this.ownerID, "sending host update for databank", 2);
            NetworkServer.SendToReady<GameActionInfoMessage>(new GameActionInfoMessage(this.actionInfo), 0);
            return false;
        }
        return base.ProcessOnHost(sender);
    }
}
