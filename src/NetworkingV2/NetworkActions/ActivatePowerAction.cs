using System;
using Mirror;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ActivatePowerAction : NetworkAction
{
    //meh i don't need to have these values in the struct, but any that are unique between machines should be, as this is mirror's way of storing persistent data.
    public ActivatePowerInfo info = null;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        //do nothing
        return false;
    }
}

[Serializable]
public class ActivatePowerInfo : NetworkActionInfo
{
    public uint[] machineIDs = { }; //port index, machine ID

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            throw new Exception($"Error, the host is processing ProcessOnClient()! Something has gone very wrong! offending message:{ToString()}");
        }
        ActivatePower();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ActivatePower()
    {
        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString() {
        return $@"[ActPowerAction]{{machineIDs:[{String.Join(",",machineIDs)}]}}";
    }
}
