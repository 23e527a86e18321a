/*
 * Tests the machine simulation from start to finish. Each test resets the engine loop and builds a
 * fresh resource table and MachineManager through Machines. It then registers ScriptableObject
 * machine definitions, places machines on grid cells, and advances the world by calling UpdateAll
 * a fixed number of times. The order matters: a definition must be registered with the current
 * manager before Place or BuildGenericHelper uses it. The tests cover slot reuse and id freshness,
 * conveyors feeding an assembler, inserter transfer and back-pressure, partial power, floors
 * carrying power, and fuel-limited generators.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

public class MachineRuleTests
{
    // Fresh defines and machine manager; as in the shipped GameDefines, a resource's place in the list is its uniqueId (0 is "None").
    static void Machines(ResourceInfo[] resources, params SchematicsRecipeData[] recipes)
    {
        var all = new List<ResourceInfo> { Res(0, "None") };
        all.AddRange(resources);
        Defines(all.ToArray(), recipes);
        MachineManager._instance = new MachineManager();
    }

    /// <summary>
    /// Builds a machine of definition def at cell with forceBuild set and returns a typed ref.
    /// Setting dimensions to one changes the shared definition, so every later placement from the
    /// same def is also a single cell, and the neighbouring cells used by the tests stay distinct
    /// footprints.
    /// </summary>
    static MachineInstanceRef<T> Place<T, V>(V def, Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        def.dimensions = Vector3Int.one;
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID, forceBuild: true).Cast<T>();
    }

    static void Tick(int ticks)
    {
        // One UpdateAll per tick. Every timing in these tests counts these calls, not seconds.
        for (int tick = 0; tick < ticks; tick++) MachineManager.instance.UpdateAll();
    }

    [Fact]
    public void RemovingAMachineFreesItsSlotForTheNextBuildButNeverItsId()
    {
        // Each test starts with EngineLoop.Reset and then Machines, which replaces the static
        // manager instance, before any definition is registered.
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        Machines(new[] { ore });
        var def = ScriptableObject.CreateInstance<SmelterDefinition>();
        def.Register(MachineManager.instance);
        // Built without Place, so this definition keeps its own dimensions. The two cells are four
        // apart on x.
        var first = def.BuildGenericHelper(0, new Vector3Int(0, 0, 0), def.MACHINE_ID);
        var second = def.BuildGenericHelper(0, new Vector3Int(4, 0, 0), def.MACHINE_ID);
        // Two live smelters must carry distinct instance ids, and both count toward the manager's
        // total.
        Assert.NotEqual(first.instanceId, second.instanceId);
        Assert.Equal(2, MachineManager.instance.GetTotalMachineCount());

        // Loads 3 ore into the first smelter's input so deconstruction has something to return.
        // The assertion sums every returned stack with the ore id, so the check still sees 3 if
        // the ore comes back split across stacks.
        first.Cast<SmelterInstance>().Get().GetInputInventory().AddResources(ore.uniqueId, 3);
        var returned = first.Cast<SmelterInstance>().GetAllResourcesOnDeconstruct();
        Assert.Equal(3, returned.Where(stack => stack.id == ore.uniqueId).Sum(stack => stack.count));

        // After Destroy, the old ref must fail both lookups: direct verification and lookup by its
        // instance id. Only second is left in the definition's list.
        MachineManager.instance.Destroy(first);
        Assert.Equal(1, def.GetMachineList().liveMachineCount);
        Assert.False(MachineManager.instance.VerifyRef(first));
        Assert.False(MachineManager.instance.GetRefFromId(first.instanceId, out _));

        // The new smelter takes over the freed slot, so it has the same index, but it gets an id
        // above every earlier one. The stale ref first therefore still fails verification although
        // its index now points at a live machine. The reused slot also starts with an empty input
        // inventory.
        var third = def.BuildGenericHelper(0, new Vector3Int(8, 0, 0), def.MACHINE_ID);
        Assert.Equal(first.index, third.index);
        Assert.True(third.instanceId > second.instanceId);
        Assert.False(MachineManager.instance.VerifyRef(first));
        Assert.Equal(0, third.Cast<SmelterInstance>().Get().GetInputInventory().GetResourceCount(ore.uniqueId));

        // Destroying through the stale ref again must leave third untouched: it stays valid, and
        // the total stays 2 (second and third).
        MachineManager.instance.Destroy(first);
        Assert.True(MachineManager.instance.VerifyRef(third));
        Assert.True(MachineManager.instance.GetRefFromId(third.instanceId, out _));
        Assert.Equal(2, MachineManager.instance.GetTotalMachineCount());
    }

    [Fact]
    public void ConveyorsCarryItemsSpacedApartOntoTheNextBeltAndIntoAnAssembler()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        Machines(new[] { ore });
        var beltDef = ScriptableObject.CreateInstance<ConveyorDefinition>();
        beltDef.beltSpeed = 2f;
        beltDef.Register(MachineManager.instance);
        var assemblerDef = ScriptableObject.CreateInstance<AssemblerDefinition>();
        assemblerDef.Register(MachineManager.instance);
        // Belt, belt and assembler sit in a straight line along z, one cell each.
        var first = Place<ConveyorInstance, ConveyorDefinition>(beltDef, new Vector3Int(0, 0, 0));
        var second = Place<ConveyorInstance, ConveyorDefinition>(beltDef, new Vector3Int(0, 0, 1));
        var assembler = Place<AssemblerInstance, AssemblerDefinition>(assemblerDef, new Vector3Int(0, 0, 2));

        // One call offering 3 items leaves remainder 2, so the first belt takes a single item
        // here. The other two are fed in the loop below.
        Assert.True(ConveyorInstance.AddResources(ref first.Get(), ore.uniqueId, out int remainder, 3));
        Assert.Equal(2, remainder);
        // After 24 ticks the item is still on the first belt. After 24 more it is on the second
        // belt and the assembler still has none.
        Tick(24);
        Assert.Equal(1, first.Get().curResCount);
        Assert.Equal(0, second.Get().curResCount);
        Tick(24);
        Assert.Equal(0, first.Get().curResCount);
        Assert.Equal(1, second.Get().curResCount);
        Assert.Equal(0, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));

        // Feeds one remaining item per tick, but only when the first belt accepts it, so items go
        // on one by one. In 256 ticks all 3 must reach the assembler and leave both belts empty.
        for (int tick = 0; tick < 256; tick++)
        {
            if (remainder > 0 && ConveyorInstance.AddResources(ref first.Get(), ore.uniqueId, out _, 1)) remainder--;
            MachineManager.instance.UpdateAll();
        }
        Assert.Equal(0, remainder);
        Assert.Equal(0, first.Get().curResCount + second.Get().curResCount);
        Assert.Equal(3, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
    }

    [Fact]
    public void InserterMovesOneItemASwingFromOutputToInputAndHoldsItWhileTheTargetIsFull()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var ingot = Res(2, "Iron Ingot");
        Machines(new[] { ore, ingot });
        var smelterDef = ScriptableObject.CreateInstance<SmelterDefinition>();
        smelterDef.Register(MachineManager.instance);
        var inserterDef = ScriptableObject.CreateInstance<InserterDefinition>();
        // With armLength 1, the inserter at z=1 works between the smelter at z=0 and the assembler
        // at z=2.
        inserterDef.cyclesPerMinute = 60f;
        inserterDef.armLength = 1;
        inserterDef.Register(MachineManager.instance);
        var assemblerDef = ScriptableObject.CreateInstance<AssemblerDefinition>();
        assemblerDef.Register(MachineManager.instance);
        var smelter = Place<SmelterInstance, SmelterDefinition>(smelterDef, new Vector3Int(0, 0, 0));
        var inserter = Place<InserterInstance, InserterDefinition>(inserterDef, new Vector3Int(0, 0, 1));
        var assembler = Place<AssemblerInstance, AssemblerDefinition>(assemblerDef, new Vector3Int(0, 0, 2));
        // A 12 kW generator goes on the cell beside the inserter (x=1, same z).
        var generatorDef = ScriptableObject.CreateInstance<PowerGeneratorDefinition>();
        generatorDef.kWPowerConsumption = 12;
        generatorDef.Register(MachineManager.instance);
        Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(1, 0, 1));
        // Ore goes into the smelter's input and must stay at 3 throughout, because the inserter
        // takes from the output side only.
        smelter.Get().GetInputInventory().AddResources(ore.uniqueId, 3);
        smelter.Get().GetOutputInventory().AddResources(ingot.uniqueId, 3);

        // After 120 ticks exactly one ingot has moved: the smelter goes from 3 to 2 and the
        // assembler from 0 to 1. The next 136 ticks, 256 in all, move the other two.
        Tick(120);
        Assert.Equal(2, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(1, assembler.Get().GetInputInventory().GetResourceCount(ingot.uniqueId));
        Tick(136);
        Assert.Equal(0, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(3, assembler.Get().GetInputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(3, smelter.Get().GetInputInventory().GetResourceCount(ore.uniqueId));

        // Tops up the assembler input until it refuses. left > 0 proves it is now full, and full
        // records that count.
        assembler.Get().GetInputInventory().AddResources(ingot.uniqueId, out int left, 10000);
        Assert.True(left > 0);
        int full = assembler.Get().GetInputInventory().GetResourceCount(ingot.uniqueId);
        // Adds two ingots. The inserter is expected to pick one up and keep holding it while the
        // target refuses, and the other ingot stays in the smelter.
        smelter.Get().GetOutputInventory().AddResources(ingot.uniqueId, 2);
        Tick(256);
        Assert.Equal(1, inserter.Get().currentHeldStackCount);
        Assert.Equal(1, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(full, assembler.Get().GetInputInventory().GetResourceCount(ingot.uniqueId));

        // Freeing 64 units lets the held ingot and then the last one through, giving full - 64 +
        // 2.
        assembler.Get().GetInputInventory().TryRemoveResources(ingot.uniqueId, 64);
        Tick(256);
        Assert.Equal(0, inserter.Get().currentHeldStackCount);
        Assert.Equal(0, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(full - 64 + 2, assembler.Get().GetInputInventory().GetResourceCount(ingot.uniqueId));
    }

    static SchematicsRecipeData PlateRecipe(ResourceInfo ore, ResourceInfo plate)
    {
        // A recipe that consumes 2 ore per plate in an assembler. The ore counts asserted below
        // follow from that 2.
        return Recipe(5, CraftingMethod.Assembler, new[] { ore }, new[] { 2 }, plate, 1);
    }

    [Fact]
    public void MachinesWithoutFullPowerMakeNoProgressAndAPoweredAssemblerCraftsOverTheRecipeTime()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var plate = Res(2, "Iron Plate");
        var recipe = PlateRecipe(ore, plate);
        Machines(new[] { ore, plate }, recipe);
        var drillDef = ScriptableObject.CreateInstance<DrillDefinition>();
        drillDef.Register(MachineManager.instance);
        // The drill sits at (8,0,8), away from both generators, and is expected to stay OutOfPower
        // with an empty output.
        var drill = Place<DrillInstance, DrillDefinition>(drillDef, new Vector3Int(8, 0, 8));
        var generatorDef = ScriptableObject.CreateInstance<PowerGeneratorDefinition>();
        generatorDef.kWPowerConsumption = 6;
        generatorDef.Register(MachineManager.instance);
        var assemblerDef = ScriptableObject.CreateInstance<AssemblerDefinition>();
        // With outputEfficiency 1, each finished craft is expected to add exactly one plate.
        assemblerDef.outputEfficiency = 1;
        assemblerDef.Register(MachineManager.instance);
        var assembler = Place<AssemblerInstance, AssemblerDefinition>(assemblerDef, new Vector3Int(0, 0, 0));
        Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(1, 0, 0));
        assembler.Get().targetRecipe = recipe;
        // 5 ore covers two crafts at 2 each and leaves 1.
        Assert.True(assembler.Get().AddResources(ore.uniqueId, out _, 5));

        // One 6 kW generator for the assembler's 12 kW: half satisfied.
        Tick(128);
        Assert.Equal(0.5f, assembler.Get().powerInfo.powerSatisfaction);
        Assert.Equal(MachineStatus.OutOfPower, assembler.Get().powerInfo.status);
        // At half power nothing is consumed: all 5 ore stay and no plate appears.
        Assert.Equal(5, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(0, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
        Assert.Equal(MachineStatus.OutOfPower, drill.Get().commonInfo.status);
        Assert.True(drill.Get().GetOutputInventory().IsEmpty());

        // A second generator against the assembler joins the network; power settles one tick later.
        Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(0, 0, 1));
        // Two 6 kW generators now cover the 12 kW. Crafting has started and taken 2 ore (5 to 3),
        // but no plate exists yet.
        Tick(32);
        Assert.Equal(1f, assembler.Get().powerInfo.powerSatisfaction);
        Assert.True(assembler.Get().isCrafting);
        Assert.Equal(3, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(0, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
        // 40 more ticks finish the first plate. After 128 more, the second craft has taken ore
        // from 3 to 1 and finished. 1 ore is too little for a third craft, so the status becomes
        // OutOfIngredients.
        Tick(40);
        Assert.Equal(1, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
        Tick(128);
        Assert.Equal(2, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
        Assert.Equal(1, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(MachineStatus.OutOfIngredients, assembler.Get().powerInfo.status);
    }

    [Fact]
    public void AnAssemblerCraftsOnlyWhileAFloorConnectsItToAFuelledGenerator()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var plate = Res(2, "Iron Plate");
        var coal = Res(3, "Coal");
        // The coal's fuelAmount and the generator's fuelConsumptionRate together set how long one
        // coal lasts. The tick counts below are tuned to these values.
        coal.fuelAmount = 2f;
        var recipe = PlateRecipe(ore, plate);
        Machines(new[] { ore, plate, coal }, recipe);
        var generatorDef = ScriptableObject.CreateInstance<PowerGeneratorDefinition>();
        generatorDef.usesFuel = true;
        generatorDef.fuelConsumptionRate = 1f;
        generatorDef.kWPowerConsumption = 100;
        generatorDef.Register(MachineManager.instance);
        var assemblerDef = ScriptableObject.CreateInstance<AssemblerDefinition>();
        assemblerDef.outputEfficiency = 1;
        assemblerDef.Register(MachineManager.instance);
        var floorDef = ScriptableObject.CreateInstance<FloorDefinition>();
        floorDef.Register(MachineManager.instance);
        var assembler = Place<AssemblerInstance, AssemblerDefinition>(assemblerDef, new Vector3Int(0, 0, 0));
        // The generator at x=2 and the assembler at x=0 leave x=1 empty.
        var generator = Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(2, 0, 0));
        assembler.Get().targetRecipe = recipe;
        // 6 ore is three crafts' worth at 2 each. The coal is the generator's only fuel.
        Assert.True(assembler.Get().AddResources(ore.uniqueId, out _, 6));
        Assert.True(generator.Get().AddResources(coal.uniqueId, out _, 1));

        // A gap between them: the generator burns, the assembler has no connection.
        Tick(16);
        Assert.Equal(MachineStatus.Working, generator.Get().commonInfo.status);
        Assert.False(assembler.Get().powerInfo.hasConnection);
        Assert.Equal(MachineStatus.OutOfPower, assembler.Get().powerInfo.status);
        Assert.Equal(6, assembler.Get().GetInputInventory().GetResourceCount(ore.uniqueId));

        // A floor in the gap carries the power across.
        var floor = Place<FloorInstance, FloorDefinition>(floorDef, new Vector3Int(1, 0, 0));
        Tick(72);
        Assert.True(assembler.Get().powerInfo.hasConnection);
        Assert.True(floor.Get().hasPowerSource);
        // Once the floor links them, both ends must report the same powerNetwork, and one plate is
        // done within 72 ticks.
        Assert.Equal(assembler.Get().powerInfo.powerNetwork, generator.Get().powerInfo.powerNetwork);
        Assert.Equal(1, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
        Assert.True(assembler.Get().isCrafting);

        // The coal burns out mid-craft: still connected, no longer supplied, the craft waits.
        Tick(128);
        Assert.Equal(MachineStatus.OutOfFuel, generator.Get().commonInfo.status);
        Assert.True(assembler.Get().powerInfo.hasConnection);
        Assert.Equal(0f, assembler.Get().powerInfo.powerSatisfaction);
        Assert.Equal(MachineStatus.OutOfPower, assembler.Get().powerInfo.status);
        // isCrafting stays true while the output stays at 1, so the craft is paused rather than
        // cancelled.
        Assert.True(assembler.Get().isCrafting);
        Assert.Equal(1, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));

        // A second coal restores supply, and the paused craft finishes within 64 ticks.
        Assert.True(generator.Get().AddResources(coal.uniqueId, out _, 1));
        Tick(64);
        Assert.Equal(2, assembler.Get().GetOutputInventory().GetResourceCount(plate.uniqueId));
    }

    [Fact]
    public void AGeneratorSuppliesPowerOnlyWhileItsFuelLasts()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var coal = Res(2, "Coal");
        coal.fuelAmount = 2f;
        Machines(new[] { ore, coal });
        var def = ScriptableObject.CreateInstance<PowerGeneratorDefinition>();
        def.usesFuel = true;
        def.fuelConsumptionRate = 1f;
        def.kWPowerConsumption = 100;
        def.Register(MachineManager.instance);
        // Built directly without Place, so the definition keeps its own dimensions.
        var generator = def.BuildGenericHelper(0, new Vector3Int(0, 0, 0), def.MACHINE_ID).Cast<PowerGeneratorInstance>();

        // With an empty fuel inventory, one tick is enough to show zero supply and OutOfFuel.
        Tick(1);
        Assert.Equal(0f, generator.Get().powerInfo.maxSupply);
        Assert.Equal(MachineStatus.OutOfFuel, generator.Get().commonInfo.status);
        // Ore is refused as fuel and coal is accepted. Only the coal has a fuelAmount set in this
        // test.
        Assert.False(generator.Get().AddResources(ore.uniqueId, out _, 1));
        Assert.True(generator.Get().AddResources(coal.uniqueId, out _, 1));

        // Within 64 ticks the coal has left the fuel inventory and the generator supplies its full
        // 100 kW. 96 ticks later the coal is spent and maxSupply drops back to 0.
        Tick(64);
        Assert.Equal(100f, generator.Get().powerInfo.maxSupply);
        Assert.Equal(MachineStatus.Working, generator.Get().commonInfo.status);
        Assert.Equal(0, generator.Get().GetFuelInventory().GetResourceCount(coal.uniqueId));
        Tick(96);
        Assert.Equal(0f, generator.Get().powerInfo.maxSupply);
        Assert.Equal(MachineStatus.OutOfFuel, generator.Get().commonInfo.status);
    }
}
