/*
 * Shows a memory tree's queued resources merged by id, plus productivity and power ratings. Set
 * reads the slot widgets' own current contents and sums the counts per resource id in first-seen
 * order. It then rewrites the leading slots with those totals, clears the rest, and builds rating
 * text from the tree's core counts and definition. The cached list and dictionary are reused
 * across calls.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MemoryTreeInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;
    public InventoryResourceSlotUI[] queued;
    public MachineStats machineStats;


    public readonly List<int> _cachedResList = new();
    public readonly Dictionary<int, int> _cachedResCount = new();
    public void Set(MemoryTreeInstance tree)
    {
        // Reuses the cached collections; clearing them first drops the totals from the previous
        // call.
        List<int> resList = _cachedResList;
        Dictionary<int, int> resCount = _cachedResCount;
        resList.Clear();
        resCount.Clear();

        for (int i = 0; i < queued.Length; i++)
        {
            var resStack = i < queued.Length ? new ResourceStack(queued[i].curResourceId, queued[i].resourceQuantity) : ResourceStack.CreateEmptyStack();
            if (!resStack.isEmpty)
            {
                int item = resStack.id;
                int batchSize = resStack.count;
                // Adds this slot's count to the running total. The total equals the batch only the
                // first time an id is seen, so each id is listed once. Slots holding 3 and 5 of
                // one id become a single entry of 8.
                int curCount = resCount[item] = resCount.GetValueOrDefault(item) + batchSize;
                if (curCount == batchSize)
                {
                    resList.Add(item);
                }
            }
            else
            {
                resCount[-1] = 0;
            }
        }
        for (int r = 0; r < resList.Count; r++)
        {
            int result = resList[r];
            // Merged entries are packed from slot 0 onward, so slot order after a refresh follows
            // first appearance rather than the original positions.
            queued[r].SetSlot(ResourceStack.CreateSimpleStack(result, resCount[result]));

        }
        for (int r = resList.Count; r < queued.Length; r++)
            queued[r].Clear();

        // Remaining is the core capacity scaled by efficiency, minus pending cores. When it is
        // zero, only the count and multiplier are shown, without the producing and growing text.
        var remaining = (tree.myDef.maxCores * tree.curEfficiency) - tree.pendingCoreCount;
        // Integer division, so 250 pending over 100 maximum cores shows 2x.
        int growthPer = tree.pendingCoreCount / tree.myDef.maxCores;

        if (remaining == 0)
        {
            machineStats.SetProductivityRating(tree.pendingCoreCount, tree.myDef.maxCores, $" ({growthPer}x)");

        }
        else
        {
            // Rate per second is maxCores over coreBuildInterval, truncated: 100 cores every 8
            // seconds gives 12. The growing clause is dropped once the multiplier reaches
            // maxCores.
            int prodPerStack = (int)(tree.myDef.maxCores / tree.myDef.coreBuildInterval);
            int growthIncrease = (int)(tree.myDef.maxCores / tree.myDef.coreBuildInterval);
            machineStats.SetProductivityRating(tree.pendingCoreCount, tree.myDef.maxCores, $" ({growthPer}x) Producing {prodPerStack}/s {(growthPer >= tree.myDef.maxCores ? "" : $"and Growing {growthIncrease}x/s")}");
        }
        machineStats.SetSatisfactionRating(tree.powerInfo.powerSatisfaction, tree.myDef.kWPowerConsumption);



    }

    public int amd(int a, int b)
    {
        float aF = (float)a;
        float bF = (float)b;
        return Mathf.FloorToInt(aF / bF);
    }
}
