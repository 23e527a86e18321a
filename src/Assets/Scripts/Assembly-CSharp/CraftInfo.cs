using System;
using System.Runtime.CompilerServices;

[Serializable]
public class CraftInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CraftInfo() { }

    public QueuedCraftable.ResCount[] newCraftingQueue;

    public int[] mainIngIndices;

    public float _curTimer;
}
