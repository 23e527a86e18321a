/*
 * Plays through research, quests and saving end to end by pressing keys and running EngineLoop
 * frames. Tests that write saves point PROGRAM_DATA_PATH at a fresh temp directory and delete it
 * at the end. The helpers wait for a save, for the main menu and for a loaded game, and step
 * through the pause menu. State is checked across save, quit, continue, load and new game, and the
 * last test builds a small tech tree by hand to check core spending both directly and through a
 * serialized network action.
 */
using Mirror;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestWorld;

public class ResearchAndSaveJobTests
{
    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++) EngineLoop.RunFrame();
    }

    internal static void Press(string key)
    {
        InputQueue.Press(key);
        // Two frames after the press let the input be read and its effect applied before the
        // caller checks anything.
        Frames(2);
    }

    internal static void SaveAndQuitToTheMainMenu()
    {
        // The SaveState is captured before quitting because the wait below polls its
        // replaySaveName until the save sets it.
        var state = SaveState.instance;
        FlowManager.QuitToMainMenu(true);
        // The wait polls wall-clock time with sleeps rather than frames, for up to 10 seconds, so
        // the save finishes without the game advancing.
        for (var deadline = DateTime.Now.AddSeconds(10); state.replaySaveName == null && DateTime.Now < deadline; System.Threading.Thread.Sleep(20)) { }
        for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        Frames(30);
        // This pause puts any later save in the same test more than a second after this one, and
        // the newest save is later picked by ordering file names.
        System.Threading.Thread.Sleep(1100);
    }

    static string[] SaveFiles(string dataPath) =>
        Directory.GetFiles(dataPath, "*.lrvoxelandsave").Where(f => new FileInfo(f).Length > 0).ToArray();

    /// <summary>Use starts the scanner (on the toolbar through its hotkey) on what it looks at: each frame its hit on the shipped prop of the tech scans it.</summary>
    internal static void ScanProp(Unlock unlock, int frames = 60)
    {
        // Single requires exactly one placed prop whose scannable data names the unlock, and
        // throws if there are none or several.
        var prop = PropStreaming.PropStreamer.placedProps.GetComponentsInChildren<Frobbable>().Single(frobbable => frobbable.streamData.scannableData.unlock == unlock);
        InputQueue.Press("Use");
        EngineLoop.RunFrame();
        // The loop's increment runs a frame after each Scan call, so the scan builds up over the
        // given number of frames.
        for (int frame = 0; frame < frames; frame++, EngineLoop.RunFrame()) Player.instance.scanner.Scan(prop.lookup, prop.streamData.scannableData, true);
    }

    internal static string ScannerHotkey()
    {
        var equipment = Player.instance.equipment;
        // Hotkey names are 1-based over hotkeySlots. If no slot holds the scanner, FindIndex
        // returns -1 and the name becomes Hotkey0.
        return $"Hotkey{Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) == Player.instance.scanner) + 1}";
    }

    internal static void WaitForTheGame()
    {
        // Runs up to 300 frames until a FactorySimManager exists and is enabled, then 60 more
        // frames.
        for (int frame = 0; frame < 60 * 5 && (FactorySimManager._instance == null || !FactorySimManager._instance.enabled); frame++) EngineLoop.RunFrame();
        Frames(60);
    }

    [Fact]
    public void ASmelterAndResearchFromTheStartFinishTheQuestsInOrderAndSpendTheStartingCores()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Saves for this run go to a unique temp directory, which is removed at the end of the
        // test.
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        StartupTests.StartNewGameFromTheMainMenu();
        var tech = TechTreeState.instance;
        var unlocks = GameDefines.instance.unlocks;
        var red = ResearchCoreDefinition.CoreType.Red;
        // A new game starts with 5 red cores. Activating unlocks[0] brings this to 3, and it is 0
        // once unlocks[1] is active.
        Assert.Equal(5, tech.NumCoresAvailable(red));
        var quests = PlayerQuestSystem.instance;
        var allQuests = DataMapping.instance.allQuests;
        Assert.True(quests.IsQuestActive(allQuests[0]));

        var x = 4000;
        BuilderInfo selected = null;
        foreach (var info in new BuilderInfo[] { Buildable<AssemblerDefinition>(), Buildable<SmelterDefinition>(), Buildable<SmelterDefinition>() })
        {
            // The builder is reselected only when the buildable changes, so both smelters are
            // placed with a single selection.
            if (info != selected) BuildJobTests.Select(selected = info);
            var builder = Player.instance.builder;
            // The aim is set on the builder directly, with x stepping through 4010, 4020 and 4030,
            // so UpdatePlacement targets a known cell without a raycast.
            builder._hasRaycastHit = true;
            builder._currentAimTarget = new Vector3(x += 10, 0, 4000);
            builder._currentAimNormal = Vector3.up;
            builder.UpdatePlacement();
            Press("Use");
            Assert.Equal(info, WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(x, 0, 4000)).builderInfo);
            // Quest 0 stays open after the assembler, is completed by the first smelter and stays
            // completed after the second.
            Assert.Equal(info is SmelterDefinition, quests.IsQuestCompleted(allQuests[0]));
        }
        Assert.True(quests.IsQuestActive(allQuests[1]));

        Press(ScannerHotkey());
        ScanProp(unlocks[3]);
        Assert.False(tech.IsUnlockActive(unlocks[3].uniqueId));
        ScanProp(unlocks[0]);
        Assert.True(tech.IsUnlockActive(unlocks[0].uniqueId));
        Assert.Equal(3, tech.NumCoresAvailable(red));
        Frames(2);
        Assert.True(quests.IsQuestCompleted(allQuests[1]) && quests.IsQuestActive(allQuests[2]));
        Press("J");
        // The Tutorial journal tasks, ordered by id, show the first two quests done and the third
        // not done.
        Assert.Equal(new[] { true, true, false }, UIManager.instance.journalMenu.allTasks["Tutorial"].OrderBy(t => t.id).Select(t => t.completed));
        string Percents() => string.Join(" ", UIManager.instance.journalMenu.entryPool.activeCards.OrderBy(c => c.currentInfo.id).Select(c => c.progressPercent.text));
        Assert.Equal("100% 100% 0%", Percents());
        Press("Escape");
        // Escape closes the journal before saving, and Return on the main menu's default entry
        // then continues the save.
        SaveAndQuitToTheMainMenu();
        Press("Return");
        WaitForTheGame();
        (tech, quests) = (TechTreeState.instance, PlayerQuestSystem.instance);
        // After continuing, the completed and active quest ids and the played dialogue are
        // restored from the save.
        Assert.Equal(new[] { 0, 1 }, quests.completedQuestIds);
        Assert.Equal(new[] { 2 }, quests.activeQuestIds);
        Assert.True(quests.HasDialoguePlayed(GameDefines.instance.narrativeEntries[0]));
        Press(ScannerHotkey());
        // Scanning unlocks[0] again after the load counts one completed scan, and the red count
        // reaching exactly 0 after unlocks[1] shows this rescan spent no cores.
        ScanProp(unlocks[0]);
        Assert.Equal(1, tech.unlockStates[unlocks[0].uniqueId].scansCompleted);
        ScanProp(unlocks[1]);
        Assert.True(tech.IsUnlockActive(unlocks[1].uniqueId));
        Frames(2);
        Press("J");
        Assert.Equal("100% 100% 100%", Percents());
        Assert.Equal(0, tech.NumCoresAvailable(red));
        // unlocks[4] records its scan but is not active, with no red cores left.
        ScanProp(unlocks[4]);
        Assert.Equal(1, tech.unlockStates[unlocks[4].uniqueId].scansCompleted);
        Assert.True(tech.IsUnlockActive(unlocks[0].uniqueId) && tech.IsUnlockActive(unlocks[1].uniqueId));
        Assert.False(tech.IsUnlockActive(unlocks[3].uniqueId) || tech.IsUnlockActive(unlocks[4].uniqueId));

        // F1 leads back to the main menu here. New Game is then selected with at most 8 DownArrow
        // presses.
        Press("F1");
        for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        Frames(30);
        for (int press = 0; press < 8 && MainMenuUI.instance.menuSelectionIndex != MainMenuUI.MainMenuOptions.NewGame; press++) Press("DownArrow");
        Press("Return");
        WaitForTheGame();
        // A new game started after the saved one begins again at quest 0 with no quests completed.
        Assert.Equal(new[] { 0 }, PlayerQuestSystem.instance.activeQuestIds);
        Assert.Empty(PlayerQuestSystem.instance.completedQuestIds);
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
        Directory.Delete(dataPath, true);
    }

    /// <summary>
    /// Returns the first buildable of the given definition type in the game defines; First throws
    /// if there is none.
    /// </summary>
    static BuilderInfo Buildable<T>() where T : BuilderInfo => GameDefines.instance.buildableResources.OfType<T>().First();

    [Fact]
    public void SavedGamesAreContinuedListedLoadedAndDeletedFromTheMainMenu()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        try
        {
            StartupTests.StartNewGameFromTheMainMenu();
            var ironOre = SaveState.GetResInfoFromId(1);
            Assert.Equal(20, Player.instance.inventory.GetResourceCount(ironOre));
            // 20 iron ore less 5 gives the 15 expected after continuing, and freeCores 7 is
            // checked the same way.
            Player.instance.inventory.TryRemoveResources(ironOre, 5);
            TechTreeState.instance.freeCores = 7;
            // After reloading, IDs 30, 20 and 25 are checked as smelter, floor and power
            // generator. The generator with ID 48 is given resource 3 so that its fuelLeft is
            // above zero after the reload.
            Assert.True(BuildingManager.instance.ManuallyBuildSavedConstructable(30, new Vector3Int(3000, 0, 3000), 0).IsValid());
            Assert.True(BuildingManager.instance.ManuallyBuildSavedConstructable(20, new Vector3Int(3005, 0, 3000), 0).IsValid());
            Assert.True(BuildingManager.instance.ManuallyBuildSavedConstructable(25, new Vector3Int(3030, 0, 3000), 0).IsValid());
            var biofuel = BuildingManager.instance.ManuallyBuildSavedConstructable(48, new Vector3Int(3035, 0, 3000), 0).Cast<PowerGeneratorInstance>();
            Assert.True(biofuel.Get().AddResources(3, out _, 1));
            Frames(10);
            SaveAndQuitToTheMainMenu();
            Assert.Equal(MainMenuUI.MainMenuOptions.Continue, MainMenuUI.instance.menuSelectionIndex);
            // No floor cells remain at the main menu, so the floor cell found after continuing
            // must come from the save.
            Assert.Empty(VoxelManager.instance.floorMap);

            Press("Return");
            WaitForTheGame();
            Assert.Equal(15, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(7, TechTreeState.instance.freeCores);
            Assert.Equal(MachineTypeEnum.Smelter, WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3000, 0, 3000)).typeIndex);
            Assert.Equal(MachineTypeEnum.Floor, WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3005, 0, 3000)).typeIndex);
            Assert.Contains(new Vector3Int(3005, 0, 3000), VoxelManager.instance.floorMap);
            Assert.Equal(MachineTypeEnum.PowerGenerator, WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3030, 0, 3000)).typeIndex);
            var burning = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3035, 0, 3000));
            Assert.Equal(48, burning.builderInfo.uniqueId);
            Assert.True(burning.Cast<PowerGeneratorInstance>().Get().fuelLeft > 0f);
            // A drill, counted by type below, plus a second withdrawal of ore and a new core count
            // make the second save differ from the first: 10 ore and 3 cores.
            Assert.True(BuildingManager.instance.ManuallyBuildSavedConstructable(19, new Vector3Int(3010, 0, 3000), 0).IsValid());
            Player.instance.inventory.TryRemoveResources(ironOre, 5);
            TechTreeState.instance.freeCores = 3;
            SaveAndQuitToTheMainMenu();

            Press("Return");
            WaitForTheGame();
            Assert.Equal(10, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(3, TechTreeState.instance.freeCores);
            Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Drill).liveMachineCount);
            FlowManager.QuitToMainMenu();
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            Frames(30);

            Press("DownArrow");
            Press("DownArrow");
            Assert.Equal(MainMenuUI.MainMenuOptions.LoadGame, MainMenuUI.instance.menuSelectionIndex);
            Press("Return");
            Assert.Equal(2, MainMenuUI.instance.allSaves.Count);
            // The second entry in the list is the first save, as its 15 ore, 7 cores and lack of a
            // drill show.
            Press("DownArrow");
            Press("Return");
            WaitForTheGame();
            Assert.Equal(15, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(7, TechTreeState.instance.freeCores);
            Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Smelter).liveMachineCount);
            Assert.Equal(0, MachineManager.instance.GetMachineList(MachineTypeEnum.Drill).liveMachineCount);

            var newest = SaveFiles(dataPath).OrderBy(f => f).Last();
            byte[] saved = File.ReadAllBytes(newest);
            // Half of the newest save's bytes are copied under a new name, which gives the list a
            // truncated third file.
            File.WriteAllBytes(Path.Combine(dataPath, "9999-damaged.lrvoxelandsave"), saved[..(saved.Length / 2)]);
            FlowManager.QuitToMainMenu();
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            Frames(30);
            Press("DownArrow");
            Press("DownArrow");
            Press("Return");
            Assert.Equal(3, MainMenuUI.instance.allSaves.Count);
            Press("Return");
            Assert.NotNull(MainMenuUI._instance);
            // After Return the main menu still exists and the slot list keeps focus, so no game
            // was loaded.
            Assert.True(MainMenuUI.instance.slotsHasFocus);

            Press("DownArrow");
            // Delete opens a confirmation that Escape cancels, which leaves all three files.
            // Delete followed by Return then removes the selected entry, which is the newest real
            // save.
            Press("Delete");
            Press("Escape");
            Assert.Equal(3, SaveFiles(dataPath).Length);
            Press("Delete");
            Press("Return");
            Assert.Equal(2, MainMenuUI.instance.allSaves.Count);
            Assert.False(File.Exists(newest));
            Press("Escape");
            Assert.False(MainMenuUI.instance.slotsHasFocus);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            Directory.Delete(dataPath, true);
            if (Directory.Exists(dataPath + "_mirrored")) Directory.Delete(dataPath + "_mirrored", true);
        }
    }

    static void Choose(PauseMenu pause, PauseMenu.PauseMenuOptions option)
    {
        // Presses DownArrow until the pause menu's selection reaches the option, giving up after
        // 20 presses, and then asserts that it got there.
        for (int press = 0; press < 20 && pause.menuSelectionIndex != (int)option; press++) Press("DownArrow");
        Assert.Equal((int)option, pause.menuSelectionIndex);
        Press("Return");
        Frames(2);
    }

    /// <summary>
    /// Takes a snapshot of every conveyor as its cell, rotation, shape and the ids of the items it
    /// carries joined into one string; for example, items 1, 1 and 2 give "112".
    /// </summary>
    static List<(Vector3Int cell, int yaw, ConveyorInstance.BeltShape shape, string ores)> Belts() =>
        MachineManager.instance.GetMachineList<ConveyorInstance, ConveyorDefinition>(MachineTypeEnum.Conveyor).elements
            .Select(b => (b.gridInfo.gridMin, b.gridInfo.rotationIndex, b.beltShape, string.Concat(b.curResPositions.Take(b.curResCount).Select(r => r.resId)))).ToList();

    [Fact]
    public void ThePauseMenuSavesAndItsConfirmedQuitSavesAndReturnsToTheMainMenuAndBeltsComeBackWithTheirOre()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        try
        {
            StartupTests.StartNewGameFromTheMainMenu();
            var belt = Buildable<ConveyorDefinition>();
            foreach (int part in new[] { 4, 5, 6, 7 }) MachineJobTests.Craft(SaveState.GetResInfoFromId(part));
            MachineJobTests.Craft(Buildable<InserterDefinition>(), 2);
            MachineJobTests.Craft(Buildable<ChestDefinition>());
            var chest = MachineJobTests.BuiltAt(Buildable<ChestDefinition>(), new Vector3Int(700, 0, 698));
            MachineJobTests.BuiltAt(Buildable<InserterDefinition>(), new Vector3Int(700, 0, 700));
            MachineJobTests.BuiltAt(Buildable<PowerGeneratorDefinition>(), new Vector3Int(698, 0, 700));
            foreach (int z in new[] { 702, 704 }) MachineJobTests.BuiltAt(Buildable<DrillDefinition>(), new Vector3Int(698, 0, z));
            foreach (var (x, z) in new[] { (700, 701), (700, 704), (710, 700), (710, 700), (712, 700), (712, 700) }) MachineJobTests.BuiltAt(belt, new Vector3Int(x, 0, z));
            var storage = UIManager.instance.inventoryAndStorageMenu.playerInventoryUI;
            MachineJobTests.InTheMenu(chest, (storage, MachineJobTests.Slot(1), false), (storage, MachineJobTests.Slot(2), false));
            var assembler = MachineJobTests.BuiltAt(Buildable<AssemblerDefinition>(), new Vector3Int(720, 0, 698));
            var plates = GameDefines.instance.schematicsRecipeEntries.FindIndex(r => r.craftingMethod == CraftingMethod.Assembler && r.outputTypes[0].uniqueId == 6);
            var picker = UIManager.instance.assemblerMenu;
            UIManager.instance.OpenMachineMenu(assembler);
            Frames(2);
            // plates is the index of the assembler recipe whose first output has id 6. Its picker
            // slot is found through resIdsCached and clicked, which sets the assembler's target
            // recipe that is checked after each reload.
            picker.slots[picker.resIdsCached.IndexOf(plates)].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Press("Escape");
            void Cranked()
            {
                // Cranks the generator at (698, 0, 700) four times, running 300 frames after each
                // crank.
                for (int crank = 0; crank < 4; crank++, Frames(60 * 5)) MachineJobTests.Crank(WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(698, 0, 700)).Cast<PowerGeneratorInstance>());
            }
            Cranked();
            var pause = UIManager.instance.pauseMenu;
            Press("Escape");
            Assert.True(pause.isOpen);
            var state = SaveState.instance;
            Choose(pause, PauseMenu.PauseMenuOptions.SaveGame);
            for (var deadline = DateTime.Now.AddSeconds(10); state.replaySaveName == null && DateTime.Now < deadline; System.Threading.Thread.Sleep(20)) { }
            // Saving from the pause menu writes one file and leaves the pause menu open.
            Assert.Single(SaveFiles(dataPath));
            Assert.True(pause.isOpen);

            // The one-second gap keeps the quit save that follows apart in time from this one.
            System.Threading.Thread.Sleep(1100);
            Press("Escape");
            Press("Erase");
            MachineJobTests.BuiltAt(belt, new Vector3Int(712, 1, 700));
            Press("Erase");
            var belts = Belts();
            // There are five belts, four carrying 2, 3, 3 and 3 items and one empty, recorded
            // along with the inventory's belt count and the chest's stacks for comparison after
            // reload.
            Assert.Equal(new[] { 2, 3, 3, 3, 0 }, belts.Select(b => b.ores.Length));
            int held = Player.instance.inventory.GetResourceCount(belt);
            var stored = chest.GetInventory(0).myStacks.ToArray();
            Press("Escape");
            Choose(pause, PauseMenu.PauseMenuOptions.MainMenu);
            Assert.True(pause.confirmQuitSubmenu._isOpen);
            // The first MainMenu choice only opens the quit confirmation and writes no new file.
            Assert.Single(SaveFiles(dataPath));
            // replaySaveName is cleared so that the wait below ends only when the confirmed quit
            // sets it again.
            state.replaySaveName = null;
            Choose(pause, PauseMenu.PauseMenuOptions.MainMenu);
            for (var deadline = DateTime.Now.AddSeconds(10); state.replaySaveName == null && DateTime.Now < deadline; System.Threading.Thread.Sleep(20)) { }
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            Frames(30);
            Assert.Equal(2, SaveFiles(dataPath).Length);
            Assert.Equal(MainMenuUI.MainMenuOptions.Continue, MainMenuUI.instance.menuSelectionIndex);

            void ContinueWithTheBelts()
            {
                Press("Return");
                WaitForTheGame();
                // Each belt's cell, rotation, shape and carried items must match the snapshot
                // exactly.
                Assert.Equal(belts, Belts());
                Assert.Equal(held, Player.instance.inventory.GetResourceCount(belt));
                UIManager.instance.OpenMachineMenu(WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(700, 0, 698)));
                Frames(2);
                MachineJobTests.Shows(UIManager.instance.inventoryAndStorageMenu.otherInventoryUI, stored);
                Press("Escape");
                Assert.Equal(GameDefines.instance.schematicsRecipeEntries[plates], WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(720, 0, 698)).Cast<AssemblerInstance>().Get().targetRecipe);
            }
            ContinueWithTheBelts();
            SaveAndQuitToTheMainMenu();
            // The same save is continued a second time after StartupTests.StartToTheMainMenu and
            // must restore the same belts, chest and recipe.
            StartupTests.StartToTheMainMenu();
            ContinueWithTheBelts();
            MachineJobTests.BuiltAt(Buildable<InserterDefinition>(), new Vector3Int(700, 0, 705));
            var smelter = MachineJobTests.BuiltAt(Buildable<SmelterDefinition>(), new Vector3Int(700, 0, 706));
            Cranked();
            string carried = string.Concat(belts.Select(b => b.ores).Concat(stored.Select(s => new string((char)('0' + s.id), s.count))));
            // Belt items and chest stacks are turned into one string of id digits, where a stack
            // of id 2 and count 3 gives "222". The smelter must end up with exactly as many 1s and
            // 2s, and every belt must be empty.
            Assert.Equal((carried.Count(c => c == '1'), carried.Count(c => c == '2')), (smelter.GetInventory(0).GetResourceCount(1), smelter.GetInventory(0).GetResourceCount(2)));
            Assert.All(Belts(), b => Assert.Empty(b.ores));

            foreach (int part in new[] { 6, 7, 4 }) MachineJobTests.Craft(SaveState.GetResInfoFromId(part));
            EquipmentJobTests.Equip<TerrainManipulator>();
            Press("SwapVariation");
            // SwapVariation moves the manipulator to Subtract, so finding Add in the new game
            // below shows the mode was not carried over.
            Assert.Equal(TerrainManipulator.Mode.Subtract, Player.instance.manipulator.currentMode);
            Press("Escape");
            Choose(UIManager.instance.pauseMenu, PauseMenu.PauseMenuOptions.MainMenu);
            Choose(UIManager.instance.pauseMenu, PauseMenu.PauseMenuOptions.MainMenu);
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            Frames(30);
            for (int press = 0; press < 8 && MainMenuUI.instance.menuSelectionIndex != MainMenuUI.MainMenuOptions.NewGame; press++) Press("DownArrow");
            Press("Return");
            WaitForTheGame();
            // The new game's non-empty slots must equal the level's starting resources as (slot,
            // id, count) ordered by slot, and every toolbar slot must be empty.
            Assert.Equal(FlowManager.instance.curLevel.startingResources.startingResources.Select(s => (s.index, s._info.uniqueId, s._count)).OrderBy(s => s.index),
                Player.instance.inventory.myInv.myStacks.Select((stack, slot) => (slot, stack.id, stack.count)).Where(s => s.count > 0));
            Assert.Equal(TerrainManipulator.Mode.Add, Player.instance.manipulator.currentMode);
            Assert.All(Player.instance.toolbar.toolbars, toolbar => Assert.All(toolbar, Assert.Null));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            Directory.Delete(dataPath, true);
            if (Directory.Exists(dataPath + "_mirrored")) Directory.Delete(dataPath + "_mirrored", true);
        }
    }

    static Unlock Tech(int id, ResearchCoreDefinition.CoreType coreType, int cores)
    {
        // Builds a test unlock at tier 0 that needs one scan and the given number of cores of a
        // single type.
        var unlock = ScriptableObject.CreateInstance<Unlock>();
        unlock.uniqueId = id;
        unlock.requiredTier = TechTreeState.ResearchTier.Tier0;
        unlock.numScansNeeded = 1;
        unlock.coresNeeded.Add(new Unlock.RequiredCores { type = coreType, number = cores });
        return unlock;
    }

    static bool SendUnlockTech(Unlock unlock)
    {
        var action = new UnlockTechAction { info = new UnlockTechInfo { unlockID = unlock.uniqueId } };
        action.actionType = NetworkAction.NetworkActionType.ActivateTech;
        // The action is serialized to a MessagePack string and parsed back before the host
        // processes it on the local connection, so the returned result also covers the round trip.
        return NetworkAction.ParseNetworkAction(NetworkAction.SerializeMessagePackToString(action)).ProcessOnHost(NetworkServer.localConnection);
    }

    [Fact]
    public void ResearchSpendsItsCoresFromItsPoolAndIsRefusedWithoutThemDirectlyOrByTheNetworkAction()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var copper = Tech(0, ResearchCoreDefinition.CoreType.Red, 2);
        var assembly = Tech(1, ResearchCoreDefinition.CoreType.Red, 4);
        var plating = Tech(2, ResearchCoreDefinition.CoreType.Blue, 1);
        MachineManager._instance = new MachineManager();
        var tech = MachineManager.instance.techTreeState = NewTechTree(new List<UpgradeInfo>(), copper, assembly, plating);
        var blue = ScriptableObject.CreateInstance<ResearchCoreDefinition>();
        blue.consumeSpecificCore = true;
        GameDefines.instance.coreTypes = new List<ResearchCoreDefinition> { ScriptableObject.CreateInstance<ResearchCoreDefinition>(), blue };
        // With 5 starting data cores, scanning copper (2 red) leaves 3, which is too few for
        // assembly's 4.
        GameDefines.instance.startingDataCores = 5;
        tech.Init();

        Assert.True(tech.ProcessScan(copper.uniqueId));
        Assert.Equal(3, tech.NumCoresAvailable(ResearchCoreDefinition.CoreType.Red));
        // Assembly is refused both by the scan and by the network action, and neither attempt
        // spends cores.
        Assert.False(tech.ProcessScan(assembly.uniqueId));
        Assert.False(SendUnlockTech(assembly));
        Assert.False(tech.IsUnlockActive(assembly.uniqueId));
        Assert.Equal(3, tech.NumCoresAvailable(ResearchCoreDefinition.CoreType.Red));

        Assert.False(tech.ProcessScan(plating.uniqueId));
        Assert.False(SendUnlockTech(plating));
        // Plating's single blue core is refused until one blue core is made available. The network
        // unlock then succeeds and spends it, leaving 0.
        tech.MarkResearchCoresAvailable(ResearchCoreDefinition.CoreType.Blue, 1);
        Assert.True(SendUnlockTech(plating));
        Assert.True(tech.IsUnlockActive(plating.uniqueId));
        Assert.Equal(0, tech.NumCoresAvailable(ResearchCoreDefinition.CoreType.Blue));
    }
}
