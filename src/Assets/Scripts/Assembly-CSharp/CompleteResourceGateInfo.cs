using System;
using System.Runtime.CompilerServices;

[Serializable]
public class CompleteResourceGateInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CompleteResourceGateInfo() { }

    public uint machineId;

    public int unlockLevel;
}
