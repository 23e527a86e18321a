/*
 * Host-side handling of a temporary conveyor request. The request is accepted only from the
 * connection whose player's NetworkID matches the info's ownerID. The host then runs a build
 * validity check and writes the outcome into info.canBuildHere.
 */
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
        NetworkedPlayer networkedPlayer = NetworkMapSharedClient.Instance.GetPlayerForConnection(sender);
        // A missing player and a mismatched owner are logged with different reasons, and both
        // return false without running the check.
        if (networkedPlayer == null || networkedPlayer.NetworkID != this.info.ownerID)
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, (networkedPlayer == null) ? "player doesn't exist" : "owner doesn't match", 1);
            return false;
        }
        else
        {
            this.Process(networkedPlayer, false);
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Process(NetworkedPlayer player, bool isClient)
    {
        BuildValidityCheckAction buildValidityCheckAction = default(BuildValidityCheckAction);
        buildValidityCheckAction.options = new string[]
        {
            "CanAfford",
            "NoOverlap"
        };
        buildValidityCheckAction.actionInfo = this.info;
        // The result lands in info.canBuildHere whenever the checker invokes the callback.
        BuildValidityChecker.Instance.CheckValidity(buildValidityCheckAction, (bool isValid) => this.info.canBuildHere = isValid);
    }
}
