using System;
using System.Runtime.CompilerServices;

[Serializable]
public class HarvestPlantInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HarvestPlantInfo() { }

    public uint machineID;

    public int plantIndex;
}
