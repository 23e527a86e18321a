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
        output.SetResourceRow(drill.pipCount, drill.curOutput, "");
        fuel.SetResourceRow(drill.pipCount, drill.curFuel, "");

        statsSeparator.SetActive(true);
        cycleCost.SetResourceRow(1, drill.myDef.fuelCost, "Cycle Cost");
        cycleTime.SetResourceRow(1, ResourceStack.CreateEmptyStack(), $"Cycle Time: {drill.CCTimeEX}s");
        lastCycle.SetResourceRow(1, ResourceStack.CreateEmptyStack(), $"Last Cycle: {drill.LastCycleNormalized.ToString("F2")}%");

        machineStats.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "");
    }

    public void SetBlastDrillInspector(DrillInstance drill)
    {
        output.SetResourceRow(1, ResourceStack.CreateSimpleStack(drill._miningFuelResID, 0), MachineLangUtils.GetWaterTileStrings().EX1_2);
        fuel.SetResourceRow(1, ResourceStack.CreateSimpleStack(0, 0), MachineLangUtils.GetWaterTileStrings().EX2_3);

        statsSeparator.SetActive(false);
        cycleCost.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);
        cycleTime.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);
        lastCycle.SetResourceRow(1, ResourceStack.CreateEmptyStack(), "", useNumbers: false);

        bool hasHardPower = drill.waterTile._def.hardInputPowerRequirement > 0;
        float powerReq = hasHardPower ? drill.waterTile._def.hardInputPowerRequirement : drill.waterTile._def.powerRequirement;
        machineStats.SetProductivityRating((int)drill.underwater.ProductionPotentialMachineReal, powerReq, powerReq == 0 ? "" : ((hasHardPower ? " (Hard)" : " Power")));
    }
}
