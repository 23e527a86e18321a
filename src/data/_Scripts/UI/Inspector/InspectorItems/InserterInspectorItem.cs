using UnityEngine;
using TMPro;

public class InserterInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public InventoryResourceSlotUI transporting;
    public MachineStats machineStats;
    public TextMeshProUGUI[] labels;
    public TextMeshProUGUI[] values;
    public void Set(InserterInstance inserter)
    {
        if (inserter == null)
        {
            transporting.SetSlot(0);
            return;

        }
        transporting.SetSlot(inserter.transInventory.resourceStack);
        labels[0].text = MachineLangUtils.GetInserterStrings(inserter.myDef).EX1_2;
        labels[1].text = MachineLangUtils.GetInserterStrings(inserter.myDef).EX2_4;
        labels[2].text = $"{InserterInstance.NUM_STACKS_INSERT}";
        labels[3].text = $"{InserterInstance.NUM_STACKS_INSERT * inserter.stackAmtMult}";
        labels[4].text = $"{inserter.myDef.fuelConsumption}";
        labels[5].text = $"{inserter.fuelConsumption}";
        machineStats.SetSatisfactionRating(inserter.satisfaction, inserter.myDef.powerUsage);

    }
}
