/*
 * End-to-end tests of a small power chain: a cranked generator next to a voltage stepper, a
 * high-voltage cable placed through simulated aim and key input, and machines beside a far
 * stepper. The first test carries items from a planter through a thresher and a smelter into two
 * resource gates, and checks that only the filled gate completes. The second shows that only a
 * stepper reached by a cable end gets a link, and that erasing the cable cuts it. The helpers
 * build machines from the first matching buildable definition, hand items over from the player's
 * inventory and advance frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerFarmGateJobTests
{
    /// <summary>
    /// Builds at the cell with the first buildable definition of type V, then casts the generic
    /// reference to the typed instance T.
    /// </summary>
    static MachineInstanceRef<T> Build<T, V>(Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        var def = GameDefines.instance.buildableResources.OfType<V>().First();
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID).Cast<T>();
    }

    /// <summary>
    /// Places a cable the way a player would: it selects the cable definition, then for each end
    /// aims at the centre of the port cell's top face, refreshes placement and presses Use. Two
    /// frames per end let the press be read before the next aim.
    /// </summary>
    static void BuildCable(Vector3Int startPort, Vector3Int endPort)
    {
        BuildJobTests.Select(GameDefines.instance.buildableResources.OfType<HighVoltageCableDefinition>().First());
        foreach (Vector3Int port in new[] { startPort, endPort })
        {
            Player.instance.builder._hasRaycastHit = true;
            Player.instance.builder._currentAimTarget = (Vector3)port + new Vector3(0.5f, 0f, 0.5f);
            Player.instance.builder._currentAimNormal = Vector3.up;
            Player.instance.builder.UpdatePlacement();
            InputQueue.Press("Use");
            Frames(2);
        }
    }

    /// <summary>
    /// Adds count of resId to the player, moves the whole first stack holding it into the machine's
    /// inventory 0, and returns how much moved. With count 0 it hands over what the player already
    /// held; Give(planter, 9, 0) returning 4 means the player started with 4.
    /// </summary>
    static int Give<T>(MachineInstanceRef<T> machine, int resId, int count) where T : struct, IMachineInstance<T>
    {
        var inv = Player.instance.inventory;
        inv.AddResources(resId, count);
        int slot = inv.myInv.GetFirstSlotWithResource(resId, out _);
        return Inventory.TransferResourcesWithPlayer(machine, true, 0, slot, SlotTransferMode.All, inv.myInv.myStacks[slot]);
    }

    static void Frames(int frames)
    {
        for (int frame = 0; frame < frames; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void FromTheStartACableCarriesPowerSolarSuppliesAPlanterFeedsAThresherAndAGateWantsItsItems()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var generator = Build<PowerGeneratorInstance, PowerGeneratorDefinition>(new Vector3Int(200, 10, 200));
        Build<VoltageStepperInstance, VoltageStepperDefinition>(new Vector3Int(202, 10, 200));
        var farStepper = Build<VoltageStepperInstance, VoltageStepperDefinition>(new Vector3Int(240, 10, 200));
        var thresher = Build<ThresherInstance, ThresherDefinition>(new Vector3Int(241, 10, 200));
        var solar = Build<SolarPanelInstance, SolarPanelDefinition>(new Vector3Int(260, 10, 200));
        var planter = Build<PlanterInstance, PlanterDefinition>(new Vector3Int(280, 10, 200));
        var gate = Build<ResourceGateInstance, ResourceGateDefinition>(new Vector3Int(300, 10, 200));
        Assert.Equal(4, Give(planter, 9, 0));
        // None of resource 1 reaches the gate, and an empty gate cannot complete.
        Assert.Equal(0, Give(gate, 1, 0));
        Assert.False(new CompleteResourceGateInfo { machineId = gate.instanceId }.CompleteGate());
        // Ticks machines directly rather than rendering frames, for at most 60 × 320 = 19,200
        // updates, stopping as soon as the planter holds two of resource 8.
        for (int tick = 0; tick < 60 * 320 && planter.GetInventory(0).GetResourceCount(8) < 2; tick++) MachineManager.instance.UpdateAll();
        int plants = planter.GetInventory(0).GetFirstSlotWithResource(8, out _);
        // Those two go back to the player so they can be handed to the thresher, together with ten
        // of resource 3.
        Assert.Equal(2, Inventory.TransferResourcesWithPlayer(planter, false, 0, plants, SlotTransferMode.All, planter.GetInventory(0).myStacks[plants]));
        Assert.Equal(2, Give(thresher, 8, 0));
        Assert.Equal(10, Give(thresher, 3, 0));
        MachineJobTests.Crank(generator);
        Frames(10);
        // The thresher at x 241 sits by the far stepper at 240, which no cable reaches yet, so it
        // has no power connection even with the generator cranked.
        Assert.False(thresher.Get().powerInfo.hasConnection);

        // The cable runs from the cell after the near stepper (203) to the cell before the far one
        // (239). Two six-second runs with a crank between them give the thresher time to work
        // under power.
        BuildCable(new Vector3Int(203, 10, 200), new Vector3Int(239, 10, 200));
        Frames(60 * 6);
        MachineJobTests.Crank(generator);
        Frames(60 * 6);

        Assert.True(farStepper.Get().isSteppingVoltage);
        Assert.True(solar.Get().powerInfo.maxSupply > 0f);
        // The thresher's output now holds 4 of resource 10 and 2 of resource 9, and all 4 of
        // resource 10 are taken back to the player.
        Assert.Equal(4, thresher.Get().GetOutputInventory().GetResourceCount(10));
        Assert.Equal(2, thresher.Get().GetOutputInventory().GetResourceCount(9));
        int matter = thresher.GetInventory(0).GetFirstSlotWithResource(10, out _);
        Assert.Equal(4, Inventory.TransferResourcesWithPlayer(thresher, false, 0, matter, SlotTransferMode.All, thresher.GetInventory(0).myStacks[matter]));
        // Crafts resource 11 for the player; one of it goes into smelter slot 1 and resource 1
        // into slot 0, and after five seconds the output holds resource 4.
        MachineJobTests.Craft(SaveState.GetResInfoFromId(11));
        var smelter = MachineJobTests.BuiltAt(GameDefines.instance.buildableResources.OfType<SmelterDefinition>().First(), new Vector3Int(320, 0, 200)).Cast<SmelterInstance>();
        Assert.Equal(1, Inventory.TransferResourcesWithPlayer(smelter, true, 1, MachineJobTests.Slot(11), SlotTransferMode.All, Player.instance.inventory.myInv.myStacks[MachineJobTests.Slot(11)]));
        Assert.True(Give(smelter, 1, 0) > 0);
        Frames(60 * 5);
        Assert.True(smelter.Get().GetOutputInventory().GetResourceCount(4) > 0);
        var second = Build<ResourceGateInstance, ResourceGateDefinition>(new Vector3Int(300, 10, 210));
        // The gate takes 20 of the 25 of resource 6 and all 10 of resource 7, so 5 of resource 6
        // stay with the player. Those 5 then go into the second gate, which still cannot complete.
        Assert.Equal(20 + 10, Give(gate, 6, 25) + Give(gate, 7, 10));
        Assert.Equal(5, Player.instance.inventory.GetResourceCount(6));
        Assert.Equal(0, Give(gate, 6, 0));
        Assert.Equal(5, Give(second, 6, 0));
        Assert.True(new CompleteResourceGateInfo { machineId = gate.instanceId }.CompleteGate());
        Assert.False(new CompleteResourceGateInfo { machineId = second.instanceId }.CompleteGate());
        // Child 3 of the gate's transform is active only on the gate that completed.
        Assert.True(gate.GetCommonInfo().transform.GetChild(3).gameObject.activeSelf);
        Assert.False(second.GetCommonInfo().transform.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void ErasingTheCableCutsTheLinkAndAStepperOffItsPortsStaysApart()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var generator = Build<PowerGeneratorInstance, PowerGeneratorDefinition>(new Vector3Int(200, 10, 300));
        // Generator at x 200 with the near stepper at 202; the stepper at 240 feeds a thresher at
        // 241, and the stepper at 260 feeds one at 261.
        Build<VoltageStepperInstance, VoltageStepperDefinition>(new Vector3Int(202, 10, 300));
        Build<VoltageStepperInstance, VoltageStepperDefinition>(new Vector3Int(240, 10, 300));
        var linked = Build<ThresherInstance, ThresherDefinition>(new Vector3Int(241, 10, 300));
        Build<VoltageStepperInstance, VoltageStepperDefinition>(new Vector3Int(260, 10, 300));
        var apart = Build<ThresherInstance, ThresherDefinition>(new Vector3Int(261, 10, 300));
        MachineJobTests.Crank(generator);
        BuildCable(new Vector3Int(203, 10, 300), new Vector3Int(239, 10, 300));
        // Both ends of this cable miss port cells: it starts at z 301 instead of 300 and ends at x
        // 258, one short of the cell before the stepper at 260. The thresher at 261 therefore
        // stays unconnected.
        BuildCable(new Vector3Int(203, 10, 301), new Vector3Int(258, 10, 300));
        Frames(10);
        Assert.True(linked.Get().hasPower);
        Assert.False(apart.Get().powerInfo.hasConnection);
        // Two of resource 8 are added and handed over, and the powered thresher turns them into
        // resource 10 within six seconds.
        Assert.Equal(2, Give(linked, 8, 2));
        Frames(60 * 6);
        Assert.True(linked.Get().GetOutputInventory().GetResourceCount(10) > 0);

        var cable = MachineManager.instance.GetMachineList<HighVoltageCableInstance, HighVoltageCableDefinition>(MachineTypeEnum.HighVoltageCable);
        // Erases the first cable by instance id; ten frames later the formerly linked thresher has
        // no connection.
        Assert.True(new EraseMachineInfo { machineIDs = new[] { cable.myInstances[0].commonInfo.instanceId } }.EraseMachines());
        Frames(10);
        Assert.False(linked.Get().powerInfo.hasConnection);
    }
}
