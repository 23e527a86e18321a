/*
 * Sets an inserter's filter from a machine id and a filter id. The host reaches ChangeFilter
 * through ChangeFilterAction, and other clients reach it through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class ChangeFilterInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ChangeFilterInfo() { }

    public uint machineID;

    public MachineTypeEnum machineType;

    public int filterID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // Where the Mirror server is active the client path does nothing, so only non-host clients
        // apply the change here.
        if (NetworkServer.active)
        {
            return;
        }
        ChangeFilter();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ChangeFilter()
    {
        // Any claimed type other than Inserter is rejected before the lookup; after it, an unknown
        // id or a reference of another type also fails.
        if (machineType != MachineTypeEnum.Inserter || !MachineManager.instance.GetRefFromId(machineID, out MachineInstanceRef<InserterInstance> inserter) || inserter.typeIndex != MachineTypeEnum.Inserter)
        {
            return false;
        }
        inserter.Get().filterType = filterID;
        return true;
    }
}
