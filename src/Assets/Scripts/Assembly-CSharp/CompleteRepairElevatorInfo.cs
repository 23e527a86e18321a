using System;
using System.Runtime.CompilerServices;

[Serializable]
public class CompleteRepairElevatorInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CompleteRepairElevatorInfo() { }

    public uint machineId;

    public int unlockLevel;
}
