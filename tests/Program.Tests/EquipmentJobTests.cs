/*
 * Drives the player's tools on a started game through queued input presses and direct calls that
 * stand in for physics. The pickaxe gets its impact point by hand, the mole gets a hand-made
 * raycast hit, and the builder gets a hand-set aim. Each helper runs one engine frame after acting
 * so results are visible to the asserts. The tests cover ore yield from veins, adding and removing
 * terrain, a drill powered by a cranked generator, and placing, erasing and setting off an
 * explosive charge. They also cover these tools plus inventory sorting after each way back into a
 * saved game, and the resource scanner's readings as the camera moves.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentJobTests
{
    /// <summary>
    /// Reads from `myInv`, the slot inventory, not the per-resource totals.
    /// </summary>
    static int Count(int resId) => Player.instance.inventory.myInv.GetResourceCount(resId);

    static void Press(string action)
    {
        InputQueue.Press(action);
        EngineLoop.RunFrame();
    }

    /// <summary>
    /// Finds the hotkey slot whose item is equipment of type `T` and presses its 1-based hotkey. If
    /// no slot matches, `FindIndex` gives -1 and the press is `Hotkey0`.
    /// </summary>
    internal static void Equip<T>() where T : Equipment
    {
        var equipment = Player.instance.equipment;
        Press($"Hotkey{System.Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) is T) + 1}");
    }

    /// <summary>
    /// Skips the swing animation. It places the effects transform at the target, faces it upward,
    /// and fires the impact handler directly.
    /// </summary>
    static void Swing(Pickaxe pickaxe, Vector3 point)
    {
        pickaxe.effectsXfm.position = point;
        pickaxe.effectsXfm.rotation = Quaternion.LookRotation(Vector3.up);
        pickaxe.OnImpact();
        EngineLoop.RunFrame();
    }

    static void Dig(TerrainManipulator mole, Vector3 point)
    {
        mole.Use(new RaycastHit { point = point, normal = Vector3.up });
        EngineLoop.RunFrame();
    }

    /// <summary>
    /// Uses the first buildable definition of type `V`. It builds at the cell with 0 as the first
    /// argument and the definition's own `MACHINE_ID`, then casts the reference to `T`.
    /// </summary>
    static MachineInstanceRef<T> Build<T, V>(Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        var def = GameDefines.instance.buildableResources.OfType<V>().First();
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID).Cast<T>();
    }

    [Fact]
    public void ThePickaxeAndTheMoleMineTheShippedVeinsADrillMinesIronOreAndAPoweredChargeBlastsTheGroundAroundIt()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var player = Player.instance;
        var pickaxe = player.equipment.pickaxe;
        var mole = player.equipment.GetAllEquipment<TerrainManipulator>().Single();

        Equip<Pickaxe>();
        Press("Use");
        Assert.True(((PickaxeInfo)pickaxe.info).isSwinging);
        // Two vein swings give 21 of resource 1 and 11 of resource 2. A third vein gives 11 of
        // resource 3, and the voxel under the first hit is cleared. A swing at (40.5, 4, 40.5)
        // yields nothing.
        Swing(pickaxe, new Vector3(5.5f, 4f, 5.5f));
        Swing(pickaxe, new Vector3(15.5f, 4f, 5.5f));
        Assert.Equal(21, Count(1));
        Assert.Equal(11, Count(2));
        Swing(pickaxe, new Vector3(21.5f, 4f, 5.5f));
        Assert.Equal(11, Count(3));
        Assert.Equal(0, VoxelManager.instance.GetVoxel(new Vector3Int(5, 3, 5)));
        Swing(pickaxe, new Vector3(40.5f, 4f, 40.5f));
        Assert.Equal(21, Count(1));

        Equip<Pickaxe>();
        Equip<TerrainManipulator>();
        Assert.Equal(TerrainManipulator.Mode.Add, mole.currentMode);
        // Counts solid voxels in a 5×6×5 block at x 26–30, y 0–5, z 26–30. Index i maps x = i % 5,
        // z = i / 5 % 5, y = i / 25, over 150 cells.
        int Filled() => Enumerable.Range(0, 6 * 25).Count(i => VoxelManager.instance.GetVoxel(new Vector3Int(26 + i % 5, i / 25, 26 + i / 5 % 5)) == 1);
        Assert.Equal(50, Filled());
        Press("Use");
        Dig(mole, new Vector3(28.5f, 2f, 28.5f));
        // Add mode fills 9 cells (50 to 59). A second dig at the same point adds none.
        Assert.Equal(59, Filled());
        Dig(mole, new Vector3(28.5f, 2f, 28.5f));
        Assert.Equal(59, Filled());
        Press("SwapVariation");
        Assert.Equal(TerrainManipulator.Mode.Subtract, mole.currentMode);
        Press("Use");
        Dig(mole, new Vector3(5.5f, 4f, 5.5f));
        Dig(mole, new Vector3(15.5f, 4f, 5.5f));
        // In Subtract mode each vein dig gives 17 more of its resource than the pickaxe left, for
        // 38 and 28.
        Assert.Equal(21 + 17, Count(1));
        Assert.Equal(11 + 17, Count(2));
        Assert.Equal(0, VoxelandManager.instance.voxeland.mat[5, 2, 5]);
        // Digging high in the air and at the corner adds no resource 2, but the corner voxel at
        // (1, 1, 1) is still cleared.
        Dig(mole, new Vector3(40.5f, 20f, 40.5f));
        Dig(mole, new Vector3(0.5f, 2f, 0.5f));
        Assert.Equal(11 + 17, Count(2));
        Assert.Equal(0, VoxelManager.instance.GetVoxel(new Vector3Int(1, 1, 1)));

        var drill = Build<DrillInstance, DrillDefinition>(new Vector3Int(8, 2, 4));
        var generator = Build<PowerGeneratorInstance, PowerGeneratorDefinition>(new Vector3Int(6, 2, 4));
        int coalSlot = player.inventory.myInv.GetFirstSlotWithResource(3, out _);
        // Moves a single coal from the player into the drill's inventory index 1. Passing `true`
        // moves player-to-machine, as in the assembler transfer test.
        Inventory.TransferResourcesWithPlayer(drill, true, 1, coalSlot, SlotTransferMode.Single, player.inventory.myInv.myStacks[coalSlot], 0);
        // Five cranks, each followed by 300 frames (five seconds at the 60-frame rate the other
        // helpers use), must leave more than one of resource 1 in the drill's output.
        for (int crank = 0; crank < 5; crank++)
        {
            MachineJobTests.Crank(generator);
            for (int frame = 0; frame < 60 * 5; frame++) EngineLoop.RunFrame();
        }
        Assert.True(drill.Get().GetOutputInventory().GetResourceCount(1) > 1);

        var charge = GameDefines.instance.buildableResources.OfType<ExplosiveDefinition>().First();
        // Crafts resource 4 before the charge itself, one at a time, each waiting until its count
        // changes.
        foreach (int id in new[] { 4, charge.uniqueId }) Craft(id);
        BuildJobTests.Select(charge);
        var ground = VoxelandManager.instance.voxeland.mat;
        var (apart, underGenerator) = (new Vector3Int(24, 2, 24), new Vector3Int(6, 1, 4));
        Aim(apart);
        Press("Use");
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        Assert.Equal(MachineTypeEnum.Explosive, WorldGrid.inst.GetMachineInstanceRefAt(apart).typeIndex);
        Assert.Equal((0, 1), (Count(charge.uniqueId), (int)ground[24, 1, 24]));
        // Aims one cell above the placed charge for each key. `Use` needs a fresh aim and an
        // explicit `ProcessInput` before its frame. After erase, use, erase, one charge is back in
        // the inventory.
        foreach (var key in new[] { "Erase", "Use", "Erase" })
        {
            Aim(apart + Vector3Int.up);
            Press(key);
            if (key == "Use") { Aim(apart + Vector3Int.up); player.builder.ProcessInput(); }
            EngineLoop.RunFrame();
        }
        Assert.Equal(1, Count(charge.uniqueId));

        // Before the blast: (6,0,4) holds 1, (8,2,5) holds 2, and (10,0,10) holds 1. A charge
        // under the cranked generator clears the first two cells and leaves the farther one. After
        // the 60 frames no explosive machine is left live.
        Assert.Equal((1, 2, 1), (ground[6, 0, 4], ground[8, 2, 5], ground[10, 0, 10]));
        MachineJobTests.Crank(generator);
        Press("Alpha1");
        Aim(underGenerator);
        Press("Use");
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        Assert.Equal(0, MachineManager.instance.GetMachineList(MachineTypeEnum.Explosive).liveMachineCount);
        Assert.Equal((0, 0, 1), (ground[6, 0, 4], ground[8, 2, 5], ground[10, 0, 10]));
    }

    /// <summary>
    /// Fakes a builder raycast hit on the cell's centre in x and z with an upward normal. It then
    /// runs whichever update matches the builder's current mode, so placement or erase previews see
    /// the aim.
    /// </summary>
    static void Aim(Vector3Int cell)
    {
        var builder = Player.instance.builder;
        builder._hasRaycastHit = true;
        builder._currentAimTarget = cell + new Vector3(0.5f, 0f, 0.5f);
        builder._currentAimNormal = Vector3.up;
        if (builder.InEraseMode) builder.DeconstructionUpdate();
        else builder.UpdatePlacement();
    }

    /// <summary>
    /// Crafts one item and runs frames until its count changes, up to 3600 frames. It returns
    /// without failing if the count never moves.
    /// </summary>
    static void Craft(int resId)
    {
        int held = Count(resId);
        GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = resId, amount = 1 });
        for (int frame = 0; frame < 60 * 60 && Count(resId) == held; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void AfterContinueLoadGameAndARestartThePickaxeAndTheMoleGiveTheirOreAndTheSortSortsTheShownInventory()
    {
        // Points the game's data directory at a fresh temp folder through the environment variable
        // so saves from this test stay isolated. The `finally` block removes it along with any
        // `_mirrored` sibling.
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        try
        {
            StartupTests.StartNewGameFromTheMainMenu();
            var smelterCell = new Vector3Int(3000, 0, 3000);
            BuildJobTests.Select(GameDefines.instance.buildableResources.OfType<SmelterDefinition>().First());
            Aim(smelterCell);
            Press("Use");
            ResearchAndSaveJobTests.SaveAndQuitToTheMainMenu();
            // Three ways back into the saved game: Return, then an arrowed menu path, then a full
            // restart to the main menu followed by Return. Each pass must give the same yields,
            // which depend on the built smelter and inventory being reloaded.
            foreach (var (restart, keys) in new[] { (false, "Return"), (false, "DownArrow DownArrow Return Return"), (true, "Return") })
            {
                if (restart) StartupTests.StartToTheMainMenu();
                foreach (var key in keys.Split(' ')) ResearchAndSaveJobTests.Press(key);
                ResearchAndSaveJobTests.WaitForTheGame();
                Equip<Pickaxe>();
                Press("Use");
                Swing(Player.instance.equipment.pickaxe, new Vector3(5.5f, 4f, 5.5f));
                Equip<Pickaxe>();
                Equip<TerrainManipulator>();
                Press("SwapVariation");
                Press("Use");
                Dig(Player.instance.equipment.GetAllEquipment<TerrainManipulator>().Single(), new Vector3(15.5f, 4f, 5.5f));
                Assert.Equal((21, 10 + 18), (Count(1), Count(2)));

                int coal = Player.instance.inventory.myInv.GetFirstSlotWithResource(3, out _), last = Player.instance.inventory.myInv.myStacks.Length - 1;
                UIManager.instance.OpenMachineMenu(WorldGrid.inst.GetMachineInstanceRefAt(smelterCell));
                EngineLoop.RunFrame();
                // Clicking the last slot and the coal slot sends them into the smelter, leaving no
                // resource 3 on the player.
                foreach (int slot in new[] { last, coal }) UIManager.instance.smelterMenu.playerInventoryUI.gridComponent.HandleClickSlot(slot, true);
                Assert.Equal(0, Count(3));
                Press("X");
                MachineJobTests.ShowsMine();
                ResearchAndSaveJobTests.Press("Escape");
                var thresher = GameDefines.instance.buildableResources.OfType<ThresherDefinition>().First();
                foreach (int resId in new[] { 4, thresher.uniqueId }) Craft(resId);
                UIManager.instance.OpenMachineMenu(MachineJobTests.BuiltAt(thresher, smelterCell + new Vector3Int(10, 0, 0)));
                EngineLoop.RunFrame();
                ((ThresherUI)UIManager.instance.focusedMenu).playerInventoryUI.gridComponent.HandleClickSlot(Player.instance.inventory.myInv.GetFirstSlotWithResource(2, out _), true);
                var stacks = Player.instance.inventory.myInv.myStacks.ToArray();
                // `OrderBy` is stable and orders false before true, so this ordering is the same
                // stacks with empty slots moved last and the rest in place. The asserts expect the
                // thresher transfer to leave a gap before `X` closes it, and a second `X` to
                // change nothing.
                Assert.NotEqual(stacks.OrderBy(stack => stack.id == 0), stacks);
                Press("X");
                MachineJobTests.ShowsMine();
                stacks = Player.instance.inventory.myInv.myStacks.ToArray();
                Assert.Equal(stacks.OrderBy(stack => stack.id == 0), stacks);
                Press("X");
                Assert.Equal(stacks, Player.instance.inventory.myInv.myStacks);
                ResearchAndSaveJobTests.Press("Escape");
                ResearchAndSaveJobTests.Press("Tab");
                var shown = UIManager.instance.inventoryCraftingMenu.inventoryPage.inventorySlots.Select(slot => slot.label.text).ToList();
                Assert.Equal("Iron Ore 18", shown[0]);
                Assert.Equal(shown.OrderBy(label => label == ""), shown);
                Press("Tab");
                Press("F1");
                // Waits up to 300 frames for the main menu to exist, then 30 more so it settles
                // before the next pass.
                for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
                for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            Directory.Delete(dataPath, true);
            if (Directory.Exists(dataPath + "_mirrored")) Directory.Delete(dataPath + "_mirrored", true);
        }
    }

    [Fact]
    public void TheOmniseekerTurnsOnByItsInputAndFindsTheShippedVeins()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var seeker = Player.instance.omniseeker;
        var cam = Player.instance.cam.transform;
        cam.position = new Vector3(11f, 10f, 5.5f);
        cam.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);

        Equip<ResourceRadar>();
        Press("Use");
        Assert.True(seeker.isOn);
        for (int frame = 0; frame < 3; frame++) EngineLoop.RunFrame();
        // Maps each resource the scanner looks for to the voxels it finds in range. The camera
        // looking down over the veins at (11, 10, 5.5) should see 64 of resource 1 and 32 of
        // resource 2.
        var found = seeker.seekableFreqs.ToDictionary(info => info.associatedResId, info => seeker.SeekVoxels(info, seeker.chunksInRange));
        Assert.Equal(8 * 2 * 4, found[1].Count);
        Assert.Equal(4 * 2 * 4, found[2].Count);
        // Total strength must be between 65 and 96, which is more than resource 1's voxels alone
        // and no more than both kinds together.
        Assert.InRange(seeker.currentTotalSeekerStrengths, found[1].Count + 1, found[1].Count + found[2].Count);

        // Looking up, or looking down far away at (300, 10, 300), gives zero strength. Once
        // switched off, the scanner reads zero even back over the veins.
        cam.rotation = Quaternion.LookRotation(Vector3.up, Vector3.forward);
        EngineLoop.RunFrame();
        Assert.Equal(0, seeker.currentTotalSeekerStrengths);
        cam.position = new Vector3(300f, 10f, 300f);
        cam.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
        for (int frame = 0; frame < 3; frame++) EngineLoop.RunFrame();
        Assert.Equal(0, seeker.currentTotalSeekerStrengths);

        Press("Use");
        Assert.False(seeker.isOn);
        cam.position = new Vector3(11f, 10f, 5.5f);
        for (int frame = 0; frame < 3; frame++) EngineLoop.RunFrame();
        Assert.Equal(0, seeker.currentTotalSeekerStrengths);
    }
}
