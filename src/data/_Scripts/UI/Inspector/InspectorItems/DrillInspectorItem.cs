/*
 * Fills the drill panel in one of two modes. SetInspector shows output, fuel and per-cycle stats
 * for a regular drill. SetBlastDrillInspector relabels the top rows, blanks the stat rows and
 * reports a productivity rating from power. InspectorUI picks the method based on whether the
 * instance is a drill or a blast drill.
 */
using UnityEngine;

public class DrillInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public ResourceRow output;
    public ResourceRow fuel;

    public GameObject statsSeparator;
    public ResourceRow cycleCost;
    public ResourceRow cycleTime;
    public ResourceRow lastCycle;
    public MachineStats machineStats;

    public void SetInspector(DrillInstance drill)
    {
        output.SetResourceRow(drill.progress, drill.GetOutputInventory().GetFirstResource(), "");
        fuel.SetResourceRow(drill.progress, drill.GetFuelInventory().GetFirstResource(), "");

        statsSeparator.SetActive(true);
        // Cycle cost is the definition's fuel consumption rate divided by the fuel's fuelAmount,
        // truncated: a rate of 10 over a fuelAmount of 4 shows 2. No fuel info, or a fuelAmount of
        // zero or less, shows 0.
        cycleCost.SetResourceRow(1, new ResourceStack(drill.currentFuelInfo, drill.currentFuelInfo == null || drill.currentFuelInfo.fuelAmount <= 0f ? 0 : (int)(drill.myDef.fuelConsumptionRate / drill.currentFuelInfo.fuelAmount)), "Cycle Cost");
        cycleTime.SetResourceRow(1, ResourceStack.CreateEmptyStack(), $"Cycle Time: {drill.myDef.digPower / drill.digRate}s");
        // Progress as a percentage of digPower with two decimals: progress 25 against digPower 200
        // shows 12.50%.
        lastCycle.SetResourceRow(1, ResourceStack.CreateEmptyStack(), $"Last Cycle: {(drill.progress / drill.myDef.digPower * 100f).ToString("F2")}%");

        machineStats.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "");
    }

    public void SetBlastDrillInspector(DrillInstance drill)
    {
        output.SetResourceRow(1, ResourceStack.CreateSimpleStack(drill.currentFuelInfo, 0), MachineLangUtils.GetWaterTileStrings().EX1_2);
        fuel.SetResourceRow(1, ResourceStack.CreateSimpleStack(0, 0), MachineLangUtils.GetWaterTileStrings().EX2_3);

        statsSeparator.SetActive(false);
        cycleCost.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);
        cycleTime.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);
        lastCycle.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);

        // A definition with a fixed kW consumption is labelled Hard. Otherwise the instance's
        // maximum consumption serves as the requirement.
        bool hasHardPower = drill.myDef.kWPowerConsumption > 0;
        float powerReq = hasHardPower ? drill.myDef.kWPowerConsumption : drill.powerInfo.maxConsumptionKw;
        // Current usage is satisfaction times the requirement, truncated: 0.5 of 30 kW gives 15. A
        // zero requirement gets an empty suffix.
        machineStats.SetProductivityRating((int)(drill.powerInfo.powerSatisfaction * powerReq), powerReq, powerReq == 0 ? "" : ((hasHardPower ? " (Hard)" : " Power")));
    }
}
