using System;
using System.Runtime.CompilerServices;

[Serializable]
public class DeactivateTechInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DeactivateTechInfo() { }

    public int unlockID;
}
