/*
 * Host handling for a production terminal upgrade. It finds the terminal by machine ID, sets the
 * terminal's research level through the info, then sends the info onward: to every ready
 * connection when the host is also a client, otherwise only back to the sender. The method returns
 * false in both cases, and an unknown machine ID returns false with nothing sent.
 */
using System;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;

[Serializable]
public class UpgradeProductionTerminalAction : NetworkAction
{
    public UpgradeProductionTerminalInfo info;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return this.info;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        if (!MachineManager.instance.GetRefFromId(this.info.machineId, out MachineInstanceRef<ProductionTerminalInstance> component))
        {
            return false;
        }
        this.info.UnlockResearch(ref component.Get());
        if (NetworkConnector.isClient)
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, "sending host update for production terminal (onReady)", 2);
            NetworkServer.SendToReady<GameActionInfoMessage>(new GameActionInfoMessage(this.GetInfo()), 0);
        }
        else
        {
            NetworkLogger.LogAction(this.actionType, this.GetInfo().senderDisplayNameRichText, "sending host update for production terminal (to sender)", 2);
            sender.Send(new GameActionInfoMessage(this.GetInfo()), 0);
        }
        return false;
    }
}
