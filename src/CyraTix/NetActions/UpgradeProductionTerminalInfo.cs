/*
 * Sets a production terminal's manufacturing research level to unlockLevel, on non-host peers when
 * the info is received and on the host through the action.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class UpgradeProductionTerminalInfo : NetworkActionInfo
{
    public uint machineId;

    public int unlockLevel;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (!NetworkConnector.isHost)
        {
            if (!MachineManager.instance.GetRefFromId(this.machineId, out MachineInstanceRef<ProductionTerminalInstance> component))
            {
                return;
            }
            // Get returns a reference, so passing it with ref makes the assignment in
            // UnlockResearch write to the stored terminal instance; an unknown machine ID returns
            // silently above.
            this.UnlockResearch(ref component.Get());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UnlockResearch(ref ProductionTerminalInstance productionTerminal)
    {
        productionTerminal.manufacturingResearchLevel = this.unlockLevel;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString()
    {
        return "UpgradeProductionTerminal {machineId: " + this.machineId + "}{unlockLevel: " + this.unlockLevel + "}";
    }
}
