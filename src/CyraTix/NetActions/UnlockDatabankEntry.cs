/*
 * Host handling for a databank unlock. The entry is unlocked locally first, and the method returns
 * false at once if that changed nothing.
 */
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
        if (!this.info.UnlockDatabankEntry(SaveState.GetDatabankEntryFromId(this.info.databankEntryID)))
        {
            return false;
        }
        // When the host is also flagged as a client, it rebroadcasts the info to every ready
        // connection and returns false instead of true.
        if (NetworkConnector.isClient)
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, "sending host update for databank", 2);
            NetworkServer.SendToReady<GameActionInfoMessage>(new GameActionInfoMessage(this.GetInfo()), 0);
            return false;
        }
        return true;
    }
}
