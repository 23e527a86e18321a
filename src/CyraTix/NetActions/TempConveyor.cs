using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public partial class TempConveyorAction : NetworkAction
{
    public TempConveyorInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        NetworkedPlayer networkedPlayer = NetworkDataStore.GetPlayer(sender);
        if (networkedPlayer == null || networkedPlayer.id != this.info.ownerID)
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, (networkedPlayer == null) ? "player doesn't exist" : "owner doesn't match", 1);
        }
        else
        {
            this.Process(networkedPlayer, false);
        }
        return true;
    }
}
