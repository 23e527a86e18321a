/*
 * Requests a tech unlock by research ID. UnlockTech runs on peers that are not a pure host, and on
 * the host through UnlockTechAction.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class UnlockTechInfo : NetworkActionInfo
{
    public int unlockID;

    public bool drawPower;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (!NetworkConnector.IsHost || NetworkConnector.isClient)
        {
            this.UnlockTech();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UnlockTech()
    {
        // The checks run in order. ProductionTerminalUpgrade entries are refused here, and an
        // unlock that is already active is logged and refused. Otherwise the result of
        // TryResearchTech decides, and only a successful research is logged as approved and
        // returns true.
        ResearchData part = DataConfig.GetPart(this.unlockID);
        if (part.unlock == ResearchData.UnlockType.ProductionTerminalUpgrade)
        {
            return false;
        }
        if (MachineManager.instance.techTreeState.IsUnlockActive(this.unlockID))
        {
            NetworkLogger.LogAction(this.actionType, this.senderDisplayNameRichText, "Is Already Unlocked", 0);
            return false;
        }
        if (!MachineManager.instance.techTreeState.TryResearchTech(this.unlockID))
        {
            return false;
        }
        NetworkLogger.LogAction(this.actionType, this.senderDisplayNameRichText, "Is Approved", 0);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return string.Concat(new object[]
        {
            "UnlockDatatechInfo {unlockID: ",
            this.unlockID,
            "}{drawPower: ",
            this.drawPower,
            "}"
        });
    }
}
