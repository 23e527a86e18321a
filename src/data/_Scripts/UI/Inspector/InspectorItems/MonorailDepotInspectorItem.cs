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
    public void SetTopInventory(Inventory inv, InventoryResourceSlotUI[] slots)
    {
        List<int> resList = _cachedResList;
        Dictionary<int, int> resCount = _cachedResCount;
        resList.Clear();
        resCount.Clear();

        for (int i = 0; i < inv.Capacity; i++)
        {
            var resStack = inv.Get(i);
            if (!resStack.IsEmpty)
            {
                int item = resStack.item;
                int batchSize = resStack.batchSize;
                int curCount = resCount.PutOrAdd(item, batchSize);
                if (!resList.Contains(item)) resList.Add(item);
            }
            else
            {
                resCount.Put(-1, 0);
            }
        }
        resList = resList.OrderByDescending(x => resCount[x]).ToList();
        foreach (var result in resList)
        {
            Debug.Log(result + " " + resCount[result]);
        }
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
        if (depot != null)
        {
            errorObject.enabled = depot.HasBadMonorailDestination;
            values[0].text = $"{depot.totalTrainsDestination}";
            values[1].text = $"{depot.timePerCart:N0}s";
            values[2].text = $"{depot.timePerCartOut:N0}s";
            values[3].text = $"{depot.CartsSpreadTotal:P1}";

            bool singleFillBot = (depot.state == TransitDepotInstance.DepotState.LOADING_CART_OUT || depot.state == TransitDepotInstance.DepotState.DROPPING_CART_OUT);
            SetTopInventory(depot.storageInventory, depot.topInvDisplay);
            SetTopInventory(depot.recieveInventory, depot.botInvDisplay);
            int len = toSend.Capacity;

            for (int i = 0; i < len; i++)
            {
                var oneT = toSend.Get(i);
                if (oneT.IsEmpty)
                {
                    var allD = depot.storageInventory.GetAll();
                    if (allD.Count > 0)
                    {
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

            len = received.Capacity;
            for (int i = 0; i < len; i++)
            {
                var oneT = received.Get(i);
                meters[i].SetActive(singleFillBot && oneT.TotalStacked > 0);
                meterFills[i].fillAmount = ame(oneT.TotalStacked, (depot.RES_BATCH_AMT_PER_SEND * depot.BATCHES_PER_CART));
                if (oneT.IsEmpty)
                {
                    var allD = depot.recieveInventory.GetAll();
                    if (allD.Count > 0)
                    {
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
