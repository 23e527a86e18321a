/*
 * Keeps a player's ordered list of pending crafts and two per-resource tallies of what goes back
 * to the player. TryStartCraft takes the inputs listed in the owning PlayerCrafting's pending
 * table from the inventory and logs them as returnable. It then queues the recipe and its
 * prerequisites depth-first, so prerequisites sit ahead of what needs them. UpdateQueue is called
 * with a frame time and advances only the head entry, with crafting gating each step. When the
 * head finishes and its products fit in the inventory, the tallies are adjusted and the head is
 * removed. Init must run first, since it creates the list and both dictionaries.
 */
using System.Collections.Generic;
using System;

public class CraftingQueue
{
    /// <summary>
    /// Index 0 is the entry in progress; UpdateQueue, SetClientQueue and Dequeue all work on it.
    /// </summary>
    public List<QueuedCraftable> craftQueue;
    public Dictionary<int, int> returnablesOnCancel;        // <Id, Quantity>
    public Dictionary<int, int> expectedReturns;            // <Id, Quantity>
    
    public float curTimer
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return _curTimer;
        }
    }

    /// <summary>
    /// True only when crafting has stopped and nothing is queued; queued entries with isCrafting
    /// false still count as not empty.
    /// </summary>
    public bool isEmpty
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            return crafting.isCrafting == false && craftQueue.Count == 0;
        }
    }

    /// <summary>
    /// Progress of the head entry, scaled by its product count in UpdateQueue.
    /// </summary>
    public float _curTimer = 0f;
    public PlayerCrafting crafting;
    public InventoryWrapper inventory;

    [NonSerialized] public List<QueuedCraftable.ResCount> _cachedQueueList;
    /// <summary>
    /// Set only by Init, which must run before anything touches the list or the dictionaries.
    /// </summary>
    public bool init = false;

    #region QUEUE READER

    /// <summary>
    /// Gives -1 for an empty queue; otherwise it counts every product of every entry and adds 2, so
    /// entries with 1 and 3 products give 6.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetNumCraftSteps()
    {
        if (craftQueue.Count == 0)
        {
            return -1;
        }

        int steps = 0;
        for (int i = 0; i < craftQueue.Count; i++)
        {
            steps += craftQueue[i].toCraft.Count;
        }

        steps += 2;

        return steps;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public List<QueuedCraftable> GetQueue()
    {
        return craftQueue;
    }

    #endregion

    #region INFO MODIFIERS

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Init(PlayerCrafting crafting, InventoryWrapper playerInventory)
    {
        craftQueue = new List<QueuedCraftable>();
        returnablesOnCancel = new Dictionary<int, int>();
        expectedReturns = new Dictionary<int, int>();
        inventory = playerInventory;

        this.crafting = crafting;

        _curTimer = 0;

        init = true;
    }

    /// <summary>
    /// Replaces the whole state from info; repeated keys in the return lists keep the last value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInfo(ref CraftInfo info)
    {
        craftQueue.Clear();

        foreach(var craftable in info.craftables)
        {
            craftQueue.Add(craftable);
        }

        returnablesOnCancel.Clear();
        foreach (var returnable in info.returns)
        {
            returnablesOnCancel[returnable.Key] = returnable.Value;
        }

        expectedReturns.Clear();
        foreach (var returnable in info.expectedReturns)
        {
            expectedReturns[returnable.Key] = returnable.Value;
        }

        _curTimer = info._curTimer;
    }

    /// <summary>
    /// Replaces the head entry and the timer; the queue must already hold an entry, or the List
    /// indexer throws.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetClientQueue(in QueuedCraftable.ResCount[] newQueue, in int[] mainIngIndices, float newTimer)
    {
        craftQueue[0] = new QueuedCraftable(newQueue, mainIngIndices);
        _curTimer = newTimer;
    }

    /// <summary>
    /// Restarts the timer when the queue was empty, so the new head starts from zero; an existing
    /// head's progress is left alone.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Enqueue(QueuedCraftable newQueuedCraftable)
    {
        if (craftQueue.Count == 0)
        {
            _curTimer = 0f;
        }

        craftQueue.Add(newQueuedCraftable);
    }
    #endregion
    #region SAVING

    /// <summary>
    /// Restores only the two tallies; the queue is left as it is and the timer restarts at zero.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ReadFromSaveData(ref SaveState.CraftingSaveData craftingSave)
    {

        returnablesOnCancel.Clear();
        if (craftingSave.onCancel.Count > 0)
        {
            for (int i = 0; i < craftingSave.onCancel.Count; i++)
            {
                returnablesOnCancel[craftingSave.onCancel[i].resType] = craftingSave.onCancel[i].quantity;
            }
        }

        expectedReturns.Clear();
        if (craftingSave.expectedReturns.Count > 0)
        {
            for (int i = 0; i < craftingSave.expectedReturns.Count; i++)
            {
                expectedReturns[craftingSave.expectedReturns[i].resType] = craftingSave.expectedReturns[i].quantity;
            }
        }

        _curTimer = 0f;
    }

    #endregion

    /// <summary>
    /// Removes currently crafting item
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public QueuedCraftable Dequeue()
    {
        // Returns null instead of throwing when empty; the timer resets only once the last entry
        // is gone.
        if (craftQueue.Count <= 0)
        {
            return null;
        }

        var queuedItem = craftQueue[0];
        craftQueue.RemoveAt(0);

        if (craftQueue.Count == 0)
        {
            _curTimer = 0f;
        }

        return queuedItem;
    }

    /// <summary>
    /// Counts finished output as returnable and takes it off the expected tally. With
    /// expectedReturns {5: 3}, CompleteCrafting(5, 2) adds 2 to returnablesOnCancel[5] and leaves
    /// 1; with no entry for 5, it stores -2.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void CompleteCrafting(int resId, int quantity)
    {
        AdjustReturnsCount(resId, quantity, true);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AdjustReturnsCount(int resId, int quantity, bool convertToCancel = false)
    {
        if (returnablesOnCancel.ContainsKey(resId))
        {
            returnablesOnCancel[resId] += quantity;
        }
        else
        {
            returnablesOnCancel[resId] = quantity;
        }

        if (convertToCancel)
        {
            if (expectedReturns.ContainsKey(resId))
            {
                expectedReturns[resId] -= quantity;
            }
            else
            {
                expectedReturns[resId] = -quantity;
            }
        }
    }

    /// <summary>
    /// Ignores unknown ids and removes an entry that reaches zero or below, so 4 minus 6 drops the
    /// id.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void StripReturnsFromOutput(int resId, int toReduceReturns)
    {
        int curReturns;
        if (returnablesOnCancel.TryGetValue(resId, out curReturns))
        {
            int newReturns = returnablesOnCancel[resId] - toReduceReturns;

            if (newReturns <= 0)
            {
                returnablesOnCancel.Remove(resId);
            }
            else
            {
                returnablesOnCancel[resId] = newReturns;
            }
        }
    }


    /// <summary>
    /// Makes the same change to returnablesOnCancel as AdjustReturnsCount, without touching
    /// expectedReturns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AdjustCancelOrReturnsCount(int resId, int quantity)
    {
        if (returnablesOnCancel.ContainsKey(resId))
        {
            returnablesOnCancel[resId] += quantity;
        }
        else
        {
            returnablesOnCancel[resId] = quantity;
        }
    }

    /// <summary>
    /// Adds to expectedReturns and creates the entry if it is absent; negative amounts subtract.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void AdjustCancelCount(int resId, int quantity)
    {
        if (expectedReturns.ContainsKey(resId))
        {
            expectedReturns[resId] += quantity;
        }
        else
        {
            expectedReturns[resId] = quantity;
        }
    }

    /// <summary>
    /// Advances only the head entry, and only when crafting allows the step. The timer grows by dt
    /// times the product count and finishes at that count, so every entry takes one second of
    /// accumulated dt: three products add 3 per second and finish at 3.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateQueue(float dt)
    {
        if (craftQueue.Count == 0)
        {
            return;
        }
        
        var curProcessing = craftQueue[0];
        
        var isStep = crafting.TryStepQueue(curProcessing);
        if (isStep == false)
        {
            return;
        }

        CraftChain chain = new CraftChain();

        chain.recipe = curProcessing.resource;

        _curTimer += dt * craftQueue[0].toCraft.Count;

        float totalTime = craftQueue[0].toCraft.Count;

        if (_curTimer < totalTime)
        {
            crafting.isCrafting = true;
            return;
        }

        // Each product is stored all or nothing. A short store stops crafting, sets the timer to
        // that resource's crafting duration and returns with the head still queued, after any
        // earlier products of this entry were already stored.
        foreach (var productCount in craftQueue[0].toCraft)
        {
            var resData = SaveState.GetResInfoFromId(productCount.resType);
            if (resData == null)
            {
                throw new Exception("There is no resource with id " + productCount.resType);
            }

            int stored = inventory.StoreResource(resData, productCount.quantity, allowPartialAdd: false);

            if (stored < productCount.quantity)
            {
                crafting.isCrafting = false;
                _curTimer = resData.craftingDuration;
                return;
            }

            // Past the short-store check, stored equals quantity. The credit is quantity minus
            // resourcesUsedCount, plus the smaller of resourcesUsedCount minus stored and the
            // expected tally.
            if (productCount.quantity > productCount.resourcesUsedCount)
            {
                int givenReturns = Math.Min(productCount.resourcesUsedCount - stored, expectedReturns.GetValueOrDefault(productCount.resType));

                CompleteCrafting(productCount.resType, productCount.quantity - productCount.resourcesUsedCount + givenReturns);
            }
        }

        //Clear current queue entry
        craftQueue.RemoveAt(0);

        // An empty queue ends crafting with the timer at 1; otherwise the next head starts at 0.
        if (craftQueue.Count == 0)
        {
            crafting.isCrafting = false;
            _curTimer = 1;
        }
        else
        {
            _curTimer = 0f;
        }
    }

    /// <summary>
    /// Empties only the list; the tallies, the timer and isCrafting are kept.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearQueue()
    {
        craftQueue.Clear();
    }

    /// <summary>
    /// Rejects a null root, or a null among the root's own prerequisites. Every pending amount is
    /// checked before any is removed, so a shortfall leaves the inventory unchanged. Each amount is
    /// then removed, and the amount actually removed is logged as returnable on cancel.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool TryStartCraft(QueuedCraftable rootCraftable)
    {
        if (rootCraftable == null || (rootCraftable.prerequisites != null && rootCraftable.prerequisites.Contains(null)))
        {
            return false;
        }

        foreach (var pending in crafting._pendingTakeFromInventory)
        {
            if (pending.Value > 0 && inventory.HasResources(pending.Key, pending.Value) == false)
            {
                return false;
            }
        }

        foreach (var pending in crafting._pendingTakeFromInventory)
        {
            if (pending.Value > 0)
            {
                int removed = inventory.TryRemoveResources(pending.Key, pending.Value);
                AdjustCancelOrReturnsCount(pending.Key, removed);
            }
        }

        EnqueueWithPrerequisites(rootCraftable);
        return true;
    }

    /// <summary>
    /// Works depth-first, so prerequisites come before the item that needs them. An item whose
    /// first product quantity is zero or less is not queued, though its prerequisites still are;
    /// toCraft must hold at least one element.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void EnqueueWithPrerequisites(QueuedCraftable craftable)
    {
        if (craftable.prerequisites != null)
        {
            foreach (var prerequisite in craftable.prerequisites)
            {
                EnqueueWithPrerequisites(prerequisite);
            }
        }
        if (craftable.toCraft[0].quantity > 0)
        {
            Enqueue(craftable);
        }
    }
}
