using System;
using System.Runtime.CompilerServices;

[Serializable]
public class EraseMachineInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public EraseMachineInfo() { }

    public uint[] machineIDs;
}
