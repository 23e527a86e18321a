/*
 * Carries a crafting-queue snapshot to clients, who replace their local queue with it together
 * with the main-ingredient indices and current timer.
 */
using System;
using System.Collections.Generic;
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

    public List<QueuedCraftable> craftables;

    public Dictionary<int, int> returns;

    public Dictionary<int, int> expectedReturns;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        // Skipped on the server, and for a null or empty queue, so an empty snapshot never wipes a
        // client's queue.
        if (NetworkServer.active || newCraftingQueue == null || newCraftingQueue.Length == 0)
        {
            return;
        }
        Player.instance.crafting.craftingQueue.SetClientQueue(newCraftingQueue, mainIngIndices, _curTimer);
    }
}
