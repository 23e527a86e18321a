/*
 * Xunit checks of machines, belts, power, machine menus and research, written in two styles.
 * Isolated tests reset the engine and register hand-made definitions in a new MachineManager. They
 * place machines with Place and advance with Tick, which calls UpdateAll without running frames.
 * Tests named FromTheStart begin a new game through StartupTests and act as the player would:
 * Select and BuildAt aim the builder and press keys, Craft sends craft actions, and Crank
 * interacts with a generator. Menu clicks go through Click, which re-checks the open menu's grids
 * against the inventories; time passes only through Frames, and state lives in shared singletons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestWorld;

public class MachineJobTests
{
    /// <summary>
    /// Place forces the definition to a one-cell footprint, builds at the cell with forceBuild, and
    /// casts the generic ref to the instance type. The dimensions change stays on the definition,
    /// so later placements from it are one cell too.
    /// </summary>
    static MachineInstanceRef<T> Place<T, V>(V def, Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        def.dimensions = Vector3Int.one;
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID, forceBuild: true).Cast<T>();
    }

    static void Tick(int ticks)
    {
        for (int tick = 0; tick < ticks; tick++) MachineManager.instance.UpdateAll();
    }

    /// <summary>
    /// The definition registers on MachineManager.instance, so each caller first sets
    /// MachineManager._instance to a new manager.
    /// </summary>
    static T Registered<T>() where T : ScriptableObject, IMachineDefinition
    {
        var def = ScriptableObject.CreateInstance<T>();
        def.Register(MachineManager.instance);
        return def;
    }

    /// <summary>
    /// Build takes the first shipped definition of type V and builds without forceBuild, unlike
    /// Place.
    /// </summary>
    static MachineInstanceRef<T> Build<T, V>(Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        var def = GameDefines.instance.buildableResources.OfType<V>().First();
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID).Cast<T>();
    }

    static void Frames(int frames)
    {
        for (int frame = 0; frame < frames; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void FromTheStartOreIsSmeltedAndCarriedOnWhileADrillOnBareGroundLeavesTheFactoryTickingAndAnElevatorWantsItsItems()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var player = Player.instance;
        var ore = SaveState.GetResInfoFromId(1);
        var ingot = GameDefines.instance.schematicsRecipeEntries.First(r => r.craftingMethod == CraftingMethod.Smelter && r.ingTypes[0] == ore).outputTypes[0];
        var smelter = Build<SmelterInstance, SmelterDefinition>(new Vector3Int(140, 10, 140));
        var inserter = Build<InserterInstance, InserterDefinition>(new Vector3Int(140, 10, 142));
        var chest = Build<ChestInstance, ChestDefinition>(new Vector3Int(140, 10, 143));
        var drill = Build<DrillInstance, DrillDefinition>(new Vector3Int(144, 10, 140));
        var generator = Build<PowerGeneratorInstance, PowerGeneratorDefinition>(new Vector3Int(142, 10, 140));
        var elevator = Build<RepairableElevatorInstance, RepairableElevatorDefinition>(new Vector3Int(180, 10, 180));
        Assert.False(new CompleteRepairElevatorInfo { machineId = elevator.instanceId }.CompleteRepair());

        // Resource 3 goes singly into smelter inventory 1, and three single transfers put ore into
        // inventory 0, each call returning the number moved. The generator is cranked before and
        // midway through the frames.
        var coal = SaveState.GetResInfoFromId(3);
        int coalSlot = player.inventory.myInv.GetFirstSlotWithResource(coal.uniqueId, out _);
        Assert.Equal(1, Inventory.TransferResourcesWithPlayer(smelter, true, 1, coalSlot, SlotTransferMode.Single, player.inventory.myInv.myStacks[coalSlot], 0));
        Crank(generator);
        int slot = player.inventory.myInv.GetFirstSlotWithResource(ore.uniqueId, out _);
        Assert.Equal(3, Inventory.TransferResourcesWithPlayer(smelter, true, 0, slot, SlotTransferMode.Single, player.inventory.myInv.myStacks[slot])
            + Inventory.TransferResourcesWithPlayer(smelter, true, 0, slot, SlotTransferMode.Single, player.inventory.myInv.myStacks[slot])
            + Inventory.TransferResourcesWithPlayer(smelter, true, 0, slot, SlotTransferMode.Single, player.inventory.myInv.myStacks[slot]));
        int tick = MachineManager.instance.curTick;
        Frames(60 * 6);
        Crank(generator);
        Frames(60 * 6);

        // Over the 720 frames more than 600 machine ticks must pass while the drill with no ore
        // stays DepletedOfOre. The three ingots are counted wherever they ended: smelter output,
        // chest, or the inserter's held stack.
        Assert.True(MachineManager.instance.curTick - tick > 60 * 10);
        Assert.Equal(0, smelter.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(3, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId) + chest.GetInventory(0).GetResourceCount(ingot.uniqueId) + inserter.Get().currentHeldStackCount);
        Assert.True(chest.GetInventory(0).GetResourceCount(ingot.uniqueId) > 1);
        Assert.Equal(MachineStatus.DepletedOfOre, drill.Get().commonInfo.status);
    }

    [Fact]
    public void OreTransferredByThePlayerPicksTheSmelterRecipeAndBurnsTheFuelInTheFuelInventory()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var ingot = Res(2, "Iron Ingot");
        var coal = Res(3, "Coal");
        coal.fuelAmount = 10f;
        // Resource 0 is registered as None ahead of the real resources, as in the other isolated
        // tests.
        Defines(new[] { Res(0, "None"), ore, ingot, coal }, Recipe(10, CraftingMethod.Smelter, new[] { ore }, new[] { 1 }, ingot, 1));
        var player = NewPlayer();
        MachineManager._instance = new MachineManager();
        var smelterDef = Registered<SmelterDefinition>();
        smelterDef.craftingEfficiency = 1f;
        smelterDef.usesFuel = true;
        var smelter = Place<SmelterInstance, SmelterDefinition>(smelterDef, new Vector3Int(0, 0, 0));

        player.inventory.AddResources(coal.uniqueId, 1);
        int coalSlot = player.inventory.myInv.GetFirstSlotWithResource(coal.uniqueId, out _);
        // Coal goes into inventory 1 and ore into inventory 0. With one coal and two ore, 192
        // ticks must turn both ore into ingots.
        Assert.Equal(1, Inventory.TransferResourcesWithPlayer(smelter, true, 1, coalSlot, SlotTransferMode.All, player.inventory.myInv.myStacks[coalSlot], 0));
        player.inventory.AddResources(ore.uniqueId, 2);
        int slot = player.inventory.myInv.GetFirstSlotWithResource(ore.uniqueId, out _);
        Assert.Equal(2, Inventory.TransferResourcesWithPlayer(smelter, true, 0, slot, SlotTransferMode.All, player.inventory.myInv.myStacks[slot]));
        Tick(64 * 3);

        Assert.Equal(2, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
        Assert.Equal(0, smelter.Get().GetInputInventory().GetResourceCount(ore.uniqueId));
    }

    [Fact]
    public void APoweredDrillMinesItsVeinAndOnBareGroundTheFactoryKeepsTicking()
    {
        EngineLoop.Reset();
        var ore = ScriptableObject.CreateInstance<VoxelMaterial>();
        ore.uniqueId = 1;
        ore.maxStackCount = 64;
        var ingot = Res(2, "Iron Ingot");
        Defines(new ResourceInfo[] { Res(0, "None"), ore, ingot }, Recipe(10, CraftingMethod.Smelter, new ResourceInfo[] { ore }, new[] { 1 }, ingot, 1));
        MachineManager._instance = new MachineManager();
        VoxelManager._instance = null;
        // Voxel value 1 names list entry 1, the ore material, whose uniqueId is also 1. Entry 0 is
        // null, and a dug voxel reads 0.
        VoxelManager.instance.voxelMaterials = new List<VoxelMaterial> { null, ore };
        var drillDef = Registered<DrillDefinition>();
        drillDef.kWPowerConsumption = 6;
        drillDef.digRate = 4f;
        drillDef.digPower = 1;
        drillDef.outputCapacity = 10f;
        // A dig volume one cell wide and two high covers both ore voxels set below, (8,0,8) and
        // (8,1,8). The drill on the vein must therefore yield 2 ore and clear the upper voxel.
        drillDef.digDimensions = new Vector3Int(1, 2, 1);
        var generatorDef = Registered<PowerGeneratorDefinition>();
        generatorDef.kWPowerConsumption = 12;
        var smelterDef = Registered<SmelterDefinition>();
        smelterDef.craftingEfficiency = 1f;

        VoxelManager.instance.TryGetChunkAndIndex(new Vector3Int(8, 0, 8), out int chunk, out int index);
        VoxelManager.instance.chunkData[chunk].voxels[index] = 1;
        VoxelManager.instance.TryGetChunkAndIndex(new Vector3Int(8, 1, 8), out chunk, out index);
        VoxelManager.instance.chunkData[chunk].voxels[index] = 1;
        // Each drill gets a generator in the cell beside it. The second drill stands where no
        // voxel was set.
        var onVein = Place<DrillInstance, DrillDefinition>(drillDef, new Vector3Int(8, 0, 8));
        var onBareGround = Place<DrillInstance, DrillDefinition>(drillDef, new Vector3Int(0, 0, 8));
        Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(7, 0, 8));
        Place<PowerGeneratorInstance, PowerGeneratorDefinition>(generatorDef, new Vector3Int(1, 0, 8));
        var smelter = Place<SmelterInstance, SmelterDefinition>(smelterDef, new Vector3Int(4, 0, 0));
        // The smelter is handed ore directly but has no generator beside it, and the test asserts
        // it yields no ingot.
        smelter.AddResources(ore.uniqueId, out _, 2);

        Tick(64 * 4);

        Assert.Equal(2, onVein.Get().GetOutputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(0, VoxelManager.instance.GetVoxel(new Vector3Int(8, 1, 8)));
        Assert.Equal(MachineStatus.DepletedOfOre, onBareGround.Get().commonInfo.status);
        Assert.Equal(0, smelter.Get().GetOutputInventory().GetResourceCount(ingot.uniqueId));
    }

    [Fact]
    public void APlanterTicksAndAThresherThreshesWhatArrivesWithFuel()
    {
        EngineLoop.Reset();
        var wheat = Res(1, "Wheat");
        var flour = Res(2, "Flour");
        var coal = Res(3, "Coal");
        coal.fuelAmount = 10f;
        // The thresher recipe makes 2 flour per wheat, so 2 wheat with one coal must give 4 flour
        // within 192 ticks. The planter, given nothing, keeps its first slot Empty.
        Defines(new[] { Res(0, "None"), wheat, flour, coal }, Recipe(12, CraftingMethod.Thresher, new[] { wheat }, new[] { 1 }, flour, 2));
        MachineManager._instance = new MachineManager();
        var planter = Place<PlanterInstance, PlanterDefinition>(Registered<PlanterDefinition>(), new Vector3Int(0, 0, 0));
        var thresherDef = Registered<ThresherDefinition>();
        thresherDef.usesFuel = true;
        thresherDef.fuelConsumptionRate = 1f;
        var thresher = Place<ThresherInstance, ThresherDefinition>(thresherDef, new Vector3Int(4, 0, 0));

        thresher.AddResources(coal.uniqueId, out _, 1);
        thresher.AddResources(wheat.uniqueId, out _, 2);
        Tick(64 * 3);

        Assert.Equal(PlanterInstance.PlantState.Empty, planter.Get().plantSlots[0].state);
        Assert.Equal(0, thresher.Get().GetInputInventory().GetResourceCount(wheat.uniqueId));
        Assert.Equal(4, thresher.Get().GetOutputInventory().GetResourceCount(flour.uniqueId));
    }

    [Fact]
    public void ABeltIntoAFullAssemblerKeepsItsItem()
    {
        EngineLoop.Reset();
        var plate = Res(1, "Iron Plate");
        Defines(new[] { Res(0, "None"), plate });
        MachineManager._instance = new MachineManager();
        var assembler = Place<AssemblerInstance, AssemblerDefinition>(Registered<AssemblerDefinition>(), new Vector3Int(0, 0, 0));
        // A ConveyorConnection whose machineRef is the assembler is the belt end that hands items
        // to it.
        var port = new ConveyorConnection { machineRef = assembler.AsGeneric() };

        Assert.True(port.TryHandleOutgoingIntoIntakePort(plate.uniqueId, 0f));
        // Adding 100000 fills the input inventory to whatever it can hold. That count is kept to
        // show that the refused offer leaves it unchanged.
        assembler.Get().GetInputInventory().AddResources(plate.uniqueId, out _, 100000);
        int full = assembler.Get().GetInputInventory().GetResourceCount(plate.uniqueId);
        Assert.False(port.TryHandleOutgoingIntoIntakePort(plate.uniqueId, 0f));
        Assert.Equal(full, assembler.Get().GetInputInventory().GetResourceCount(plate.uniqueId));
    }

    [Fact]
    public void AWaterWheelSuppliesPowerAndAMemoryTreeRunsInItsOwnList()
    {
        EngineLoop.Reset();
        Defines(new[] { Res(0, "None") });
        MachineManager._instance = new MachineManager();
        var wheelDef = Registered<WaterWheelDefinition>();
        // With torqueProduction 2, two ticks must give a maxSupply of 10. Registering the memory
        // tree definition must give that type its own MemoryTreeMachineList.
        wheelDef.torqueProduction = 2;
        var wheel = Place<WaterWheelInstance, WaterWheelDefinition>(wheelDef, new Vector3Int(0, 0, 0));
        Registered<MemoryTreeDefinition>();

        Tick(2);

        Assert.Equal(10f, wheel.Get().powerInfo.maxSupply);
        Assert.IsType<MemoryTreeMachineList>(MachineManager.instance.GetMachineList(MachineTypeEnum.MemoryTree));
    }

    /// <summary>
    /// Give moves the player's first stack of the resource into the given machine inventory with
    /// the given mode and returns how many moved.
    /// </summary>
    static int Give<T>(MachineInstanceRef<T> machine, int resId, SlotTransferMode mode, int inventory = 0) where T : struct, IMachineInstance<T>
    {
        var inv = Player.instance.inventory.myInv;
        int slot = inv.GetFirstSlotWithResource(resId, out _);
        return Inventory.TransferResourcesWithPlayer(machine, true, inventory, slot, mode, inv.myStacks[slot]);
    }

    [Fact]
    public void FromTheStartADrillsOreGoesByInserterAndBeltIntoASmelterFuelledByAnInserterFromACoalChest()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        // Parts 4 to 7 are crafted once each before building. The layout puts a drill, three
        // inserters, five belts, the smelter and two chests around the generator.
        var (inserter, platform) = (Shipped<InserterDefinition>(), Shipped<FloorDefinition>());
        foreach (int part in new[] { 4, 5, 6, 7 }) Craft(SaveState.GetResInfoFromId(part));
        var generator = BuiltAt(Shipped<PowerGeneratorDefinition>(), new Vector3Int(6, 2, 8)).Cast<PowerGeneratorInstance>();
        BuiltAt(Shipped<DrillDefinition>(), new Vector3Int(8, 2, 6));
        Craft(inserter, 5);
        Craft(Shipped<ChestDefinition>(), 2);
        BuiltAt(inserter, new Vector3Int(8, 2, 8));
        BuiltAt(inserter, new Vector3Int(8, 2, 11));
        BuiltAt(inserter, new Vector3Int(5, 2, 9));
        Select(Shipped<ConveyorDefinition>());
        BuildAt(new Vector3(8.5f, 2f, 9.5f));
        BuildAt(new Vector3(8.5f, 2f, 10.5f));
        BuildAt(new Vector3(5.5f, 2f, 10.5f));
        // This belt is placed with R in place of Use. The later belt assertions show the run
        // turning here with rotation index 1 and a counterclockwise corner, and the next belt
        // keeping rotation 1.
        BuildAt(new Vector3(5.5f, 2f, 12.5f), "R");
        BuildAt(new Vector3(6.5f, 2f, 12.5f));
        var smelter = BuiltAt(Shipped<SmelterDefinition>(), new Vector3Int(8, 2, 12));
        Select(Shipped<ChestDefinition>());
        BuildAt(new Vector3(9f, 2f, 16f));
        BuildAt(new Vector3(5f, 2f, 8f));
        // Each chest is aimed at one point and then fetched at the cell where the test expects its
        // ref: (9,2,15) for the coal chest and (5,2,8) for the ore chest.
        var (chest, oreChest) = (WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(9, 2, 15)), WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(5, 2, 8)));
        Select(inserter);
        Press("R");
        BuiltAt(inserter, new Vector3Int(7, 2, 12));
        Press("R");
        BuiltAt(inserter, new Vector3Int(9, 2, 14));
        // Only the platform at (7,2,10) is built here. For three seconds the coal chest keeps all
        // it was given and the smelter's fuel inventory stays empty; coal starts to move only once
        // (7,2,11) is added.
        BuiltAt(platform, new Vector3Int(7, 2, 10));
        int coal = Count(3);
        // A left click on the coal slot moves the player's whole coal stack into the chest, and a
        // right click on the ore slot moves part of the ore into the ore chest. coal records what
        // the player held.
        InTheMenu(chest, (UIManager.instance.inventoryAndStorageMenu.playerInventoryUI, Slot(3), true));
        InTheMenu(oreChest, (UIManager.instance.inventoryAndStorageMenu.playerInventoryUI, Slot(1), false));
        int ore = oreChest.GetInventory(0).GetResourceCount(1);
        Crank(generator);
        Frames(60 * 3);
        Assert.Equal((coal, 0), (chest.GetInventory(0).GetResourceCount(3), smelter.GetInventory(1).GetResourceCount(3)));

        BuiltAt(platform, new Vector3Int(7, 2, 11));
        Frames(60 * 4);
        Assert.True(chest.GetInventory(0).GetResourceCount(3) < coal && smelter.GetInventory(1).GetResourceCount(3) > 0);
        Frames(60 * 4);
        // The generator then wants cranking, and over the next three seconds the coal count does
        // not change. Four cranks five seconds apart restart the flow.
        Assert.Equal(MachineStatus.NeedCranking, generator.Get().commonInfo.status);
        coal = chest.GetInventory(0).GetResourceCount(3);
        Frames(60 * 3);
        Assert.Equal(coal, chest.GetInventory(0).GetResourceCount(3));
        for (int crank = 0; crank < 4; crank++)
        {
            Crank(generator);
            Frames(60 * 5);
        }

        Assert.True(chest.GetInventory(0).GetResourceCount(3) < coal);
        Assert.True(smelter.GetInventory(2).GetResourceCount(4) > 1);
        Assert.Equal(0, smelter.GetInventory(0).GetResourceCount(3));
        // The belts from (5,2,10) to (6,2,12) are read in order to check their rotation and shape.
        // The test then checks that no ore is left in the ore chest or on any belt, and that the
        // smelter's ore plus its resource 4 output reach at least the ore first put in the chest.
        var run = new[] { new Vector3Int(5, 2, 10), new Vector3Int(5, 2, 11), new Vector3Int(5, 2, 12), new Vector3Int(6, 2, 12) }.Select(cell => WorldGrid.inst.GetMachineInstanceRefAt(cell).Cast<ConveyorInstance>().Get()).ToList();
        var (straight, corner) = (ConveyorInstance.BeltShape.Straight, ConveyorInstance.BeltShape.Counterclockwise);
        Assert.Equal(new[] { (0, straight), (0, straight), (1, corner), (1, straight) }, run.Select(belt => (belt.gridInfo.rotationIndex, belt.beltShape)));
        Assert.Equal((0, 0), (oreChest.GetInventory(0).GetResourceCount(1), run.Sum(belt => belt.curResCount)));
        Assert.True(ore > 0 && smelter.GetInventory(0).GetResourceCount(1) + smelter.GetInventory(2).GetResourceCount(4) >= ore);
    }

    [Fact]
    public void FromTheStartABiofuelGeneratorFedCoalByAnInserterStartsAfterACrankAndKeepsItsNetworkRunningWhileTheCoalLasts()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        // The biofuel generator is the one shipped PowerGeneratorDefinition with usesFuel; Single
        // throws unless exactly one matches.
        var biofuel = GameDefines.instance.buildableResources.OfType<PowerGeneratorDefinition>().Single(info => info.usesFuel);
        var generator = BuiltAt(Shipped<PowerGeneratorDefinition>(), new Vector3Int(6002, 0, 6004)).Cast<PowerGeneratorInstance>();
        foreach (int part in new[] { 4, 5, 6, 7 }) Craft(SaveState.GetResInfoFromId(part));
        Craft(Shipped<ChestDefinition>());
        var chest = BuiltAt(Shipped<ChestDefinition>(), new Vector3Int(6000, 0, 6000));
        Craft(biofuel);
        Craft(Shipped<InserterDefinition>());
        BuiltAt(Shipped<InserterDefinition>(), new Vector3Int(6000, 0, 6002));
        Select(biofuel);
        BuildAt(new Vector3(6001f, 0f, 6004f));
        // The burner is aimed at (6001,0,6004) and found at (6000,0,6003).
        var burner = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(6000, 0, 6003)).Cast<PowerGeneratorInstance>();
        var assembler = BuiltAt(Shipped<AssemblerDefinition>(), new Vector3Int(6005, 0, 6005)).Cast<AssemblerInstance>();
        Craft(SaveState.GetResInfoFromId(4), 4);
        // A right click puts part of the player's coal in the chest. After only the burner is
        // cranked and three seconds pass, the chest still holds 5 and the burner is out of fuel.
        InTheMenu(chest, (UIManager.instance.inventoryAndStorageMenu.playerInventoryUI, Slot(3), false));
        Crank(burner);
        Frames(60 * 3);
        Assert.Equal((5, MachineStatus.OutOfFuel), (chest.GetInventory(0).GetResourceCount(3), burner.Get().commonInfo.status));

        // Cranking the hand generator powers the network. Fifteen seconds later the chest is
        // empty, the hand generator needs cranking again and the burner is working.
        Crank(generator);
        Frames(60 * 15);
        Assert.Equal((0, MachineStatus.NeedCranking, MachineStatus.Working), (chest.GetInventory(0).GetResourceCount(3), generator.Get().commonInfo.status, burner.Get().commonInfo.status));
        var menu = UIManager.instance.assemblerMenu;
        UIManager.instance.OpenMachineMenu(assembler);
        Frames(2);
        // The recipe is picked by clicking the slot whose index in resIdsCached matches the first
        // Assembler recipe with output resource 6. Resource 4 is then clicked in from the player
        // grid.
        var plates = GameDefines.instance.schematicsRecipeEntries.FindIndex(r => r.craftingMethod == CraftingMethod.Assembler && r.outputTypes[0].uniqueId == 6);
        menu.slots[menu.resIdsCached.IndexOf(plates)].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        Click(menu.playerInventoryUI, Slot(4));
        Press("Escape");
        Frames(60 * 3);
        Assert.True(assembler.Get().GetOutputInventory().GetResourceCount(6) > 0);
        Frames(60 * 40);
        // After forty more seconds the burner is out of fuel and the assembler's powerSatisfaction
        // is 0.
        Assert.Equal((MachineStatus.OutOfFuel, 0f), (burner.Get().commonInfo.status, assembler.Get().powerInfo.powerSatisfaction));
    }

    /// <summary>
    /// Slot returns the index of the player's first slot holding the resource.
    /// </summary>
    internal static int Slot(int resId) => Player.instance.inventory.myInv.GetFirstSlotWithResource(resId, out _);

    /// <summary>A grid's slots show the stacks, slot for slot: each item and its count.</summary>
    internal static void Shows(InventoryUI grid, ResourceStack[] stacks) =>
        Assert.Equal(stacks.Select(s => (s.id, s.id == 0 ? "" : s.count.ToString())), grid.slots.Take(stacks.Length).Select(s => (s._resourceType.uniqueId, s.count)));

    /// <summary>The open menu's grids show what they hold: its player grid the player's stacks, its machine grids the open machine's.</summary>
    internal static void ShowsMine()
    {
        // The focused menu's type varies between machines, so its playerInventoryUI is read
        // through dynamic. Child grids are then checked, inactive ones included through the true
        // argument. Grids whose ui has no inventory are skipped, and the rest are compared with
        // the open machine's inventory at the same invIndex.
        var menu = UIManager.instance.focusedMenu;
        Shows((InventoryUI)((dynamic)menu).playerInventoryUI, Player.instance.inventory.myInv.myStacks);
        foreach (var grid in menu.GetComponentsInChildren<InventoryGridUI>(true).Where(grid => grid.ui.HasInventory()))
            Shows(grid.ui, InventoryUIController.openMachine.GetInventory(grid.ui.invIndex).myStacks);
    }

    static void Click(InventoryUI grid, int slot, bool isLeftClick = true)
    {
        // Every click is followed by ShowsMine, so a test fails at the first click after which a
        // grid disagrees with the inventory behind it.
        grid.gridComponent.HandleClickSlot(slot, isLeftClick);
        ShowsMine();
    }

    /// <summary>The machine's menu opened by UIManager.OpenMachineMenu (the step E takes after the raycast's hit), the slots clicked through their grids, Escape; the menu's grids (the player's and the machine's) are checked on opening and after each click.</summary>
    internal static void InTheMenu(GenericMachineInstanceRef machine, params (InventoryUI grid, int slot, bool isLeftClick)[] clicks)
    {
        // Two frames pass between OpenMachineMenu and the first grid check, as in the tests that
        // open menus themselves.
        UIManager.instance.OpenMachineMenu(machine);
        Frames(2);
        ShowsMine();
        foreach (var (grid, slot, isLeftClick) in clicks) Click(grid, slot, isLeftClick);
        Press("Escape");
    }

    /// <summary>The player's way to a machine: the buildable on the toolbar through the shortcut editor, the aim at the cell, Use.</summary>
    internal static GenericMachineInstanceRef BuiltAt(BuilderInfo info, Vector3Int cell)
    {
        // Select runs only when the builder's current info differs, so repeated builds of one kind
        // skip the shortcut editor. The aim point is the centre of the cell's floor.
        if (Player.instance.builder.CurrentBuilderInfo != info) Select(info);
        BuildAt((Vector3)cell + new Vector3(0.5f, 0f, 0.5f));
        return WorldGrid.inst.GetMachineInstanceRefAt(cell);
    }

    [Fact]
    public void FromTheStartClicksInTheMenusEmptyASmeltersSlotsAndFillAThresherAndAnAssemblerWhoseRecipeIsSetThereAndItCraftsWhatItIsGiven()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var smelter = BuiltAt(Shipped<SmelterDefinition>(), new Vector3Int(300, 0, 300));
        var assembler = BuiltAt(Shipped<AssemblerDefinition>(), new Vector3Int(310, 0, 300)).Cast<AssemblerInstance>();
        var generator = BuiltAt(Shipped<PowerGeneratorDefinition>(), new Vector3Int(313, 0, 300)).Cast<PowerGeneratorInstance>();
        var ui = UIManager.instance;
        var inv = Player.instance.inventory.myInv;
        var smelterMenu = ui.smelterMenu;
        ui.OpenMachineMenu(smelter);
        Frames(2);
        // A left click moves the whole coal stack into fuel inventory 1, and a right click moves
        // half the ore. Since the player keeps 10 and the smelter input holds 10, the player held
        // 20.
        Click(smelterMenu.playerInventoryUI, Slot(3));
        Click(smelterMenu.playerInventoryUI, Slot(1), false);
        Assert.Equal((0, 10, 10, 10), (Count(3), Count(1), smelter.GetInventory(1).GetResourceCount(3), smelter.GetInventory(0).GetResourceCount(1)));
        Press("Escape");
        Frames(60 * 25);
        ui.OpenMachineMenu(smelter);
        Frames(2);
        // After 25 seconds, the test takes the output slot holding resource 4, then fuel slot 0,
        // then puts half the player's 10 ore back in. The result is 10 taken from output, 7 coal
        // returned (3 burned) and 5 ore on each side.
        Click(smelterMenu.outputInventoryUI, smelter.GetInventory(2).GetFirstSlotWithResource(4, out _));
        Click(smelterMenu.fuelInventoryUI, 0);
        Click(smelterMenu.playerInventoryUI, Slot(1), false);
        Assert.Equal((10, 10 - 3, 5, 5), (Count(4), Count(3), Count(1), smelter.GetInventory(0).GetResourceCount(1)));
        // Clicking input slot 0 returns the 5 ore. Output slot 0 is empty by then, so the counts
        // stay 10 and 10.
        Click(smelterMenu.inputInventoryUI, 0);
        Click(smelterMenu.outputInventoryUI, 0);
        Assert.Equal((10, 10), (Count(1), Count(4)));
        Press("Escape");
        InTheMenu(smelter);

        var menu = ui.assemblerMenu;
        var click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ui.OpenMachineMenu(assembler);
        Frames(2);
        // Clicking the last recipe slot leaves targetRecipe null; clicking the recipe with output
        // 6 then sets it.
        menu.slots[^1].OnPointerClick(click);
        Assert.Null(assembler.Get().targetRecipe);
        var plates = GameDefines.instance.schematicsRecipeEntries.FindIndex(r => r.craftingMethod == CraftingMethod.Assembler && r.outputTypes[0].uniqueId == 6);
        menu.slots[menu.resIdsCached.IndexOf(plates)].OnPointerClick(click);
        Assert.Equal(GameDefines.instance.schematicsRecipeEntries[plates], assembler.Get().targetRecipe);
        // A left click on the player's last slot comes first. The right click on resource 4 gives
        // half of 10, and clicking the assembler's slot brings all 5 back.
        Click(menu.playerInventoryUI, inv.myStacks.Length - 1);
        Click(menu.playerInventoryUI, Slot(4), false);
        Assert.Equal((5, 5), (Count(4), assembler.GetInventory(0).GetResourceCount(4)));
        Click(menu.inputInventoryUI, assembler.GetInventory(0).GetFirstSlotWithResource(4, out _));
        Assert.Equal((10, 0), (Count(4), assembler.GetInventory(0).GetResourceCount(4)));
        // Five of resource 4 go back in before the menu closes. Two cranks, each followed by five
        // seconds, must yield ten of resource 6.
        Click(menu.playerInventoryUI, Slot(4), false);
        Press("Escape");
        InTheMenu(assembler);
        var thresherInfo = Shipped<ThresherDefinition>();
        Craft(thresherInfo);
        var thresher = BuiltAt(thresherInfo, new Vector3Int(320, 0, 300)).Cast<ThresherInstance>();
        var thresherMenu = (ThresherUI)ui.machineMenus[(int)MachineTypeEnum.Thresher];
        ui.OpenMachineMenu(thresher);
        Frames(2);
        Click(thresherMenu.playerInventoryUI, Slot(2));
        Assert.Equal(10, thresher.Get().GetInputInventory().GetResourceCount(2));
        Click(thresherMenu.inputInventoryUI.ui, thresher.Get().GetInputInventory().GetFirstSlotWithResource(2, out _));
        Assert.Equal((10, 0), (Count(2), thresher.Get().GetInputInventory().GetResourceCount(2)));
        Press("Escape");
        InTheMenu(thresher);
        Crank(generator);
        Frames(60 * 5);
        Crank(generator);
        Frames(60 * 5);

        Assert.Equal(10, assembler.Get().GetOutputInventory().GetResourceCount(6));
        int held = Count(6), made = assembler.GetInventory(1).GetFirstSlotWithResource(6, out _);
        // Shown reads the display name and count text of the output slot that holds the made
        // items.
        string Shown() => menu.outputInventoryUI.slots[made]._resourceType.displayName + " " + menu.outputInventoryUI.slots[made].count;
        ui.OpenMachineMenu(assembler);
        Frames(2);
        Assert.Equal("Iron Plate 10", Shown());
        // A right click takes half (5 of 10) and a left click takes the rest. The empty slot then
        // shows NONE with empty count text, and a further click changes nothing.
        Click(menu.outputInventoryUI, made, false);
        Assert.Equal((held + 5, "Iron Plate 5"), (Count(6), Shown()));
        Click(menu.outputInventoryUI, made);
        Assert.Equal((held + 10, "NONE "), (Count(6), Shown()));
        Click(menu.outputInventoryUI, made);
        Assert.Equal((held + 10, "NONE "), (Count(6), Shown()));
    }

    [Fact]
    public void FromTheStartClicksInTheMenusFillAndEmptyAPlanterARunningTerminalAndAnElevatorWhoseRepairUsesThemUpAndAGateCountsThemAndItsButtonCompletesIt()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        var smelterMenu = ui.smelterMenu;
        var smelters = new[] { BuiltAt(Shipped<SmelterDefinition>(), new Vector3Int(400, 0, 410)), BuiltAt(Shipped<SmelterDefinition>(), new Vector3Int(410, 0, 410)) };
        // Smelter 0 gets half the coal and half the ore by right clicks. Smelter 1 gets the
        // remaining coal by right click and all of resource 2 by left click.
        InTheMenu(smelters[0], (smelterMenu.playerInventoryUI, Slot(3), false), (smelterMenu.playerInventoryUI, Slot(1), false));
        InTheMenu(smelters[1], (smelterMenu.playerInventoryUI, Slot(3), false), (smelterMenu.playerInventoryUI, Slot(2), true));
        BuildJobTests.DigOre(new Vector3(5.5f, 4f, 5.5f), new Vector3(9.5f, 4f, 5.5f), new Vector3(15.5f, 4f, 5.5f));
        foreach (int part in new[] { 4, 5, 6, 7 }) Craft(SaveState.GetResInfoFromId(part));
        // Each of the four machines is crafted and then built ten cells apart along x, starting at
        // 401.
        var built = new BuilderInfo[] { Shipped<RepairableElevatorDefinition>(), Shipped<PlanterDefinition>(), Shipped<ProductionTerminalDefinition>(), Shipped<ResourceGateDefinition>() }
            .Select((info, i) => { Craft(info); return BuiltAt(info, new Vector3Int(401 + 10 * i, 0, 400)); }).ToArray();
        var (elevator, planter, terminal, gate) = (built[0].Cast<RepairableElevatorInstance>(), built[1], built[2].Cast<ProductionTerminalInstance>(), built[3].Cast<ResourceGateInstance>());
        var repair = new CompleteRepairElevatorInfo { machineId = elevator.instanceId };
        InTheMenu(smelters[0], (smelterMenu.outputInventoryUI, smelters[0].GetInventory(2).GetFirstSlotWithResource(4, out _), true));
        InTheMenu(smelters[1], (smelterMenu.outputInventoryUI, smelters[1].GetInventory(2).GetFirstSlotWithResource(5, out _), true));
        // Taking both smelters' outputs gives 10 each of resources 4 and 5 and none yet of 6 or 7,
        // which are crafted next.
        Assert.Equal((10, 10, 0, 0), (Count(4), Count(5), Count(6), Count(7)));
        Craft(SaveState.GetResInfoFromId(6), 20);
        Craft(SaveState.GetResInfoFromId(7), 10);
        var generator = BuiltAt(Shipped<PowerGeneratorDefinition>(), new Vector3Int(424, 0, 400)).Cast<PowerGeneratorInstance>();
        Crank(generator);
        Frames(60);
        // One second after cranking, the terminal still has no energy.
        Assert.Equal(0f, terminal.Get().curEnergyAvailable);
        var terminalMenu = ui.productionTerminalMenu;
        var elevatorMenu = (RepairableElevatorUI)ui.machineMenus[(int)MachineTypeEnum.RepairableElevator];
        // For planter, terminal and elevator in turn, a left click moves the player's whole stack
        // of the listed item into machine inventory 0. A click on slot 0 of the machine's grid
        // then moves it all back.
        foreach (var (machine, grid, mine, item) in new (GenericMachineInstanceRef, InventoryUI, InventoryUI, ResourceInfo)[] {
            (planter, ui.planterUI.outputInventoryUI, ui.planterUI.playerInventoryUI, SaveState.GetResInfoFromId(9)),
            (terminal, terminalMenu.inputInventoryUI, terminalMenu.playerInventoryUI, SaveState.GetResInfoFromId(6)),
            (elevator, elevatorMenu.inputInventoryUI, elevatorMenu.playerInventoryUI, SaveState.GetResInfoFromId(7)) })
        {
            ui.OpenMachineMenu(machine);
            Frames(2);
            int held = Count(item);
            Click(mine, Slot(item.uniqueId));
            Assert.Equal((0, held), (Count(item), machine.GetInventory(0).GetResourceCount(item.uniqueId)));
            Click(grid, 0);
            Assert.Equal((held, 0), (Count(item), machine.GetInventory(0).GetResourceCount(item.uniqueId)));
            Press("Escape");
            InTheMenu(machine);
        }
        Frames(60);
        // After that round the terminal reports energy above 0.
        Assert.True(terminal.Get().curEnergyAvailable > 0f);
        var planterUI = ui.planterUI;
        InTheMenu(planter, (planterUI.playerInventoryUI, Slot(9), true));
        // Two frames after the planter gets resource 9, its grid shows 9; after 91 more seconds it
        // shows 8, which is then taken.
        foreach (var (frames, shown) in new[] { (2, 9), (60 * 91, 8) })
        {
            Frames(frames);
            ui.OpenMachineMenu(planter);
            Frames(2);
            Shows(planterUI.outputInventoryUI, planter.GetInventory(0).myStacks);
            Assert.Contains(planterUI.outputInventoryUI.slots, slot => slot._resourceType.uniqueId == shown);
            Press("Escape");
        }
        InTheMenu(planter, (planterUI.outputInventoryUI, planter.GetInventory(0).GetFirstSlotWithResource(8, out _), true));
        Assert.True(Count(8) > 0);

        InTheMenu(terminal, (terminalMenu.playerInventoryUI, Slot(1), true));
        // The click offering resource 1 leaves the player with 21 and the terminal with none of
        // it.
        Assert.Equal((21, 0), (Count(1), terminal.GetInventory(0).GetResourceCount(1)));
        InTheMenu(elevator, (elevatorMenu.playerInventoryUI, Slot(6), true));
        // Resource 6 alone is not enough for the repair. After resource 7 is added the repair
        // succeeds, sets interactionState to 1 and uses both up, so a second repair fails.
        Assert.False(repair.CompleteRepair());
        InTheMenu(elevator, (elevatorMenu.playerInventoryUI, Slot(7), true));
        Assert.True(repair.CompleteRepair());
        Assert.Equal(1, elevator.Get().interactionState);
        Assert.Equal(0, elevator.GetInventory(0).GetResourceCount(6) + elevator.GetInventory(0).GetResourceCount(7));
        Assert.False(repair.CompleteRepair());

        var gateMenu = (ResourceGateUI)ui.machineMenus[(int)MachineTypeEnum.ResourceGate];
        // Child 3 of the gate's transform is the object whose activeSelf is checked after the
        // button click.
        var done = gate.GetCommonInfo().transform.GetChild(3).gameObject;
        Craft(SaveState.GetResInfoFromId(4), 10);
        Craft(SaveState.GetResInfoFromId(6), 20);
        // Each round offers every held 1, 6 and 7 and clicks input slot 0, leaving the player with
        // 11 of 1 and none of 6 or 7. In the first round, 4 wires make the list read 4/10 and the
        // child stays inactive. In the second, 6 more make 10/10, and the button click activates
        // the child.
        foreach (var (wires, shown) in new[] { (4, "Iron Plate: 20/20\nCopper Wire: 4/10"), (6, "Iron Plate: 20/20\nCopper Wire: 10/10") })
        {
            Craft(SaveState.GetResInfoFromId(7), wires);
            ui.OpenMachineMenu(gate);
            Frames(2);
            foreach (int part in new[] { 1, 6, 7 }.Where(part => Count(part) > 0)) Click(gateMenu.playerInventoryUI, Slot(part));
            Click(gateMenu.inputInventoryUI, 0);
            Assert.Equal((11, 0, 0, shown), (Count(1), Count(6), Count(7), gateMenu.upgradeResourceList.text));
            gateMenu.mouseUpgradeButton.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Assert.Equal((shown, wires == 6), (gateMenu.upgradeResourceList.text, done.activeSelf));
            Press("Escape");
        }
        Assert.True(new CompleteResourceGateInfo { machineId = gate.instanceId }.CompleteGate());

        var thresherMenu = (ThresherUI)ui.machineMenus[(int)MachineTypeEnum.Thresher];
        foreach (var info in new BuilderInfo[] { Shipped<ThresherDefinition>(), Shipped<InserterDefinition>(), Shipped<ChestDefinition>() }) Craft(info);
        var thresher = BuiltAt(Shipped<ThresherDefinition>(), new Vector3Int(424, 0, 402));
        int kindlevine = Count(8);
        // The thresher gets half the coal and all of resource 8, counted beforehand as kindlevine.
        InTheMenu(thresher, (thresherMenu.playerInventoryUI, Slot(3), false), (thresherMenu.playerInventoryUI, Slot(8), true));
        Frames(60 * 10);
        ui.OpenMachineMenu(thresher);
        Frames(2);
        // After ten seconds, slot 0 holds twice kindlevine as Plantmatter and slot 1 holds
        // kindlevine as Kindlevine Seed. A right click on slot 0 takes half, so kindlevine of
        // resource 10 moves to the player and as many stay.
        Assert.Equal(new[] { $"Plantmatter {2 * kindlevine}", $"Kindlevine Seed {kindlevine}" }, thresherMenu.outputInventoryUI.ui.slots.Take(2).Select(slot => slot._resourceType.displayName + " " + slot.count));
        Click(thresherMenu.outputInventoryUI.ui, 0, false);
        Assert.Equal((kindlevine, kindlevine), (Count(10), thresher.GetInventory(0).GetResourceCount(10)));
        Press("Escape");
        BuiltAt(Shipped<InserterDefinition>(), new Vector3Int(424, 0, 404));
        Select(Shipped<ChestDefinition>());
        BuildAt(new Vector3(425f, 0f, 406f));
        var chest = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(424, 0, 405));
        Crank(generator);
        Frames(60 * 5);
        // An inserter and a chest placed beside the thresher move its outputs. After five seconds
        // the chest holds kindlevine each of resources 10 and 9, and no coal.
        Assert.Equal((kindlevine, kindlevine, 0), (chest.GetInventory(0).GetResourceCount(10), chest.GetInventory(0).GetResourceCount(9), chest.GetInventory(0).GetResourceCount(3)));
    }

    [Fact]
    public void FromTheStartEachBuiltResearchCoreRaisesTheCoresByItsNumberSoAThirdAndTheTier1TechsAreResearchedInTheTechTreeAndErasingOneLowersThem()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var tech = TechTreeState.instance;
        var unlocks = GameDefines.instance.unlocks;
        var red = ResearchCoreDefinition.CoreType.Red;
        var scanner = Player.instance.scanner;
        var equipment = Player.instance.equipment;
        // The scanner is selected by pressing the hotkey whose slot, numbered from 1, holds the
        // scanner.
        InputQueue.Press($"Hotkey{System.Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) == scanner) + 1}");
        Frames(3);
        ResearchAndSaveJobTests.ScanProp(unlocks[0]);
        ResearchAndSaveJobTests.ScanProp(unlocks[1]);
        // Scanning activates unlocks 0 and 1 but not 4.
        ResearchAndSaveJobTests.ScanProp(unlocks[4]);
        Assert.True(tech.IsUnlockActive(unlocks[0].uniqueId) && tech.IsUnlockActive(unlocks[1].uniqueId));
        Assert.False(tech.IsUnlockActive(unlocks[4].uniqueId));
        int cores = tech.NumCoresAvailable(red);

        var coreInfo = Shipped<ResearchCoreDefinition>();
        foreach (int part in new[] { 4, 5, 6, 7 }) Craft(SaveState.GetResInfoFromId(part));
        Craft(coreInfo);
        Select(coreInfo);
        var cell = new Vector3Int(500, 0, 500);
        BuildAt((Vector3)cell + new Vector3(0.5f, 0f, 0.5f));
        Assert.True(WorldGrid.inst.GetMachineInstanceRefAt(cell).IsValid());
        Assert.Equal(cores + coreInfo.numProvided, tech.NumCoresAvailable(red));
        // ResearchLighting opens the tree with T and steps right at most 4 times until the sidebar
        // shows unlocks[4]. It then presses Return and Escape.
        void ResearchLighting()
        {
            Press("T");
            for (int step = 0; step < 4 && UIManager.instance.techTreeMenu.sidebarUI.CurrentUnlock != unlocks[4]; step++)
            {
                Press("RightArrow");
                Frames(30);
            }
            Press("Return");
            Press("Escape");
        }
        // With one core built the research fails; four more cores at x 502 to 508 let it succeed.
        ResearchLighting();
        Assert.False(tech.IsUnlockActive(unlocks[4].uniqueId));
        for (int x = 502; x < 510; x += 2)
        {
            Craft(coreInfo);
            BuildAt(new Vector3(x + 0.5f, 0f, 500.5f));
        }
        ResearchLighting();
        Assert.True(tech.IsUnlockActive(unlocks[4].uniqueId));
        // Five cores were built and the research used 2, so cores rises by 5 * numProvided - 2.
        cores += 5 * coreInfo.numProvided - 2;
        Assert.Equal(cores, tech.NumCoresAvailable(red));

        BuildJobTests.DigOre(new Vector3(5.5f, 4f, 5.5f));
        var terminalInfo = Shipped<ProductionTerminalDefinition>();
        Craft(terminalInfo);
        Select(terminalInfo);
        BuildAt(new Vector3(520.5f, 0f, 500.5f));
        // Tier1 appears only after the terminal's menu has been opened once. Before that, scanning
        // leaves unlocks 2 and 3 inactive.
        Assert.False(tech.HasTier(TechTreeState.ResearchTier.Tier1));
        ResearchAndSaveJobTests.ScanProp(unlocks[2]);
        ResearchAndSaveJobTests.ScanProp(unlocks[3]);
        Assert.False(tech.IsUnlockActive(unlocks[2].uniqueId) || tech.IsUnlockActive(unlocks[3].uniqueId));
        UIManager.instance.OpenMachineMenu(WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(520, 0, 500)));
        Frames(2);
        Press("Escape");
        Assert.True(tech.HasTier(TechTreeState.ResearchTier.Tier0 | TechTreeState.ResearchTier.Tier1));
        // Opens the tree if it is closed and checks that each unlock has exactly one node,
        // inactive nodes included. Then presses the arrows 30 frames apart, asserts the selection
        // and presses Return.
        void ReturnOnTheTechTreeAfter(Unlock selected, params string[] arrows)
        {
            var tree = UIManager.instance.techTreeMenu;
            if (!tree.isOpen) Press("T");
            Assert.All(unlocks, unlock => Assert.Single(tree.gridUI.GetComponentsInChildren<TechTreeNode>(true), node => node.myUnlock == unlock));
            foreach (string arrow in arrows)
            {
                Press(arrow);
                Frames(30);
            }
            Assert.Equal(selected, tree.sidebarUI.CurrentUnlock);
            Press("Return");
        }
        ReturnOnTheTechTreeAfter(unlocks[2], "UpArrow");
        Assert.True(tech.IsUnlockActive(unlocks[2].uniqueId));
        // Returning on unlocks[3] leaves it inactive at this point.
        ReturnOnTheTechTreeAfter(unlocks[3], "DownArrow", "DownArrow", "RightArrow", "UpArrow", "UpArrow");
        Assert.False(tech.IsUnlockActive(unlocks[3].uniqueId));
        Press("Escape");

        // The save goes to a fresh temp directory named by PROGRAM_DATA_PATH. The finally block
        // clears the variable and deletes that directory and its "_mirrored" sibling even if the
        // reload throws.
        string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());
        System.Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        try
        {
            ResearchAndSaveJobTests.SaveAndQuitToTheMainMenu();
            Press("Return");
            ResearchAndSaveJobTests.WaitForTheGame();
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            foreach (var dir in new[] { dataPath, dataPath + "_mirrored" }) if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
        }
        // TechTreeState.instance is read again after the reload. After the same presses, with
        // LeftArrow in place of RightArrow, unlocks[2] is inactive, 3 and 4 are active, and the
        // core count is unchanged.
        tech = TechTreeState.instance;
        ReturnOnTheTechTreeAfter(unlocks[2], "UpArrow");
        ReturnOnTheTechTreeAfter(unlocks[3], "DownArrow", "DownArrow", "LeftArrow", "UpArrow", "UpArrow");
        Press("Escape");
        Assert.False(tech.IsUnlockActive(unlocks[2].uniqueId));
        Assert.True(tech.IsUnlockActive(unlocks[4].uniqueId) && tech.IsUnlockActive(unlocks[3].uniqueId));
        Assert.Equal(cores, tech.NumCoresAvailable(red));

        // In erase mode BuildAt calls EraseAt, aimed one unit above the centre of the first core's
        // gridMax cell. Removing that core lowers cores by numProvided.
        Press("Erase");
        var erased = WorldGrid.inst.GetMachineInstanceRefAt(cell).GetGridInfo();
        BuildAt((Vector3)erased.gridMax + new Vector3(0.5f, 1f, 0.5f));
        Frames(2);
        Assert.False(WorldGrid.inst.GetMachineInstanceRefAt(cell).IsValid());
        Assert.Equal(cores - coreInfo.numProvided, tech.NumCoresAvailable(red));
    }

    [Fact]
    public void ANewElevatorRefusesARepairWithoutItsItemsAndAcceptsItWithThem()
    {
        EngineLoop.Reset();
        var plate = Res(1, "Iron Plate");
        Defines(new[] { Res(0, "None"), plate });
        var config = ScriptableObject.CreateInstance<GatedDoorConfiguration>();
        // The gated door configuration asks for 2 plates.
        config.ingredIDs.Add(new ResourceStack(plate.uniqueId, 2));
        GameDefines.instance.gatedDoorConfigurations = new List<GatedDoorConfiguration> { config };
        MachineManager._instance = new MachineManager();
        var elevator = Place<RepairableElevatorInstance, RepairableElevatorDefinition>(Registered<RepairableElevatorDefinition>(), new Vector3Int(0, 0, 0));
        var repair = new CompleteRepairElevatorInfo { machineId = elevator.instanceId };

        Assert.False(repair.CompleteRepair());
        // Plates are added straight into inventory 0, and RefreshInventoryState runs before the
        // second repair attempt.
        elevator.GetInventory(0).AddResources(plate.uniqueId, 2);
        elevator.RefreshInventoryState();
        Assert.True(repair.CompleteRepair());
        Assert.Equal(1, elevator.Get().interactionState);
    }

    static T Shipped<T>() where T : BuilderInfo => GameDefines.instance.buildableResources.OfType<T>().First();

    static int Count(ResourceInfo info) => Count(info.uniqueId);

    static int Count(int resId) => Player.instance.inventory.GetResourceCount(resId);

    static void Press(string action)
    {
        InputQueue.Press(action);
        // Two frames after each queued press let it be handled before the next step.
        Frames(2);
    }

    static void Select(BuilderInfo info) => BuildJobTests.Select(info);

    static void BuildAt(Vector3 point, string key = "Use")
    {
        var builder = Player.instance.builder;
        if (builder.InEraseMode)
        {
            BuildJobTests.EraseAt(point);
            return;
        }
        // The builder's aim fields are set directly: the hit flag, the target point and an upward
        // normal. UpdatePlacement runs before the key, Use by default, is pressed.
        builder._hasRaycastHit = true;
        builder._currentAimTarget = point;
        builder._currentAimNormal = Vector3.up;
        builder.UpdatePlacement();
        Press(key);
    }

    internal static void Craft(ResourceInfo info, int amount = 1)
    {
        int held = Count(info);
        // Frames run until the player holds held + amount or 3600 frames (60 * 60) have passed.
        // The loop ends either way and asserts nothing.
        GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = info.uniqueId, amount = amount });
        for (int frame = 0; frame < 60 * 60 && Count(info) < held + amount; frame++) EngineLoop.RunFrame();
    }

    /// <summary>E on a generator: the raycast's hit makes it the player's target, whose interactable E runs.</summary>
    internal static void Crank<T>(MachineInstanceRef<T> generator) where T : struct, IMachineInstance<T>
    {
        var interaction = Player.instance.interaction;
        // The target is set directly rather than from a raycast.
        interaction.targetMachineRef = generator.AsGeneric();
        interaction.GetTargetInteractable().Interact();
    }

    [Fact]
    public void FromTheStartTheStartingCrankGeneratorCrankedPowersAStartingAssemblerUntilItRunsDown()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var crank = Shipped<PowerGeneratorDefinition>();
        var smelterInfo = Shipped<SmelterDefinition>();
        var stepperInfo = Shipped<VoltageStepperDefinition>();
        Craft(SaveState.GetResInfoFromId(7), 4);
        // The new game gives the player exactly one crank generator.
        Assert.Equal(1, Count(crank));
        Select(Shipped<AssemblerDefinition>());
        BuildAt(new Vector3(5000.5f, 0f, 5000.5f));
        Select(crank);
        BuildAt(new Vector3(5003.5f, 0f, 5000.5f));
        var assembler = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(5000, 0, 5000)).Cast<AssemblerInstance>();
        var generator = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(5003, 0, 5000)).Cast<PowerGeneratorInstance>();
        Assert.Equal(crank, generator.AsGeneric().builderInfo);

        var menu = UIManager.instance.assemblerMenu;
        UIManager.instance.OpenMachineMenu(assembler);
        Frames(2);
        void Pick(ResourceInfo info) => menu.slots[menu.resIdsCached.IndexOf(GameDefines.instance.schematicsRecipeEntries.FindIndex(r => r.craftingMethod == CraftingMethod.Assembler && r.outputTypes[0] == info))]
            .OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        Pick(smelterInfo);
        Press("Escape");
        // Half mode gives 10 of resource 1. With the generator uncranked, nothing is made within
        // three seconds.
        Assert.Equal(10, Give(assembler, 1, SlotTransferMode.Half));
        Frames(60 * 3);
        Assert.Equal(MachineStatus.NeedCranking, generator.Get().commonInfo.status);
        Assert.Equal(0, assembler.Get().GetOutputInventory().GetResourceCount(smelterInfo.uniqueId));

        Crank(generator);
        Frames(60 * 3);
        Assert.Equal(MachineStatus.Working, generator.Get().commonInfo.status);
        // One crank makes one smelter within three seconds, and eight seconds later the generator
        // needs cranking again, so the second batch of 10 waits.
        Assert.Equal(1, assembler.Get().GetOutputInventory().GetResourceCount(smelterInfo.uniqueId));
        Frames(60 * 8);
        Assert.Equal(MachineStatus.NeedCranking, generator.Get().commonInfo.status);
        Assert.Equal(10, Give(assembler, 1, SlotTransferMode.All));
        Frames(60 * 3);
        Assert.Equal(1, assembler.Get().GetOutputInventory().GetResourceCount(smelterInfo.uniqueId));
        Crank(generator);
        Frames(60);
        (int, int, int) Made() => (assembler.GetInventory(0).GetResourceCount(1), assembler.GetInventory(1).GetResourceCount(smelterInfo.uniqueId), assembler.GetInventory(1).GetResourceCount(stepperInfo.uniqueId));
        // One second after the next crank, the input holds none of resource 1 and crafting is on.
        Assert.Equal((true, (0, 1, 0)), (assembler.Get().isCrafting, Made()));
        UIManager.instance.OpenMachineMenu(assembler);
        Frames(2);
        Pick(stepperInfo);
        ShowsMine();
        Frames(60 * 3);
        // Picking the stepper recipe mid-craft stops crafting and returns the 10 of resource 1 to
        // the input.
        Assert.Equal((false, (10, 1, 0)), (assembler.Get().isCrafting, Made()));
        Click(menu.inputInventoryUI, assembler.GetInventory(0).GetFirstSlotWithResource(1, out _));
        Click(menu.playerInventoryUI, Slot(7));
        Press("Escape");
        Frames(60 * 3);
        // With resource 1 taken back and resource 7 given, one stepper is made, and the player
        // holds 10 of 1 and none of 7.
        Assert.Equal((10, 0, (0, 1, 1)), (Count(1), Count(7), Made()));
        UIManager.instance.OpenMachineMenu(assembler);
        Frames(2);
        ShowsMine();
        Pick(smelterInfo);
        Click(menu.playerInventoryUI, Slot(1));
        Press("Escape");
        Crank(generator);
        Frames(60 * 3);
        // Back on the smelter recipe, with resource 1 given and one crank, a second smelter is
        // made.
        Assert.Equal(2, assembler.Get().GetOutputInventory().GetResourceCount(smelterInfo.uniqueId));
    }

    [Fact]
    public void APlayerBuiltMonorailTrackJoinsTwoDepotsAndCarriesOreFromOneToTheOther()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var depot = Shipped<TransitDepotDefinition>();
        var track = Shipped<TransitCableDefinition>();
        foreach (var info in new[] { SaveState.GetResInfoFromId(4), track, depot }) Craft(info);

        // Track is selected before the depot.
        Select(track);
        Select(depot);
        BuildAt(new Vector3(4000.5f, 0f, 4000.5f));
        Craft(depot);
        Assert.Equal((1, 1), (Count(depot), Count(track)));
        // The depot aimed at the adjacent cell is not placed, so both counts stay 1. Ten cells
        // away it is placed, and both the depot and the track are used.
        BuildAt(new Vector3(4001.5f, 0f, 4000.5f));
        Assert.Equal((1, 1), (Count(depot), Count(track)));
        BuildAt(new Vector3(4010.5f, 0f, 4000.5f));
        Assert.Equal((0, 0), (Count(depot), Count(track)));
        var first = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(4000, 0, 4000)).Cast<TransitDepotInstance>();
        var second = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(4010, 0, 4000)).Cast<TransitDepotInstance>();
        // The two depots pair with each other and share one cable connection, whose primary depot
        // is the first one built.
        Assert.Equal(second, first.Get().pairedDepot);
        Assert.Equal(first, second.Get().pairedDepot);
        Assert.Equal(first.Get().cableConn, second.Get().cableConn);
        Assert.Equal(first.AsGeneric(), first.Get().cableConn.Get().primaryDepot);

        var menu = UIManager.instance.transitDepotMenu;
        UIManager.instance.OpenMachineMenu(second);
        Frames(2);
        var ore = SaveState.GetResInfoFromId(1);
        int held = Count(ore);
        Click(menu.playerInventoryUI, Slot(1), false);
        // A right click moves held - held / 2; for 21 held, 11 go in and 10 stay.
        Assert.Equal(held - held / 2, second.Get().GetInputInventory().GetResourceCount(1));
        Click(menu.inputInventoryUI, 0);
        Click(menu.outputInventoryUI, 0);
        Click(menu.playerInventoryUI, Slot(2));
        Assert.Equal((held, 10), (Count(ore), second.Get().GetInputInventory().GetResourceCount(2)));
        var inv = Player.instance.inventory.myInv;
        // Before X the stacks differ from their order with empty slots (id 0) last; after X they
        // equal it. A stable OrderBy keeps the other stacks in place.
        Assert.NotEqual(inv.myStacks.OrderBy(s => s.id == 0), inv.myStacks);
        Press("X");
        ShowsMine();
        Assert.Equal(inv.myStacks.OrderBy(s => s.id == 0), inv.myStacks);
        Press("Escape");
        Frames(60 * 15);
        // After fifteen seconds, the 10 of resource 2 have left the second depot and are taken
        // from the first depot's inventory 1.
        Assert.Equal(0, second.Get().GetInputInventory().GetResourceCount(2));
        InTheMenu(first, (menu.outputInventoryUI, 0, true));
        Assert.Equal((10, 0), (Count(SaveState.GetResInfoFromId(2)), first.GetInventory(1).GetResourceCount(2)));
    }

    [Fact]
    public void ACrankedGeneratorPowersAnAssemblerThroughPlayerBuiltPlatformsOnly()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var player = Player.instance;
        var platform = Shipped<FloorDefinition>();
        Select(Shipped<AssemblerDefinition>());
        BuildAt(new Vector3(3003.5f, 1f, 3000.5f));
        var assembler = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3003, 1, 3000));
        Select(Shipped<PowerGeneratorDefinition>());
        BuildAt(new Vector3(2998.5f, 1f, 3000.5f));
        var generator = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(2998, 1, 3000)).Cast<PowerGeneratorInstance>();
        Crank(generator);

        Select(platform);
        // Platforms at x 2999, 3000 and 3002 leave 3001 open, so there is no connection. Filling
        // it uses the player's last platform and connects the assembler at full satisfaction on
        // the generator's network.
        foreach (float x in new[] { 2999.5f, 3000.5f, 3002.5f }) BuildAt(new Vector3(x, 0f, 3001.5f));
        Frames(60);
        Assert.False(assembler.GetPowerInfo().hasConnection);
        BuildAt(new Vector3(3001.5f, 0f, 3001.5f));
        Frames(60);
        Assert.Equal(0, Count(platform));
        Assert.Equal((true, 1f), (assembler.GetPowerInfo().hasConnection, assembler.GetPowerInfo().powerSatisfaction));
        Assert.Equal(generator.Get().powerInfo.powerNetwork, assembler.GetPowerInfo().powerNetwork);
    }
}
