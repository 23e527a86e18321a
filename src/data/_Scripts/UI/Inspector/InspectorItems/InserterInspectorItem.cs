/*
 * Shows what an inserter is holding and fills its label array with stack limits, fuel rate, fuel
 * left and a power satisfaction rating. An inserter whose definition is null only has its held
 * slot cleared; the labels keep their earlier text.
 */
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
        if (inserter._myDef == null)
        {
            transporting.SetSlot(0);
            return;

        }
        transporting.SetSlot(new ResourceStack(inserter.currentHeldResType, inserter.currentHeldStackCount));
        labels[0].text = MachineLangUtils.GetInserterStrings(inserter.myDef).EX1_2;
        labels[1].text = MachineLangUtils.GetInserterStrings(inserter.myDef).EX2_4;
        labels[2].text = $"{InserterInstance.NUM_STACKS_INSERT}";
        // Maximum carried is NUM_STACKS_INSERT times the inserter's maxStackSize, so 2 stacks of
        // 50 shows 100.
        labels[3].text = $"{InserterInstance.NUM_STACKS_INSERT * inserter.maxStackSize}";
        labels[4].text = $"{inserter.myDef.fuelConsumptionRate}";
        labels[5].text = $"{inserter.fuelLeft}";
        machineStats.SetSatisfactionRating(inserter.powerInfo.powerSatisfaction, inserter.myDef.kWPowerConsumption);

    }
}
