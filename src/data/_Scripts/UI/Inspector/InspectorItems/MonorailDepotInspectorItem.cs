/*
 * Fills the transit depot panel: status values, the to-send and received slot rows, and fill
 * meters for the received slots. SetTopInventory sums an inventory's stacks by resource id, orders
 * the ids by total count descending, writes as many totals as fit into the given widgets and
 * blanks the rest. Set then overwrites each widget per inventory index, showing the real stack or,
 * for an empty index, a placeholder taken from the inventory's top resources. Nothing is updated
 * while the depot has no batch array.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MonorailDepotInspector : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public TextMeshProUGUI errorObject;
    public TextMeshProUGUI[] labels;
    public TextMeshProUGUI[] values;
    public GameObject[] meters;
    public Image[] meterFills;

    public InventoryResourceSlotUI[] toSend;
    public InventoryResourceSlotUI[] received;

    public readonly List<int> _cachedResList = new();
    public readonly Dictionary<int, int> _cachedResCount = new();
    /// <summary>
    /// Empty stacks are skipped for display. Ids are listed once each, with their counts
    /// accumulated in resCount.
    /// </summary>
    public void SetTopInventory(Inventory inv, InventoryResourceSlotUI[] slots)
    {
        List<int> resList = _cachedResList;
        Dictionary<int, int> resCount = _cachedResCount;
        resList.Clear();
        resCount.Clear();

        for (int i = 0; i < inv.numSlots; i++)
        {
            var resStack = inv.myStacks[i];
            if (!resStack.isEmpty)
            {
                int item = resStack.id;
                int batchSize = resStack.count;
                int curCount = resCount[item] = resCount.GetValueOrDefault(item) + batchSize;
                if (!resList.Contains(item)) resList.Add(item);
            }
            else
            {
                resCount[-1] = 0;
            }
        }
        // Totals of 40 iron and 90 copper order as copper, then iron. OrderByDescending is stable,
        // so equal totals keep their first-seen order.
        resList = resList.OrderByDescending(x => resCount[x]).ToList();
        foreach (var result in resList)
        {
            Debug.Log(result + " " + resCount[result]);
        }
        // Only as many ids as there are widgets are shown; extra ids are not displayed.
        int len = Mathf.Min(resList.Count, slots.Length);

        for (int i = 0; i < len; i++)
        {
            int resID = resList[i];
            int cnt = resCount[resID];
            slots[i].SetSlot(ResourceStack.CreateSimpleStack(resID, cnt));
        }

        for (int i = len; i < slots.Length; i++)
        {
            slots[i].SetSlot(0);
        }
    }

    public void Set(Inventory toSend, Inventory received, TransitDepotInstance depot)
    {
        if (depot.myBatches != null)
        {
            errorObject.enabled = !depot.hasPair;
            values[0].text = $"{depot.curBatchArraySize}";
            values[1].text = $"{depot.packingDurationForCurType:N0}s";
            values[2].text = $"{depot.unpackingDurationForCurType:N0}s";
            // The P1 format shows the ratio as a percentage with one decimal, so 0.425 appears as
            // 42.5%.
            values[3].text = $"{depot.totalNumPacked / depot.maxCapacity:P1}";

            // Received-slot meters show only while the right lift is adding or removing carts at
            // the bottom, and only for slots that hold something.
            bool singleFillBot = (depot.liftStateRight == TransitDepotInstance.LiftState.AddingCartsBottom || depot.liftStateRight == TransitDepotInstance.LiftState.RemovingCartsBottom);
            SetTopInventory(toSend, this.toSend);
            SetTopInventory(received, this.received);
            // This runs after SetTopInventory, so the per-index writes below replace the sorted
            // totals for every index the inventory has. The widget, meter and meter-fill arrays
            // are indexed by inventory slot and need at least numSlots entries each.
            int len = toSend.numSlots;

            for (int i = 0; i < len; i++)
            {
                var oneT = toSend.myStacks[i];
                if (oneT.isEmpty)
                {
                    var allD = toSend.GetTopResources(toSend.numSlots);
                    // When the inventory holds nothing at all, the widget keeps what
                    // SetTopInventory wrote.
                    if (allD.Count > 0)
                    {
                        // Modulo cycles through the top resources: index 4 with 3 top entries uses
                        // entry 1. The count is forced to 0 so the slot shows the type without a
                        // quantity.
                        var oneSend = allD[i % allD.Count];
                        oneSend = ResourceStack.CreateSimpleStack(oneSend.id, 0);
                        this.toSend[i].SetSlot(oneSend);
                    }


                }
                else
                {
                    this.toSend[i].SetSlot(oneT);
                }
            }

            len = received.numSlots;
            for (int i = 0; i < len; i++)
            {
                var oneT = received.myStacks[i];
                meters[i].SetActive(singleFillBot && oneT.count > 0);
                // Fill is the slot's count over that slot's maximum from TransitDepotInstance, so
                // 30 of 60 fills half.
                meterFills[i].fillAmount = (float)oneT.count / TransitDepotInstance.maxStackSizeOfSlot(i, received);
                if (oneT.isEmpty)
                {
                    var allD = received.GetTopResources(received.numSlots);
                    if (allD.Count > 0)
                    {
                        // Unlike the send side, the placeholder here keeps its count.
                        this.received[i].SetSlot(allD[i % allD.Count]);
                    }
                }
                else
                {
                    this.received[i].SetSlot(oneT);
                }
            }
        }
    }

    public int ame(int a, int b)
    {
        float aF = (float)a;
        float bF = (float)b;
        return Mathf.FloorToInt(aF / bF);
    }
}
