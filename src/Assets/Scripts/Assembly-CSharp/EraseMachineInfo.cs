using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class EraseMachineInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EraseMachineInfo() { }

    public uint[] machineIDs;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        EraseMachines();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool EraseMachines()
    {
        bool erasedAny = false;
        for (int i = 0; i < machineIDs.Length; i++)
        {
            if (MachineManager.instance.GetGenericRefFromId(machineIDs[i], out GenericMachineInstanceRef machine) && machine.IsValid() && machine.GetCommonInfo().canErase)
            {
                machine.Destroy();
                erasedAny = true;
            }
        }
        return erasedAny;
    }
}
