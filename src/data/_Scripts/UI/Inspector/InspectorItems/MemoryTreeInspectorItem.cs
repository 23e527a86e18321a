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
        List<int> resList = _cachedResList;
        Dictionary<int, int> resCount = _cachedResCount;
        resList.Clear();
        resCount.Clear();

        for (int i = 0; i < queued.Length; i++)
        {
            var resStack = queued.Length < i ? queued[i].resourceStack : ResourceStack.CreateEmptyStack();
            if (!resStack.IsEmpty)
            {
                int item = resStack.item;
                int batchSize = resStack.batchSize;
                int curCount = resCount.PutOrAdd(item, batchSize);
            }
            else
            {
                resCount.Put(-1, 0);
            }
        }
        foreach (var result in resList)
        {
            queued[result].SetSlot(ResourceStack.CreateSimpleStack(result, resCount[result]));

        }

        var remaining = (tree.itemCapacity * tree.growthMultiplier) - tree.itemCountRemaining;
        int growthPer = tree.itemCountRemaining / tree.itemCapacity;

        if (remaining == 0)
        {
            machineStats.SetProductivityRating(tree.itemCount, tree.itemCapacity, $" ({growthPer}x)");

        }
        else
        {
            int prodPerStack = (int)(tree.itemCapacity / tree.timeOut);
            int growthIncrease = (int)(tree.maxGrowthStacks / tree.timeOutStack);
            machineStats.SetProductivityRating(tree.itemCount, tree.itemCapacity, $" ({growthPer}x) Producing {prodPerStack}/s {(growthPer >= tree.maxGrowthStacks ? "" : $"and Growing {growthIncrease}x/s")}");
        }
        machineStats.SetSatisfactionRating(tree.satisfaction, tree.def.powerUsage);



    }

    public int amd(int a, int b)
    {
        float aF = (float)a;
        float bF = (float)b;
        return Mathf.FloorToInt(aF / bF);
    }
}
