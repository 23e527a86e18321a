using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class CraftInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CraftInfo() { }

    public QueuedCraftable.ResCount[] newCraftingQueue;

    public int[] mainIngIndices;

    public float _curTimer;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active || newCraftingQueue == null || newCraftingQueue.Length == 0)
        {
            return;
        }
        Player.instance.crafting.craftingQueue.SetClientQueue(newCraftingQueue, mainIngIndices, _curTimer);
    }
}
