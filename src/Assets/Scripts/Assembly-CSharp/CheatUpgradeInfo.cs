using System.Runtime.CompilerServices;

public class CheatUpgradeInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CheatUpgradeInfo() { }

    public uint machineId;

    public int unlockLevel;
}
