using System;
using System.Runtime.CompilerServices;

[Serializable]
public class ChangeFilterInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ChangeFilterInfo() { }

    public uint machineID;

    public MachineTypeEnum machineType;

    public int filterID;
}
