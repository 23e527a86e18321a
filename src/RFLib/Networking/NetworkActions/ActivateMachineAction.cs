using System;
using Mirror;
using UnityEngine;

[Serializable]
public class ActivateMachineAction : NetworkAction
{
    //meh i don't need to have these values in the struct, but any that are unique between machines should be, as this is mirror's way of storing persistent data.
    public ActivateMachineInfo info = null;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override NetworkActionInfo GetInfo()
    {
        return info;
    }

    /// <summary>
    /// The host takes no action for this request.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override bool ProcessOnHost(NetworkConnectionToClient sender)
    {
        //do nothing.
        return false;
    }
}

[Serializable]
public class ActivateMachineInfo : NetworkActionInfo
{
    public uint machineId = 0;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // This path is for clients only, so a host reaching it throws.
        if (NetworkConnector.IsHost)
        {
            throw new Exception($"Error, the host is processing ProcessOnClient()! Something has gone very wrong! offending message:{ToString()}");
        }
        TryActivateMachine();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryActivateMachine()
    {
        return false;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string ToString() {
        return $@"[ActSawmillAction]{{machineId:{machineId}}}";
    }
}
