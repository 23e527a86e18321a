/*
 * Plays the game through its input queue and frame loop as a player would, then checks inventory
 * counts, grid cells and machine state. The helpers stack in three levels. Press queues an action
 * and runs frames. Aim writes the builder's raycast hit and refreshes its preview. Select,
 * EraseAt, BuildAt and ErasedGivesBack chain these into whole player moves. Both tests share the
 * running game and its singletons, so each begins by starting a new game from the main menu, and
 * the assembly turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class BuildJobTests
{
    /// <summary>
    /// Takes the first buildable of type T in the game's defines, or null when none is listed.
    /// </summary>
    static BuilderInfo Shipped<T>() where T : BuilderInfo
    {
        return GameDefines.instance.buildableResources.OfType<T>().FirstOrDefault();
    }

    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++) EngineLoop.RunFrame();
    }

    /// <summary>
    /// Runs two frames after queuing the action, so the game reads the press and steps once more
    /// before the caller checks any state.
    /// </summary>
    static void Press(string action)
    {
        InputQueue.Press(action);
        Frames(2);
    }

    /// <summary>The player's way to a buildable: Z opens the shortcut editor, W/S walk its tools page to the item's inventory slot, Return puts it on the first toolbar slot, Escape closes it, Alpha1 selects it.</summary>
    internal static void Select(BuilderInfo info)
    {
        var tools = UIManager.instance.editShortcutMenu.toolsMenu;
        // This is the inventory slot that holds the item, or -1 when no stack has its id.
        int slot = System.Array.FindIndex(Player.instance.inventory.myInv.myStacks, stack => stack.id == info.uniqueId);
        Press("Z");
        // W is pressed while the menu index is below the slot and S otherwise. The 64-press cap
        // ends the walk if the index never meets the slot, as when slot is -1.
        for (int step = 0; step < 64 && tools.selectedIndex != slot; step++) Press(tools.selectedIndex < slot ? "W" : "S");
        Press("Return");
        Press("Escape");
        Press("Alpha1");
    }

    /// <summary>
    /// Writes the hit straight into the builder's fields and runs its erase or placement update at
    /// once, so the builder's preview matches this point before the next frame.
    /// </summary>
    static void Aim(Vector3 point, Vector3 normal)
    {
        var builder = Player.instance.builder;
        builder._hasRaycastHit = true;
        builder._currentAimTarget = point;
        builder._currentAimNormal = normal;
        if (builder.InEraseMode) builder.DeconstructionUpdate();
        else builder.UpdatePlacement();
    }

    /// <summary>
    /// Aims at the centre of the cell's floor, facing up: cell (2000, 0, 2100) gives (2000.5, 0,
    /// 2100.5).
    /// </summary>
    static void AimAtCell(Vector3Int cell) => Aim((Vector3)cell + new Vector3(0.5f, 0f, 0.5f), Vector3.up);

    /// <summary>Use in erase mode: the frame reads Use while the stand-in's raycast hits nothing, so the hit is supplied after it and the builder's input step runs with it.</summary>
    internal static void EraseAt(Vector3 point)
    {
        InputQueue.Press("Use");
        EngineLoop.RunFrame();
        Aim(point, Vector3.up);
        Player.instance.builder.ProcessInput();
        EngineLoop.RunFrame();
    }

    static int Count(BuilderInfo info) => Count(info.uniqueId);

    static GenericMachineInstanceRef MachineAt(Vector3Int cell) => WorldGrid.inst.GetMachineInstanceRefAt(cell);

    static int Count(int resId) => Player.instance.inventory.GetResourceCount(resId);

    /// <summary>
    /// Counts all items the player holds, summed over every stack regardless of id.
    /// </summary>
    static int Items() => Player.instance.inventory.myInv.myStacks.Sum(stack => stack.count);

    /// <summary>Erase mode, the aim on the machine, Use: the player gets the machine and each stack it held.</summary>
    static void ErasedGivesBack(Vector3Int cell, params (int id, int count)[] held)
    {
        var machine = MachineAt(cell);
        // A zero count would let that stack's check pass even if nothing came back, so such stacks
        // are refused.
        Assert.DoesNotContain(held, stack => stack.count == 0);
        // Expected counts are taken before the erase. Each held stack and one of the machine
        // itself are added to what the player holds now. For example, a held (1, 5) with 3 of id 1
        // already in the inventory expects 8.
        var expected = held.Append((id: machine.builderInfo.uniqueId, count: 1)).Select(stack => (stack.id, Count(stack.id) + stack.count)).ToList();
        Press("Erase");
        // The aim is one unit above the centre of the footprint's gridMax cell. The second Erase
        // press toggles erase mode off again.
        EraseAt((Vector3)machine.GetGridInfo().gridMax + new Vector3(0.5f, 1f, 0.5f));
        Press("Erase");
        Assert.Equal(expected, expected.Select(stack => (stack.id, Count(stack.id))));
    }

    /// <summary>
    /// The bounds are inclusive on all three axes and every occupied cell is scanned, so true means
    /// at least one cell of the box is still taken.
    /// </summary>
    static bool AnyCellTaken(GridInfo box) => WorldGrid.inst.occupiedCells.Keys.Any(cell => cell.x >= box.xMin && cell.x <= box.xMax && cell.y >= box.yMin && cell.y <= box.yMax && cell.z >= box.zMin && cell.z <= box.zMax);

    /// <summary>
    /// Asks the server to craft one, then runs frames until the count changes or 5400 frames pass.
    /// Whether the craft succeeded is not checked here.
    /// </summary>
    static void Craft(int resId)
    {
        int held = Player.instance.inventory.GetResourceCount(resId);
        GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = resId, amount = 1 });
        for (int frame = 0; frame < 60 * 90 && Player.instance.inventory.GetResourceCount(resId) == held; frame++) EngineLoop.RunFrame();
    }

    static void BuildAt(BuilderInfo info, Vector3Int cell)
    {
        Aim(cell, Vector3.up);
        Press("Use");
        // Conveyors and high-voltage cables take a second Use on the same aim, while other
        // buildables are placed by one.
        if (info is ConveyorDefinition || info is HighVoltageCableDefinition) Press("Use");
    }

    internal static void DigOre(params Vector3[] points)
    {
        var equipment = Player.instance.equipment;
        // Single requires exactly one terrain manipulator among the equipment.
        var mole = equipment.GetAllEquipment<TerrainManipulator>().Single();
        // Hotkey actions count from 1, so slot index 0 presses Hotkey1. An unfound tool gives
        // index -1 and so presses Hotkey0.
        Press($"Hotkey{System.Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) == mole) + 1}");
        Press("SwapVariation");
        Press("Use");
        // Each point goes to the tool as a direct hit with an upward normal, with no raycast
        // involved.
        foreach (var point in points) mole.Use(new RaycastHit { point = point, normal = Vector3.up });
    }

    [Fact]
    public void ThePlayerBuildsErasesAndRotatesMachinesFromTheToolbar()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var buildables = new[] { Shipped<SmelterDefinition>(), Shipped<AssemblerDefinition>(), Shipped<DrillDefinition>() }
            .ToList();

        var built = new List<(BuilderInfo info, Vector3Int cell)>();
        // Each build moves 8 along x at z 2000, at most twice per buildable while stock lasts.
        // With two of each, smelters land at x 2000 and 2008 and assemblers at 2016 and 2024.
        int x = 2000;
        foreach (var info in buildables)
        {
            Select(info);
            Assert.Same(info, Player.instance.builder.CurrentBuilderInfo);
            for (int i = 0; i < 2 && Count(info) > 0; i++, x += 8)
            {
                int before = Count(info);
                var cell = new Vector3Int(x, 0, 2000);
                Aim(cell, Vector3.up);
                Press("Use");
                Assert.Equal(before - 1, Count(info));
                Assert.Equal(info, MachineAt(cell).builderInfo);
                built.Add((info, cell));
            }
        }

        var conveyor = Shipped<ConveyorDefinition>();
        Select(conveyor);
        int belts = Count(conveyor);
        // The run starts at turned[0]. R at turned[2] turns the drag there, and the end press at
        // turned[4] lays all five belts: the first two keep rotation 0 and the last three take
        // rotation 1.
        var turned = new[] { new Vector3Int(2000, 0, 2100), new Vector3Int(2000, 0, 2101), new Vector3Int(2000, 0, 2102), new Vector3Int(2001, 0, 2102), new Vector3Int(2002, 0, 2102) };
        AimAtCell(turned[0]);
        Press("Use");
        AimAtCell(turned[2]);
        Press("R");
        AimAtCell(turned[4]);
        Press("Use");
        Assert.Equal(belts - 5, Count(conveyor));
        Assert.Equal(new[] { 0, 0, 1, 1, 1 }, turned.Select(cell => MachineAt(cell).GetGridInfo().rotationIndex));
        // A run from the left to the right of turned[0] would cross that taken cell, and the
        // asserts expect nothing placed and no belt spent.
        AimAtCell(turned[0] + Vector3Int.left);
        Press("Use");
        AimAtCell(turned[0] + Vector3Int.right);
        Press("Use");
        Assert.Equal((belts - 5, false), (Count(conveyor), MachineAt(turned[0] + Vector3Int.left).IsValid()));
        // A plain press in erase mode erases nothing, because the frame's own raycast replaces the
        // aim. EraseAt supplies the hit after that frame instead.
        Press("Erase");
        Aim((Vector3)turned[0] + new Vector3(0.5f, 1f, 0.5f), Vector3.up);
        Press("Use");
        Assert.Equal(belts - 5, Count(conveyor));
        foreach (var cell in turned) EraseAt((Vector3)cell + new Vector3(0.5f, 1f, 0.5f));
        Press("Erase");
        Frames(1);
        Assert.Equal(belts, Count(conveyor));
        // step is forward turned by 90·turn degrees: (1,0,0), (0,0,-1), (-1,0,0), then (0,0,1).
        // Every run but the first adds one R to the rotation left by the earlier R, so the runs
        // expect rotations 1, 2, 3 and 0. For example, turn 2 runs from (2020,0,2110) to
        // (2020,0,2107).
        for (int turn = 1; turn <= 4; turn++, belts -= 4)
        {
            var runStart = new Vector3Int(2000 + 10 * turn, 0, 2110);
            var step = Vector3Int.RoundToInt(Quaternion.Euler(0, 90 * turn, 0) * Vector3.forward);
            if (turn > 1) Press("R");
            AimAtCell(runStart);
            Press("Use");
            AimAtCell(runStart + step * 3);
            Press("Use");
            Assert.Equal(belts - 4, Count(conveyor));
            for (int i = 0; i < 4; i++) Assert.Equal((conveyor, turn % 4), (MachineAt(runStart + step * i).builderInfo, MachineAt(runStart + step * i).GetGridInfo().rotationIndex));
        }

        var cable = Shipped<HighVoltageCableDefinition>();
        Select(cable);
        int cables = Count(cable);
        var port = new Vector3Int(2010, 0, 2100);
        // Two presses on the same cell spend no cable and place nothing. The press four cells
        // along x then lays one cable at port.
        AimAtCell(port);
        Press("Use");
        AimAtCell(port);
        Press("Use");
        Assert.Equal(cables, Count(cable));
        Assert.False(MachineAt(port).IsValid());
        AimAtCell(port + new Vector3Int(4, 0, 0));
        Press("Use");
        Assert.Equal(cables - 1, Count(cable));
        Assert.Equal(cable, MachineAt(port).builderInfo);

        var floor = Shipped<FloorDefinition>();
        Select(floor);
        int floors = Count(floor);
        var tile = new Vector3Int(2020, 0, 2100);
        // A second floor on the same tile spends nothing. Building at (12, 2, 7) shows that the
        // placement's gridMin follows the aimed cell at another height.
        AimAtCell(tile);
        Press("Use");
        Assert.Equal(floors - 1, Count(floor));
        Assert.Contains(Player.instance.builder.CurrentGridPlacementInfo.gridMin, VoxelManager.instance.floorMap);
        AimAtCell(tile);
        Press("Use");
        Assert.Equal(floors - 1, Count(floor));
        AimAtCell(new Vector3Int(12, 2, 7));
        Press("Use");
        Assert.Equal(new Vector3Int(12, 2, 7), Player.instance.builder.CurrentGridPlacementInfo.gridMin);
        Assert.Equal(floors - 2, Count(floor));

        if (built.Count > 0)
        {
            var (first, firstCell) = built[0];
            Select(first);
            int count = Count(first);
            // The first machine's own cell is taken, so this press spends nothing.
            Aim(firstCell, Vector3.up);
            Press("Use");
            Assert.Equal(count, Count(first));

            // With its stock removed, a press on a free cell must place nothing.
            Player.instance.inventory.TryRemoveResources(first.uniqueId, count);
            var freeCell = new Vector3Int(x, 0, 2000);
            Aim(freeCell, Vector3.up);
            Press("Use");
            Assert.False(MachineAt(freeCell).IsValid());

            var smelterMenu = UIManager.instance.smelterMenu;
            MachineJobTests.InTheMenu(MachineAt(firstCell), (smelterMenu.playerInventoryUI, MachineJobTests.Slot(3), true), (smelterMenu.playerInventoryUI, MachineJobTests.Slot(1), false));
            // Runs 720 frames, then reads id 1 from inventory 0, id 3 from 1 and id 4 from 2,
            // because Select pairs each id with its index.
            Frames(60 * 12);
            var smelted = new[] { 1, 3, 4 }.Select((id, grid) => (id, MachineAt(firstCell).GetInventory(grid).GetResourceCount(id))).ToArray();
            var expected = smelted.Select(stack => (stack.id, Count(stack.id) + stack.Item2)).ToList();
            Press("Erase");
            Assert.True(Player.instance.builder.InEraseMode);
            var machine = MachineAt(firstCell);
            var erased = machine.GetGridInfo();
            EraseAt((Vector3)erased.gridMax + new Vector3(0.5f, 1f, 0.5f));
            // Stock was cut to 0 before, so the erase must give back exactly one.
            Assert.Equal(1, Count(first));
            Assert.DoesNotContain(smelted, stack => stack.Item2 == 0);
            Assert.Equal(expected, expected.Select(stack => (stack.id, Count(stack.id))));
            Assert.False(MachineAt(firstCell).IsValid());
            Assert.False(AnyCellTaken(erased));
            Press("Erase");
            Assert.False(Player.instance.builder.InEraseMode);

            // built[1] is the second smelter when two were placed. Toolbar2 leaves no builder
            // selected, and RotateRight then turns the aimed machine one step, wrapping 3 to 0.
            var (last, lastCell) = built[1];
            Press("Toolbar2");
            Assert.Null(Player.instance.builder.CurrentBuilder);
            machine = MachineAt(lastCell);
            int rotation = machine.GetGridInfo().rotationIndex;
            Aim((Vector3)machine.GetGridInfo().gridMax + new Vector3(0.5f, 1f, 0.5f), Vector3.up);
            Press("RotateRight");
            Assert.Equal((rotation + 1) % 4, MachineAt(lastCell).GetGridInfo().rotationIndex);
        }

        // Digs ore with the terrain tool, then crafts ids 4 to 7 and the chest and inserter used
        // below.
        DigOre(new Vector3(5.5f, 3f, 5.5f), new Vector3(5.5f, 3f, 6.5f), new Vector3(8.5f, 3f, 5.5f), new Vector3(8.5f, 3f, 6.5f), new Vector3(10.5f, 3f, 5.5f), new Vector3(10.5f, 3f, 6.5f), new Vector3(15.5f, 3f, 5.5f), new Vector3(15.5f, 3f, 6.5f), new Vector3(16.5f, 3f, 5.5f), new Vector3(16.5f, 3f, 6.5f), new Vector3(24.5f, 2f, 24.5f));
        foreach (int part in new[] { 4, 5, 6, 7 }) Craft(part);
        var (chestAt, beltEnd, assemblerAt) = (new Vector3Int(2010, 0, 1996), new Vector3Int(2011, 0, 2001), new Vector3Int(2016, 0, 2000));
        foreach (var info in new BuilderInfo[] { Shipped<ChestDefinition>(), Shipped<InserterDefinition>() }) Craft(info.uniqueId);
        MachineJobTests.Craft(SaveState.GetResInfoFromId(4), 4);
        var generator = MachineJobTests.BuiltAt(Shipped<PowerGeneratorDefinition>(), new Vector3Int(2012, 0, 1998)).Cast<PowerGeneratorInstance>();
        // The inserter at (2011, 0, 1998) sits right before the belt laid next, which runs from
        // (2011, 0, 1999) to beltEnd.
        MachineJobTests.BuiltAt(Shipped<InserterDefinition>(), new Vector3Int(2011, 0, 1998));
        var chest = MachineJobTests.BuiltAt(Shipped<ChestDefinition>(), chestAt);
        Select(conveyor);
        AimAtCell(beltEnd - new Vector3Int(0, 0, 2));
        Press("Use");
        AimAtCell(beltEnd);
        Press("Use");
        var storage = UIManager.instance.inventoryAndStorageMenu.playerInventoryUI;
        MachineJobTests.InTheMenu(chest, (storage, MachineJobTests.Slot(1), false), (storage, MachineJobTests.Slot(2), false));
        // (2016, 0, 2000) is where the opening loop placed its first assembler when two smelters
        // came before it.
        var assembler = MachineAt(assemblerAt).Cast<AssemblerInstance>();
        var menu = UIManager.instance.assemblerMenu;
        UIManager.instance.OpenMachineMenu(assembler);
        Frames(2);
        // Finds the index of the assembler recipe whose first output is id 6; its slot in the menu
        // is clicked to choose it.
        int plates = GameDefines.instance.schematicsRecipeEntries.FindIndex(r => r.craftingMethod == CraftingMethod.Assembler && r.outputTypes[0].uniqueId == 6);
        menu.slots[menu.resIdsCached.IndexOf(plates)].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        Press("Escape");
        // The total 2 × id 4 + id 6 must be the same after the assembler is erased, so what it
        // took in and what it made both return with it.
        int ingotsAndPlates = 2 * Count(4) + Count(6);
        MachineJobTests.InTheMenu(assembler, (menu.playerInventoryUI, MachineJobTests.Slot(4), true));
        MachineJobTests.Crank(generator);
        Frames(60 * 3);
        Assert.True(assembler.Get().isCrafting && assembler.GetInventory(1).GetResourceCount(6) > 0);
        ErasedGivesBack(assemblerAt);
        Assert.Equal(ingotsAndPlates, 2 * Count(4) + Count(6));
        Frames(60 * 9);
        Assert.True(MachineAt(beltEnd).Cast<ConveyorInstance>().Get().curResCount > 0);
        // gap is the middle belt. It is erased with its items, and the other two belts must keep
        // theirs and stop linking to each other.
        var (behind, ahead, gap) = (MachineAt(beltEnd - new Vector3Int(0, 0, 2)).Cast<ConveyorInstance>(), MachineAt(beltEnd).Cast<ConveyorInstance>(), beltEnd - new Vector3Int(0, 0, 1));
        ErasedGivesBack(gap, (1, MachineAt(gap).Cast<ConveyorInstance>().Get().curResCount));
        int held = behind.Get().curResCount + ahead.Get().curResCount;
        Frames(60 * 5);
        Assert.Equal((held, false, false), (behind.Get().curResCount + ahead.Get().curResCount, behind.Get().canUseOutputRef, ahead.Get().canUseInputRef));
        // A belt at a far cell must not drain behind. Rebuilt at gap, a belt must drain behind and
        // carry items.
        foreach (var cell in new[] { new Vector3Int(2011, 0, 2050), gap })
        {
            AimAtCell(cell);
            Press("Use");
            Press("Use");
            Frames(60 * 10);
            Assert.Equal((cell == gap, cell == gap), (behind.Get().curResCount == 0, MachineAt(cell).Cast<ConveyorInstance>().Get().curResCount > 0));
        }
        // Console output is captured so later asserts can find any printed "Exception". The
        // finally block further down restores it.
        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        MachineJobTests.Crank(generator);
        var fedAt = beltEnd + new Vector3Int(0, 0, 2);
        // An assembler at fedAt receives id 1 from the belt, while one at the far cell gets none
        // and the belt end keeps its load. Each is erased before the next is built.
        foreach (var cell in new[] { fedAt, new Vector3Int(2100, 0, 2100), fedAt })
        {
            var fed = MachineJobTests.BuiltAt(Shipped<AssemblerDefinition>(), cell);
            Frames(60 * 3);
            Assert.Equal((cell == fedAt, true), (fed.GetInventory(0).GetResourceCount(1) > 0, cell == fedAt || ahead.Get().curResCount > 0));
            ErasedGivesBack(cell);
            Frames(1);
        }
        Assert.DoesNotContain("Exception", log.ToString());
        Craft(Shipped<InserterDefinition>().uniqueId);
        // tile is the floor placed earlier.
        ErasedGivesBack(tile);
        foreach (int z in new[] { 2000, 2001, 2002 }) MachineJobTests.BuiltAt(Shipped<FloorDefinition>(), new Vector3Int(2012, 0, z));
        MachineJobTests.BuiltAt(Shipped<InserterDefinition>(), beltEnd + new Vector3Int(0, 0, 1));
        Select(Shipped<SmelterDefinition>());
        // The smelter is aimed at beltEnd + (1,0,3), yet read back at beltEnd + (0,0,2), which its
        // footprint covers.
        BuildAt(Shipped<SmelterDefinition>(), beltEnd + new Vector3Int(1, 0, 3));
        var smelter = MachineAt(beltEnd + new Vector3Int(0, 0, 2));
        MachineJobTests.InTheMenu(smelter, (UIManager.instance.smelterMenu.playerInventoryUI, MachineJobTests.Slot(3), false));
        MachineJobTests.Crank(generator);
        Frames(60 * 8);
        // After 480 frames, the smelter's id 1 input and id 4 output together must exceed what the
        // two belts held before.
        Assert.True(smelter.GetInventory(0).GetResourceCount(1) + smelter.GetInventory(2).GetResourceCount(4) > held);
        foreach (var cell in new[] { beltEnd + new Vector3Int(0, 0, 2), beltEnd + new Vector3Int(0, 0, 1), new Vector3Int(2012, 0, 2000), new Vector3Int(2012, 0, 2001), new Vector3Int(2012, 0, 2002) }) ErasedGivesBack(cell);
        // Belts are erased from the back. Each expects exactly the items it carries, grouped by id
        // from its first curResCount positions.
        foreach (int back in new[] { 2, 1, 0 })
        {
            var belt = MachineAt(beltEnd - new Vector3Int(0, 0, back)).Cast<ConveyorInstance>().Get();
            ErasedGivesBack(beltEnd - new Vector3Int(0, 0, back), belt.curResPositions.Take(belt.curResCount).GroupBy(item => item.resId).Select(item => (item.Key, item.Count())).ToArray());
        }
        var blastAt = new Vector3Int(2010, 0, 2000);
        Craft(Shipped<BlastSmelterDefinition>().uniqueId);
        MachineJobTests.BuiltAt(Shipped<BlastSmelterDefinition>(), blastAt);
        Frames(60 * 3);
        var inserter = MachineAt(new Vector3Int(2011, 0, 1998)).Cast<InserterInstance>().Get();
        // The inserter before the belt start holds one of id 1 while the blast smelter stands at
        // (2010, 0, 2000).
        Assert.Equal((1, 1, "Blast Smelter"), (inserter.currentHeldResType, inserter.currentHeldStackCount, MachineAt(blastAt).builderInfo.displayName));
        ErasedGivesBack(blastAt);
        Assert.DoesNotContain("Exception", log.ToString());
        ErasedGivesBack(chestAt, (1, chest.GetInventory(0).GetResourceCount(1)), (2, chest.GetInventory(0).GetResourceCount(2)));
        x = 2000;
        // Covers every buildable but the transit cable. Each is built at x 2008, 2016 and onward
        // on z 2200, then erased, and the test expects its count back and one more item in the
        // inventory. Each is then rebuilt, except the depot.
        foreach (var info in GameDefines.instance.buildableResources.Where(info => !(info is TransitCableDefinition)))
        {
            if (Count(info) == 0) Craft(info.uniqueId);
            Select(info);
            int count = Count(info);
            var cell = new Vector3Int(x += 8, 0, 2200);
            BuildAt(info, cell);
            Assert.True(MachineAt(cell).IsValid(), info.displayName);
            Assert.Equal((info, count - 1), (MachineAt(cell).builderInfo, Count(info)));
            var (erased, items) = (MachineAt(cell).GetGridInfo(), Items());
            Press("Erase");
            EraseAt((Vector3)erased.gridMax + new Vector3(0.5f, 1f, 0.5f));
            Press("Erase");
            Frames(1);
            Assert.Equal((count, items + 1), (Count(info), Items()));
            Assert.False(AnyCellTaken(erased));
            Assert.False(MachineAt(cell).IsValid() || log.ToString().Contains("Exception"), info.displayName);
            if (info is TransitDepotDefinition) continue;
            BuildAt(info, cell);
            Assert.Equal(info, MachineAt(cell).builderInfo);
        }
        var track = Shipped<TransitCableDefinition>();
        var depot = Shipped<TransitDepotDefinition>();
        // Both are selected in turn. Two depots placed 8 apart, with 60 frames between them, pair
        // up and spend the track too, so both counts reach 0.
        foreach (var info in new[] { track, depot }) Craft(info.uniqueId);
        Select(track);
        Select(depot);
        var pair = new[] { new Vector3Int(x += 8, 0, 2200), new Vector3Int(x += 8, 0, 2200) };
        BuildAt(depot, pair[0]);
        Frames(60);
        BuildAt(depot, pair[1]);
        Assert.Equal((0, 0), (Count(depot), Count(track)));
        var kept = MachineAt(pair[1]).Cast<TransitDepotInstance>();
        Assert.True(kept.Get().pairedDepot.IsValid());
        var box = MachineAt(pair[0]).GetGridInfo();
        Press("Erase");
        // Erasing the first depot returns it and the track, and the remaining depot loses its
        // pairing.
        EraseAt((Vector3)box.gridMax + new Vector3(0.5f, 1f, 0.5f));
        Press("Erase");
        Assert.Equal((1, 1), (Count(depot), Count(track)));
        Assert.False(AnyCellTaken(box));
        Assert.False(kept.Get().pairedDepot.IsValid());
        // Moves ore (id 2) from the player's first slot holding it into the remaining depot; the
        // move must be nonzero.
        int oreSlot = Player.instance.inventory.myInv.GetFirstSlotWithResource(2, out _);
        Assert.NotEqual(0, Inventory.TransferResourcesWithPlayer(kept, true, 0, oreSlot, SlotTransferMode.All, Player.instance.inventory.myInv.myStacks[oreSlot]));
        // The simulation must keep ticking through 900 frames with no exception printed.
        int tick = MachineManager.instance.curTick;
        try { Frames(60 * 15); }
        finally { System.Console.SetOut(stdout); }
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.True(MachineManager.instance.curTick > tick);

        // A fresh game from the menu must leave no occupied cells.
        StartupTests.StartNewGameFromTheMainMenu();
        Assert.Empty(WorldGrid.inst.occupiedCells);
    }

    [Fact]
    public void ThePlayerRotatesAWallAndAResourceGateAndTurnsASmelterAndAnAssemblerBeforeBuildingThem()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var wall = Shipped<StructureDefinition>();
        var gate = Shipped<ResourceGateDefinition>();
        // Crafts 5 of id 4, 10 of id 6, one gate and two walls, waiting up to 1200 frames each for
        // the count to reach the amount.
        foreach (var (resID, amount) in new[] { (4, 5), (6, 10), (gate.uniqueId, 1), (wall.uniqueId, 2) })
        {
            GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = resID, amount = amount });
            for (int frame = 0; frame < 1200 && Player.instance.inventory.GetResourceCount(resID) < amount; frame++) EngineLoop.RunFrame();
        }
        Assert.Equal(1, Count(gate));

        var wallCell = new Vector3Int(2200, 0, 2000);
        Select(wall);
        Aim(wallCell, Vector3.up);
        Press("Use");
        Select(gate);
        Aim(new Vector3Int(2210, 0, 2000), Vector3.up);
        Press("Use");
        // The gate's footprint may start at a different cell than the aim, so later steps use its
        // gridMin.
        var gateCell = MachineAt(new Vector3Int(2210, 0, 2000)).GetGridInfo().gridMin;
        Assert.Equal((wall, gate), (MachineAt(wallCell).builderInfo, MachineAt(gateCell).builderInfo));
        Press("Toolbar2");

        foreach (var cell in new[] { wallCell, gateCell })
        {
            Aim(cell + new Vector3(0.5f, 1f, 0.5f), Vector3.up);
            Press("RotateRight");
            Assert.Equal(1, MachineAt(cell).GetGridInfo().rotationIndex);
        }
        // The aim is still on the gate. Two left turns go from 1 to 0 to 3, and at rotation 3 its
        // footprint is 1 by 3 by 3.
        Press("RotateLeft");
        Press("RotateLeft");
        Assert.Equal((3, new Vector3Int(1, 3, 3)), (MachineAt(gateCell).GetGridInfo().rotationIndex, MachineAt(gateCell).GetGridInfo().size));
        // With an x extent of 1 and a z extent of 3, +2 on x lies outside the gate and +2 on z
        // lies inside it.
        var left = gateCell + new Vector3Int(2, 0, 0);
        var covered = gateCell + new Vector3Int(0, 0, 2);
        Assert.False(WorldGrid.inst.occupiedCells.ContainsKey(left));
        Assert.Equal(gate, MachineAt(covered).builderInfo);

        Select(wall);
        int walls = Count(wall);
        // A wall on a gate cell spends nothing, while at the free cell one wall is spent and
        // placed.
        Aim(covered, Vector3.up);
        Press("Use");
        Assert.Equal(walls, Count(wall));
        Aim(left, Vector3.up);
        Press("Use");
        Assert.Equal((walls - 1, wall), (Count(wall), MachineAt(left).builderInfo));

        Press("Toolbar2");
        // Rotating with the aim on an empty cell changes neither machine.
        Aim(new Vector3(2220.5f, 1f, 2000.5f), Vector3.up);
        Press("RotateRight");
        Assert.Equal((1, 3), (MachineAt(wallCell).GetGridInfo().rotationIndex, MachineAt(gateCell).GetGridInfo().rotationIndex));

        int x = 2300;
        foreach (var info in new[] { Shipped<SmelterDefinition>(), Shipped<AssemblerDefinition>() })
        {
            Select(info);
            // Rotation carries over between placements of the same selection. One R gives 1, then
            // three more make four turns, back to 0.
            foreach (var (turns, rotation) in new[] { (1, 1), (3, 0) })
            {
                for (int turn = 0; turn < turns; turn++) Press("R");
                var cell = new Vector3Int(x += 10, 0, 2000);
                Aim(cell, Vector3.up);
                Press("Use");
                Assert.Equal((info, rotation), (MachineAt(cell).builderInfo, MachineAt(cell).GetGridInfo().rotationIndex));
            }
        }
    }
}
