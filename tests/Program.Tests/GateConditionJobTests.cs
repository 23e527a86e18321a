/*
 * Integration tests for progression conditions that read live world state. In the first test, a
 * gate's repair-level and energy conditions only turn true once a production terminal built for
 * that gate's door configuration has been interacted with, powered and upgraded. In the second, a
 * cable-distance condition counts only cables that start at its own location. Each test starts a
 * fresh game, builds machines directly, advances engine frames and evaluates each condition
 * against an empty list of other conditions.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GateConditionJobTests
{
    [Fact]
    public void GateConditionsReadTheTerminalBuiltForTheirDoorConfiguration()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var none = new List<ProgressionCondition>();
        GatedDoorConfiguration gateConfig = GameDefines.instance.gatedDoorConfigurations[0];
        var inspected = new OnGateReachedRepairLevel { doorConfig = gateConfig, repairLevel = 0 };
        var repaired = new OnGateReachedRepairLevel { doorConfig = gateConfig, repairLevel = 1 };
        var energy = new OnEnergyAvailableForGateMachine { doorConfig = gateConfig };
        // With no terminal and no generator yet, neither the level-0 repair condition nor the
        // energy condition holds.
        Assert.False(inspected.Evaluate(none));
        Assert.False(energy.Evaluate(none));

        // The terminal that the level scene held, built for the shipped terminal configuration whose tier is the gate.
        var def = MachineManager.instance.GetMachineList<ProductionTerminalInstance, ProductionTerminalDefinition>(MachineTypeEnum.ProductionTerminal).myDef;
        var prebuilt = new GameObject("Terminal").AddComponent<PreBuiltMachine>();
        prebuilt.machineType = def;
        prebuilt.pos = new Vector3Int(40, 0, 40);
        prebuilt.prodTerminalConfig = GameDefines.instance.prodTerminalConfigs[0];
        var callbacks = prebuilt.gameObject.AddComponent<ProductionTerminalCallbacks>();
        callbacks.prodTerminalConfig = prebuilt.prodTerminalConfig;
        // Five frames let the pre-built machine take effect, but the terminal still does not count
        // as level 0 until someone interacts with it.
        for (int frame = 0; frame < 5; frame++) EngineLoop.RunFrame();
        Assert.False(inspected.Evaluate(none));

        // Interacting satisfies repair level 0 but not level 1, and energy stays false because no
        // generator exists yet.
        callbacks.Interact();
        Assert.True(inspected.Evaluate(none));
        Assert.False(repaired.Evaluate(none));
        Assert.False(energy.Evaluate(none));

        var generatorDef = MachineManager.instance.GetMachineList<PowerGeneratorInstance, PowerGeneratorDefinition>(MachineTypeEnum.PowerGenerator).myDef;
        // Built five cells from the terminal with forceBuild, then cranked; after 60 frames the
        // energy condition sees power for this gate.
        var generator = generatorDef.BuildGenericHelper(0, new Vector3Int(45, 0, 40), generatorDef.MACHINE_ID, forceBuild: true).Cast<PowerGeneratorInstance>();
        MachineJobTests.Crank(generator);
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        Assert.True(energy.Evaluate(none));

        ref ProductionTerminalInstance terminal = ref callbacks.instRef.Get();
        // Adding 20 of resource 6 and 10 of resource 7 lets ApplyUpgrade succeed, which raises the
        // terminal to repair level 1.
        Assert.True(terminal.AddResources(6, out _, 20));
        Assert.True(terminal.AddResources(7, out _, 10));
        Assert.True(terminal.ApplyUpgrade());
        Assert.True(repaired.Evaluate(none));

        // A door configuration with no terminal built for it never counts as repaired, not even at
        // the default level 0.
        var otherDoor = ScriptableObject.CreateInstance<GatedDoorConfiguration>();
        Assert.False(new OnGateReachedRepairLevel { doorConfig = otherDoor }.Evaluate(none));
    }

    [Fact]
    public void CableDistanceConditionAddsTheCablesBuiltAtItsLocation()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var none = new List<ProgressionCondition>();
        var def = MachineManager.instance.GetMachineList<HighVoltageCableInstance, HighVoltageCableDefinition>(MachineTypeEnum.HighVoltageCable).myDef;
        var here = new Vector3Int(10, 0, 10);
        // With no cables built, even a 5-cell requirement fails.
        Assert.False(new OnHvcDistance { distanceAmount = 5, location = here }.Evaluate(none));

        // The first cable starts at the condition's location and spans 6 cells (x 10 to 16), and
        // the 20-cell cable starts elsewhere. So 5 passes, 12 fails because the far cable is not
        // added, and a location with no cable fails.
        BuildCable(def, here, new Vector3Int(16, 0, 10));
        BuildCable(def, new Vector3Int(10, 0, 30), new Vector3Int(30, 0, 30));
        Assert.True(new OnHvcDistance { distanceAmount = 5, location = here }.Evaluate(none));
        Assert.False(new OnHvcDistance { distanceAmount = 5, location = new Vector3Int(50, 0, 50) }.Evaluate(none));
        Assert.False(new OnHvcDistance { distanceAmount = 12, location = here }.Evaluate(none));
        Assert.False(new OnHvcDistance { distanceAmount = 12, location = here }.Evaluate(none)); // evaluated again: the short cable is not flagged as completed
    }

    /// <summary>
    /// Builds one high-voltage cable between two grid points without taking resources and with
    /// forced placement, asserting that the build succeeds.
    /// </summary>
    static void BuildCable(HighVoltageCableDefinition def, Vector3Int start, Vector3Int end)
    {
        var info = new HvcBuildInfo { machineDef = def, machineId = def.MACHINE_ID };
        // The cable's grid origin is its start point, which is the cell passed as location to
        // OnHvcDistance above.
        info.gridInfo.gridMin = start;
        info.SetStartConnection(HVCPortConnection.DEBUG_InitWithGrid(start, 0));
        info.SetEndConnection(HVCPortConnection.DEBUG_InitWithGrid(end, 0));
        Assert.True(HighVoltageCableBuilder.Build(info, removeResources: false, forceBuild: true));
    }
}
