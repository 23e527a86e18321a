using System;
using System.Runtime.CompilerServices;

[Serializable]
public class ExplodeActionInfo : NetworkActionInfo
{
    public enum Shape : int
    {
        Invalid,
        Line
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExplodeActionInfo() { }

    public uint[] explosiveIDs;
}
