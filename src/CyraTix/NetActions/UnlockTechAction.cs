/*
 * Host handling for a tech unlock. The info's UnlockTech runs first, and a false result ends
 * processing. A host that is also flagged as a client then sends the info to all ready connections
 * and returns false.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class UnlockTechAction : NetworkAction
{
    public UnlockTechInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        if (!this.info.UnlockTech())
        {
            return false;
        }
        if (NetworkConnector.isClient)
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, "sending host update for tech", 2);
            NetworkServer.SendToReady<GameActionInfoMessage>(new GameActionInfoMessage(this.GetInfo()), 0);
            return false;
        }
        return true;
    }
}
