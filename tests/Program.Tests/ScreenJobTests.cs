/*
 * UI tests that drive a started game through queued key presses and frames, and read the screens
 * partly from the text the UI writes to standard output, captured by Logged. They cover the main
 * menu's friends, settings and credits pages, a setting kept across a restart, and the pause,
 * machine, journal, inventory, tech-tree, databank, log and shortcut menus. They also cover item
 * transfer through the smelter and chest menus. Tests that save point PROGRAM_DATA_PATH at a fresh
 * temporary folder and remove it and its mirrored copy afterwards. Menus are checked for closing
 * on Escape without leaving the pause menu open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

public class ScreenJobTests
{
    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++) EngineLoop.RunFrame();
    }

    /// <summary>
    /// Queues one key by name and runs three frames by default, so the press is read and the UI has
    /// updated before the caller checks it.
    /// </summary>
    static void Press(string name, int frames = 3)
    {
        InputQueue.Press(name);
        Frames(frames);
    }

    /// <summary>
    /// Redirects Console output into a buffer while the action runs and returns what was written.
    /// The finally block restores the previous writer even if the action throws, so a failed
    /// assertion does not leave later output captured.
    /// </summary>
    static string Logged(Action action)
    {
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>
    /// Returns to the main menu with F1 and moves the selection to the given option.
    /// </summary>
    static void BackToTheMainMenuAndSelect(MainMenuUI.MainMenuOptions option)
    {
        Press("F1");
        // Waits up to ten seconds of frames for the main menu to exist, then 30 more frames, and
        // requires the in-game UIManager to be gone.
        for (int frame = 0; frame < 60 * 10 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        Frames(30);
        Assert.Null(UIManager.instance);
        var menu = MainMenuUI.instance;
        // Presses DownArrow until the wanted entry is selected, at most once per menu entry, so a
        // missing option fails the next assertion instead of looping forever.
        for (int i = 0; i < menu.menuSelections.Length && menu.menuSelectionIndex != option; i++) Press("DownArrow");
        Assert.Equal(option, menu.menuSelectionIndex);
    }

    [Fact]
    public void MainMenuSettingsCreditsAndFriendsOpenAndASettingIsKeptAfterARestart()
    {
        // Deleting the stored preferences starts from default settings, so Sprint reads False.
        PlayerPrefs.DeleteAll();
        StartupTests.StartNewGameFromTheMainMenu();
        BackToTheMainMenuAndSelect(MainMenuUI.MainMenuOptions.FriendsList);
        var menu = MainMenuUI.instance;

        // Friends list is reached first; it opens focused, with no entries, and logs zero friends.
        var text = Logged(() => Press("Return"));
        Assert.True(menu.friendsMenu.hasFocus);
        Assert.Empty(menu.friendsMenu.activeEntries);
        Assert.Contains("[FriendsMenu] 0 friends", text);
        Press("Escape");
        Assert.False(menu.friendsMenu.hasFocus);

        Press("DownArrow");
        text = Logged(() => Press("Return"));
        Assert.True(menu.settingsMenu.hasFocus);
        Assert.Contains("Sprint False", text);
        // Clicks the Sprint toggle directly; Return while settings has focus must not reach the
        // credits menu.
        menu.settingsMenu.settingsLookup[SettingsOptions.Sprint].UI.toggle.toggle.onClick.Invoke();
        Press("Return");
        Assert.False(menu.creditsMenu.hasFocus);
        Press("Escape");
        Assert.False(menu.settingsMenu.hasFocus);

        Press("DownArrow");
        text = Logged(() => Press("Return"));
        Assert.True(menu.creditsMenu.hasFocus);
        Assert.Contains("[CreditsMenu] Libraries", text);
        Press("Escape");
        Assert.False(menu.creditsMenu.hasFocus);
        // None of these menu actions asked the application to quit.
        Assert.False(Application.quitRequested);

        // Defaults are reset and a new game is started, yet Sprint reads True, so the toggled
        // value was kept across the restart.
        Settings.ResetDefaults();
        StartupTests.StartNewGameFromTheMainMenu();
        Assert.True(Settings.instance.boolSettings[SettingsOptions.Sprint].value);
        BackToTheMainMenuAndSelect(MainMenuUI.MainMenuOptions.Settings);
        Assert.Contains("Sprint True", Logged(() => Press("Return")));
    }

    [Fact]
    public void InAGameEscapeOpensAndClosesThePauseMenuAndAMachineOpensItsMenu()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        Assert.NotNull(ui);

        // Escape opens the pause menu, whose options are logged in order, starting with Resume and
        // SaveGame.
        var text = Logged(() => Press("Escape"));
        Assert.True(ui.pauseMenuOpen);
        Assert.True(ui.pauseMenu.isOpen);
        Assert.Contains("[UIManager] PauseMenu: Resume, SaveGame", text);
        Press("Escape");
        Assert.False(ui.pauseMenuOpen);
        Assert.False(ui.pauseMenu.isOpen);

        var smelter = GameDefines.instance.buildableResources.OfType<SmelterDefinition>().First();
        BuildJobTests.Select(smelter);
        // Two smelters are placed by aiming at x 3000 and 3010 on the far grid and clicking.
        foreach (var x in new[] { 3000, 3010 })
        {
            var builder = Player.instance.builder;
            builder._hasRaycastHit = true;
            builder._currentAimTarget = new Vector3Int(x, 0, 3000);
            builder._currentAimNormal = Vector3.up;
            builder.UpdatePlacement();
            Press("Mouse0");
        }
        // Both cells must hold a valid machine before the second one's menu is opened.
        var first = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3000, 0, 3000));
        var second = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3010, 0, 3000));
        Assert.True(first.IsValid() && second.IsValid());

        text = Logged(() => { ui.OpenMachineMenu(second); Frames(2); });
        Assert.True(ui.smelterMenu.isOpen);
        // The menu is bound to the second smelter's instance, not the first.
        Assert.Equal(second.instanceId, ui.smelterMenu._inventoryRef.instanceId);
        Assert.Contains("[UIManager] SmelterUI: Smelter", text);
        Press("Escape");
        Assert.False(ui.smelterMenu.isOpen);
        Assert.False(ui.pauseMenuOpen);

        // J opens the journal, and its log contains every active quest's title.
        text = Logged(() => Press("J"));
        Assert.True(ui.journalMenu.isOpen);
        Assert.NotEmpty(PlayerQuestSystem.instance.activeQuestIds);
        foreach (int questId in PlayerQuestSystem.instance.activeQuestIds)
            Assert.Contains(PlayerQuestSystem.instance._questsToIds[questId].title, text);
        // A second J leaves the journal open with the same number of cards, so it neither toggles
        // the journal nor duplicates its entries; only Escape closes it.
        int cards = ui.journalMenu.entryPool.activeCards.Count;
        Press("J");
        Assert.True(ui.journalMenu.isOpen);
        Assert.Equal(cards, ui.journalMenu.entryPool.activeCards.Count);
        Press("Escape");
        Assert.False(ui.journalMenu.isOpen);
        Assert.False(ui.pauseMenuOpen);

        // Tab opens inventory and crafting; the log lists recipes and the player's starting
        // stacks, including Copper Ore 10.
        text = Logged(() => Press("Tab"));
        var screen = ui.inventoryCraftingMenu;
        Assert.True(screen.isOpen);
        Assert.Contains("[RecipePageUI] Assembler, Light Stick, Copper Ingot, Copper Wire", text);
        Assert.Contains("[UIManager] InventoryAndCraftingUI: Iron Ore 20, Copper Ore 10, Coal 10,", text);
        // A left click on recipe slot 2 selects Copper Ingot for the C, V and B keys below.
        screen.recipePage._slotsPool[2].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        Assert.Equal("Copper Ingot", screen.recipePage.resourceName.text);
        var queue = Player.instance.crafting.craftingQueue.craftQueue;
        int CopperOre() => Player.instance.inventory.GetResourceCount(2);
        // Starting from 10 Copper Ore, C queues a craft using 1, V one using 5 and B one using the
        // remaining 4. A second C with no ore left queues nothing, so the queue stays at 3.
        foreach (var (key, left, queued) in new[] { ("C", 9, 1), ("V", 4, 2), ("B", 0, 3), ("C", 0, 3) })
        {
            Press(key);
            Assert.Equal((left, queued), (CopperOre(), queue.Count));
        }
        // Tab closes the screen; after it is reopened with Tab, Escape closes it without opening
        // the pause menu.
        Press("Tab");
        Assert.False(screen.isOpen);
        Press("Tab");
        Press("Escape");
        Assert.False(screen.isOpen);
        Assert.False(ui.pauseMenuOpen);
    }

    [Fact]
    public void InAGameTOpensTheTechTreeWhereATechIsResearchedByInput()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        var tech = TechTreeState.instance;
        var unlocks = GameDefines.instance.unlocks;
        var red = ResearchCoreDefinition.CoreType.Red;
        var scanner = Player.instance.scanner;
        var equipment = Player.instance.equipment;
        // Hotkey name from the 1-based index of the toolbar slot holding the scanner, so slot 0
        // gives Hotkey1; with no such slot FindIndex gives -1 and the name becomes Hotkey0.
        string hotkey = $"Hotkey{Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) == scanner) + 1}";
        Press(hotkey);
        ResearchAndSaveJobTests.ScanProp(unlocks[0]);
        // After one scan of the first unlock's prop, 3 red cores are available and time runs at
        // normal speed.
        Assert.Equal(3, tech.NumCoresAvailable(red));
        Assert.Equal(1f, Time.timeScale);
        ResearchAndSaveJobTests.ScanProp(unlocks[1], 3);
        var prop = PropStreaming.PropStreamer.placedProps.GetComponentsInChildren<Frobbable>().Single(frobbable => frobbable.streamData.scannableData.unlock == unlocks[1]);
        // This direct scan of the second unlock's prop leaves Time.timeScale at 8 until the next
        // frame restores 1. Switching the scanner off and on keeps it at 1.
        scanner.Scan(prop.lookup, prop.streamData.scannableData, true);
        Assert.Equal(8f, Time.timeScale);
        EngineLoop.RunFrame();
        Assert.Equal(1f, Time.timeScale);
        Press(hotkey);
        Assert.Equal(1f, Time.timeScale);
        Press(hotkey);
        ResearchAndSaveJobTests.ScanProp(unlocks[0]);
        // Scanning the first unlock again counts one completed scan for it.
        Assert.Equal(1, tech.unlockStates[unlocks[0].uniqueId].scansCompleted);

        // T opens the tech tree and logs each tech as ACTIVE or INACTIVE, without Agriculture.
        // Synthesis is shown with three techs in tier 0, and the first unlock is selected.
        var text = Logged(() => Press("T"));
        var tree = ui.techTreeMenu;
        Assert.True(tree.isOpen);
        Assert.Contains("Copper Smelting, ACTIVE", text);
        Assert.Contains("Assembly, INACTIVE", text);
        Assert.Contains("Lighting, INACTIVE", text);
        Assert.DoesNotContain("Agriculture", text);
        Assert.Equal(Unlock.TechCategory.Synthesis, tree.gridUI.curCategory);
        Assert.Equal(3, tree.gridUI.tierUiList[0].numElementsInTier(0));
        Assert.Equal(unlocks[0], tree.sidebarUI.CurrentUnlock);

        // The first Return deactivates the selected tech and returns its cores (3 to 5); the
        // second reactivates it and spends the 2 cores again.
        Press("Return");
        Assert.False(tech.IsUnlockActive(unlocks[0].uniqueId));
        Assert.Equal(5, tech.NumCoresAvailable(red));
        Press("Return");
        Assert.True(tech.IsUnlockActive(unlocks[0].uniqueId));
        Assert.Equal(3, tech.NumCoresAvailable(red));

        // Scanning the second unlock activates it and spends the remaining 3 cores; deactivating
        // it from the sidebar gives them back.
        ResearchAndSaveJobTests.ScanProp(unlocks[1]);
        Assert.Equal(1, tech.unlockStates[unlocks[1].uniqueId].scansCompleted);
        Assert.True(tech.IsUnlockActive(unlocks[1].uniqueId));
        Assert.Equal(0, tech.NumCoresAvailable(red));
        Press("RightArrow");
        Assert.Equal(unlocks[1], tree.sidebarUI.CurrentUnlock);
        Press("Return");
        Assert.False(tech.IsUnlockActive(unlocks[1].uniqueId));
        Assert.Equal(3, tech.NumCoresAvailable(red));
        // After 30 frames RightArrow moves to unlocks[4], and Return leaves it inactive.
        Frames(30);
        Press("RightArrow");
        Assert.Equal(unlocks[4], tree.sidebarUI.CurrentUnlock);
        Press("Return");
        Assert.False(tech.IsUnlockActive(unlocks[4].uniqueId));

        Press("Escape");
        Assert.False(tree.isOpen);
        Assert.False(ui.pauseMenuOpen);
    }

    [Fact]
    public void InAGameAScanDiscoversTheDatabankEntryThatKListsAlsoAfterContinueAndNOpensTheLogWithTheEntryReceived()
    {
        // Saves go to a fresh folder named by a GUID, so this test's data does not mix with other
        // runs.
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        var databank = ui.narrativeDatabase;
        var scanner = Player.instance.scanner;
        var equipment = Player.instance.equipment;
        var entry = GameDefines.instance.databankEntries[0];
        // Reads the entry behind every databank card currently under the databank UI.
        DatabankEntryData[] Listed() => databank.GetComponentsInChildren<DatabankEntryCard>().Select(card => card._targetEntry).ToArray();
        Press("K");
        Assert.True(databank.isOpen);
        Assert.Empty(Listed());
        Press("Escape");
        Assert.False(databank.isOpen);

        Press($"Hotkey{Array.FindIndex(equipment.hotkeySlots, s => equipment.GetEquipment(s.item) == scanner) + 1}");
        // Only scans of unlocks[0] discover an entry: scanning unlocks[1] leaves zero, the first
        // unlocks[0] scan makes one, and a repeat keeps it at one.
        foreach (var unlock in new[] { GameDefines.instance.unlocks[1], GameDefines.instance.unlocks[0], GameDefines.instance.unlocks[0] })
        {
            ResearchAndSaveJobTests.ScanProp(unlock);
            Assert.Equal(unlock == GameDefines.instance.unlocks[0] ? 1 : 0, GameState.instance.discoveredDatabankEntries.Count);
        }
        var text = Logged(() => Press("K"));
        Assert.True(databank.isOpen);
        Assert.Contains("[UIManager] DatabankUI: Machines", text);
        Assert.DoesNotContain("Exception", text);
        // The databank lists exactly the one discovered entry.
        Assert.Equal(new[] { entry }, Listed());
        Press("Escape");
        Assert.False(databank.isOpen);

        var received = GameDefines.instance.narrativeEntries[0];
        // Opening the log twice shows the same single received entry, so reopening does not add
        // cards; clicking the card must not throw.
        foreach (var open in new[] { "first", "again" })
        {
            text = Logged(() => Press("N"));
            Assert.True(ui.logMenu.isOpen);
            Assert.Contains(received.shortText, text);
            Assert.DoesNotContain("Exception", text);
            Assert.Equal(new[] { received }, ui.logMenu.logEntryPool.activeCards.Select(card => card.currentLogEntryInfo.narrativeEntry));
            ui.logMenu.logEntryPool.activeCards[0].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Press("Escape");
            Assert.False(ui.logMenu.isOpen);
        }
        Assert.False(ui.pauseMenuOpen);

        try
        {
            // Saves, quits, and continues from the main menu with Return, then waits for the game
            // to load.
            ResearchAndSaveJobTests.SaveAndQuitToTheMainMenu();
            StartupTests.StartToTheMainMenu();
            Press("Return");
            ResearchAndSaveJobTests.WaitForTheGame();
            // entry and databank are fetched again from the reloaded game before the discovered
            // entry is checked.
            entry = GameDefines.instance.databankEntries[0];
            databank = UIManager.instance.narrativeDatabase;
            text = Logged(() => Press("K"));
            Assert.True(databank.isOpen);
            Assert.DoesNotContain("Exception", text);
            Assert.Equal(new[] { entry }, Listed());
        }
        finally
        {
            // Clears the variable and deletes the folder and its _mirrored sibling, whichever
            // exist, even when an assertion failed.
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            foreach (var dir in new[] { dataPath, dataPath + "_mirrored" }) if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TheSmelterMenuShowsWhatTheSmelterHoldsAndOnceClosedTakesNoTransfer()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        BuildJobTests.Select(GameDefines.instance.buildableResources.OfType<SmelterDefinition>().First());
        var builder = Player.instance.builder;
        builder._hasRaycastHit = true;
        builder._currentAimTarget = new Vector3Int(3000, 0, 3000);
        builder._currentAimNormal = Vector3.up;
        builder.UpdatePlacement();
        Press("Mouse0");
        var smelter = WorldGrid.inst.GetMachineInstanceRefAt(new Vector3Int(3000, 0, 3000));
        var menu = ui.smelterMenu;
        var stacks = Player.instance.inventory.myInv.myStacks;
        int Slot(int resId) => Player.instance.inventory.myInv.GetFirstSlotWithResource(resId, out _);
        // Shown lists name and count for each UI slot holding a resource with an id above 0; Held
        // lists the same for one smelter inventory index.
        string Shown(InventoryUI inventory) => string.Join(", ", inventory.slots.Where(s => s._resourceType?.uniqueId > 0).Select(s => s._resourceType.displayName + " " + s.count));
        string Held(int index) => string.Join(", ", smelter.GetInventory(index).myStacks.Where(s => s.id > 0).Select(s => SaveState.GetResInfoFromId(s.id).displayName + " " + s.count));

        ui.OpenMachineMenu(smelter);
        Frames(2);
        var start = stacks.ToArray();
        Press("F");
        // F with the smelter menu open leaves every player stack unchanged here.
        Assert.Equal(start, stacks);
        MachineJobTests.ShowsMine();
        // Three clicks on player slots: the last slot, resource 1's slot and resource 3's slot,
        // the last of them with false instead of true.
        menu.playerInventoryUI.gridComponent.HandleClickSlot(stacks.Length - 1, true);
        menu.playerInventoryUI.gridComponent.HandleClickSlot(Slot(1), true);
        menu.playerInventoryUI.gridComponent.HandleClickSlot(Slot(3), false);
        Frames(2);
        // Each of the three panels must match the smelter's inventory of the same index: input
        // starts with Iron Ore, and Coal 4 appears in one of them.
        var shown = new[] { menu.inputInventoryUI, menu.fuelInventoryUI, menu.outputInventoryUI }.Select(Shown).ToArray();
        Assert.Equal(new[] { Held(0), Held(1), Held(2) }, shown);
        Assert.StartsWith("Iron Ore", shown[0]);
        Assert.Contains("Coal 4", string.Join(", ", shown));
        Press("Escape");
        Assert.False(menu.isOpen);
        // Reopening the closed menu shows the same contents and logs no exception.
        var text = Logged(() => { ui.OpenMachineMenu(smelter); Frames(2); });
        Assert.DoesNotContain("Exception", text);
        Assert.Equal(shown, new[] { menu.inputInventoryUI, menu.fuelInventoryUI, menu.outputInventoryUI }.Select(Shown));
        Press("Escape");

        Press("Tab");
        // In the Tab screen, clicking the coal slot and then the last slot leaves the player with
        // 5 coal, all in the last slot as id 3, count 5.
        int coal = Slot(3), last = stacks.Length - 1;
        Player.instance.full_UI.HandleClickSlot(coal, true);
        Frames(1);
        Player.instance.full_UI.HandleClickSlot(last, true);
        Frames(1);
        Assert.Equal(5, Player.instance.inventory.GetResourceCount(3));
        Assert.Equal((3, 5), (stacks[last].id, stacks[last].count));
        Press("Tab");
        ui.OpenMachineMenu(smelter);
        // After five seconds of smelting, F collects the output. The player's Iron Ingot count
        // matches what the output panel showed, and all three smelter inventories end up empty.
        Frames(60 * 5);
        string ingots = Shown(menu.outputInventoryUI);
        Press("F", 2);
        Assert.Equal((ingots, ""), ("Iron Ingot " + Player.instance.inventory.GetResourceCount(4), Shown(menu.outputInventoryUI)));
        Assert.Equal(new[] { "", "", "" }, new[] { Held(0), Held(1), Held(2) });
        MachineJobTests.ShowsMine();
    }

    [Fact]
    public void ThePauseMenuSavesWithoutErrorsResumesThroughUIManagerAndOpensTheSettings()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", dataPath);
        try
        {
            StartupTests.StartNewGameFromTheMainMenu();
            var ui = UIManager.instance;
            var pause = ui.pauseMenu;
            void Choose(PauseMenu.PauseMenuOptions option)
            {
                // Moves the selection one step at a time toward the option, at most 20 presses,
                // then confirms with Return.
                for (int press = 0; press < 20 && pause.menuSelectionIndex != (int)option; press++) Press(pause.menuSelectionIndex < (int)option ? "DownArrow" : "UpArrow");
                Press("Return");
            }

            Press("Escape");
            var state = SaveState.instance;
            var text = Logged(() =>
            {
                Choose(PauseMenu.PauseMenuOptions.SaveGame);
                // Polls every 20 ms of real time, not frames, for up to ten seconds until the save
                // reports a replay save name.
                for (var deadline = DateTime.Now.AddSeconds(10); state.replaySaveName == null && DateTime.Now < deadline; System.Threading.Thread.Sleep(20)) { }
            });
            Assert.NotNull(state.replaySaveName);
            // The captured log must show neither a write failure nor an exception from saving.
            Assert.DoesNotContain("could not write", text);
            Assert.DoesNotContain("Exception", text);

            // Resume closes the pause menu and leaves no menu open; Escape then reopens it.
            Choose(PauseMenu.PauseMenuOptions.Resume);
            Assert.False(pause.isOpen);
            Assert.False(ui.hasOpenMenu);
            Press("Escape");
            Assert.True(ui.pauseMenuOpen && pause.isOpen);

            // Settings from the pause menu takes focus and logs the Gameplay page with Sprint
            // False.
            text = Logged(() => Choose(PauseMenu.PauseMenuOptions.Settings));
            Assert.True(pause.settingsMenu.hasFocus);
            Assert.Contains("[SettingsMenu] Gameplay: Sprint False", text);
            Assert.DoesNotContain("Exception", text);
        }
        finally
        {
            // Clears the variable and deletes both data folders that exist, even when an assertion
            // failed.
            Environment.SetEnvironmentVariable("PROGRAM_DATA_PATH", null);
            foreach (var dir in new[] { dataPath, dataPath + "_mirrored" }) if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// Builds at the cell with the first buildable definition of type V and casts the result to T.
    /// </summary>
    static MachineInstanceRef<T> Build<T, V>(Vector3Int cell) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
    {
        var def = GameDefines.instance.buildableResources.OfType<V>().First();
        return def.BuildGenericHelper(0, cell, def.MACHINE_ID).Cast<T>();
    }

    [Fact]
    public void InAGameMachinesOpenTheirMenusWithWhatTheyHoldAndAMachineWithoutAMenuOpensNone()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var ui = UIManager.instance;
        // Each machine below is built and loaded with something its menu should display.
        var recipe = GameDefines.instance.schematicsRecipeEntries.First(r => r.craftingMethod == CraftingMethod.Assembler);
        var assembler = Build<AssemblerInstance, AssemblerDefinition>(new Vector3Int(140, 10, 140));
        assembler.Get().targetRecipe = recipe;
        var planter = Build<PlanterInstance, PlanterDefinition>(new Vector3Int(150, 10, 140));
        var seed = SaveState.GetResInfoFromId(1);
        Assert.True(planter.GetInventory(0).AddResources(seed, 2));
        var thresher = Build<ThresherInstance, ThresherDefinition>(new Vector3Int(170, 10, 140));
        var inserter = Build<InserterInstance, InserterDefinition>(new Vector3Int(160, 10, 140));
        // The thresher, resource gate and elevator menus come from machineMenus, indexed by
        // machine type.
        var thresherMenu = (ThresherUI)ui.machineMenus[(int)MachineTypeEnum.Thresher];
        var chest = Build<ChestInstance, ChestDefinition>(new Vector3Int(180, 10, 140));
        Assert.True(chest.GetInventory(0).AddResources(seed, 3));
        var chestMenu = ui.inventoryAndStorageMenu;
        // Three teleporter pads at x 140, 100 and 200. pads[0]'s menu lists all three with each
        // coordinate shown one higher, so the pad at 140, 200 appears as 141, 201.
        var pads = new[] { 140, 100, 200 }.Select(x => Build<TeleporterPadInstance, TeleporterPadDefinition>(new Vector3Int(x, 10, 200))).ToArray();
        var teleporterMenu = ui.teleporterMenu;
        var terminal = Build<ProductionTerminalInstance, ProductionTerminalDefinition>(new Vector3Int(190, 10, 140));
        terminal.Get().SetConfig(GameDefines.instance.prodTerminalConfigs[0]);
        terminal.Get().MarkAsDiscovered();
        var plate = SaveState.GetResInfoFromId(6);
        Assert.True(terminal.GetInventory(0).AddResources(plate, 5));
        var terminalMenu = ui.productionTerminalMenu;
        var generator = Build<PowerGeneratorInstance, PowerGeneratorDefinition>(new Vector3Int(210, 10, 140));
        var accumulator = Build<AccumulatorInstance, AccumulatorDefinition>(new Vector3Int(212, 10, 140));
        // Without a network, the generator's menu shows its no-network message; after it closes,
        // neither the HUD power meter nor the message is visible.
        ui.OpenMachineMenu(generator);
        Assert.True(ui.powerMenu.noNetworkMessage.gameObject.activeSelf);
        Press("Escape");
        Assert.False(ui.hud.powerMeter.gameObject.activeSelf || ui.powerMenu.noNetworkMessage.gameObject.activeSelf);
        MachineJobTests.Crank(generator);
        // Once cranked, the generator has charged the accumulator within 11 seconds.
        Frames(60 * 11);
        Assert.True(accumulator.Get().storedEnergy > 0f);
        var gate = Build<ResourceGateInstance, ResourceGateDefinition>(new Vector3Int(240, 10, 140));
        var gateMenu = (ResourceGateUI)ui.machineMenus[(int)MachineTypeEnum.ResourceGate];
        var player = Player.instance.inventory;
        player.AddResources(6, 10);
        int plates = player.myInv.GetFirstSlotWithResource(6, out _);
        // All 10 of resource 6 go into the gate, which its menu lists as 10 of 20.
        Assert.Equal(10, Inventory.TransferResourcesWithPlayer(gate, true, 0, plates, SlotTransferMode.All, player.myInv.myStacks[plates]));
        var depot = Build<TransitDepotInstance, TransitDepotDefinition>(new Vector3Int(270, 10, 140));
        Assert.True(depot.Get().AddResources(seed.uniqueId, out _, 2));
        var depotMenu = ui.transitDepotMenu;
        var elevator = Build<RepairableElevatorInstance, RepairableElevatorDefinition>(new Vector3Int(300, 10, 140));
        Assert.True(elevator.GetInventory(0).AddResources(plate, 5));
        var elevatorMenu = (RepairableElevatorUI)ui.machineMenus[(int)MachineTypeEnum.RepairableElevator];

        // Each tuple gives a machine, its menu, a reader for one piece of the menu's text, and the
        // text that piece must start with. The power menu's expected text is the accumulator's
        // stored energy formatted as G3 in the invariant culture.
        foreach (var (machine, menu, shown, holds) in new (GenericMachineInstanceRef, UIMenu, Func<string>, string)[] {
            (assembler, ui.assemblerMenu, () => ui.assemblerMenu.statusMenu_SelectedInfoText.text, recipe.outputTypes[0].displayName),
            (planter, ui.planterUI, () => ui.planterUI.selectedInfoText.text, seed.displayName),
            (thresher, thresherMenu, () => thresherMenu.machineTypeText.text, "Thresher"),
            (chest, chestMenu, () => chestMenu.otherInventoryUI.slots[0]._resourceType?.displayName ?? "", seed.displayName),
            (pads[0], teleporterMenu, () => string.Join("; ", teleporterMenu.teleporterEntries.Select(e => e.biomeNameText.text + " " + Regex.Replace(e.locationText.text, "<[^>]+>", ""))), "Generic 141, 201; Generic 101, 201; Generic 201, 201"),
            (terminal, terminalMenu, () => terminalMenu.upgradeResourceList.text, "Iron Plate: 5/20"),
            (generator, ui.powerMenu, () => ui.powerMenu.accumulatorText.text, accumulator.Get().storedEnergy.ToString("G3", CultureInfo.InvariantCulture)),
            (gate, gateMenu, () => gateMenu.upgradeResourceList.text, "Iron Plate: 10/20\nCopper Wire: 0/10"),
            (depot, depotMenu, () => depotMenu.inputInventoryUI.slots[0]._resourceType?.displayName + " " + depotMenu.inputInventoryUI.slots[0].count, seed.displayName + " 2"),
            (elevator, elevatorMenu, () => elevatorMenu.upgradeResourceList.text, $"{plate.displayName}: 5/20\nCopper Wire: 0/10") })
        {
            // Each menu must open within two frames without logging an exception and close on
            // Escape without opening the pause menu.
            var text = Logged(() => { ui.OpenMachineMenu(machine); Frames(2); });
            Assert.True(menu.isOpen);
            Assert.DoesNotContain("Exception", text);
            Assert.StartsWith(holds, shown());
            Press("Escape");
            Assert.False(menu.isOpen);
            Assert.False(ui.pauseMenuOpen);
        }

        // With the chest menu open, three clicks move the player's ore into the chest. The chest's
        // 3 Iron Ore plus the player's 20 make 23, and the click with false moves 5 of the
        // player's 10 Copper Ore.
        ui.OpenMachineMenu(chest);
        Frames(2);
        var mine = Player.instance.inventory.myInv;
        chestMenu.playerInventoryUI.gridComponent.HandleClickSlot(mine.myStacks.Length - 1, true);
        chestMenu.playerInventoryUI.gridComponent.HandleClickSlot(mine.GetFirstSlotWithResource(1, out _), true);
        chestMenu.playerInventoryUI.gridComponent.HandleClickSlot(mine.GetFirstSlotWithResource(2, out _), false);
        Frames(2);
        string Listing(System.Collections.Generic.IEnumerable<(string, string)> stacks) => string.Join(", ", stacks.Select(s => s.Item1 + " " + s.Item2));
        var inChest = Listing(chest.GetInventory(0).myStacks.Where(s => s.id > 0).Select(s => (SaveState.GetResInfoFromId(s.id).displayName, s.count.ToString())));
        Assert.Equal("Iron Ore 23, Copper Ore 5", inChest);
        // The chest menu's slots list the same stacks as the chest inventory itself.
        Assert.Equal(inChest, Listing(chestMenu.otherInventoryUI.slots.Where(s => s._resourceType?.uniqueId > 0).Select(s => (s._resourceType.displayName, s.count))));
        Press("Escape");

        // Return closes the teleporter menu and moves the player to the pad at cell (100, 10,
        // 200), offset by half a cell on each axis.
        ui.OpenMachineMenu(pads[0]);
        Press("Return");
        Assert.False(teleporterMenu.isOpen);
        Assert.Equal(new Vector3(100.5f, 10.5f, 200.5f), Player.instance.transform.position);
        var click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ui.OpenMachineMenu(terminal);
        Frames(2);
        Assert.Equal("Production Terminal", terminalMenu.menuTitle.text);
        // With only 5 of the 20 plates, the upgrade click only moves the terminal to interaction
        // state 1. After 15 more plates and 10 of resource 7 are added, the next click reaches
        // state 2 and uses up all the plates.
        terminalMenu.mouseUpgradeButton.OnPointerClick(click);
        Assert.Equal(1, terminal.Get().interactionState);
        Press("Escape");
        Assert.True(terminal.GetInventory(0).AddResources(plate, 15));
        Assert.True(terminal.GetInventory(0).AddResources(SaveState.GetResInfoFromId(7), 10));
        ui.OpenMachineMenu(terminal);
        Frames(2);
        terminalMenu.mouseUpgradeButton.OnPointerClick(click);
        Assert.Equal(2, terminal.Get().interactionState);
        Assert.Equal(0, terminal.GetInventory(0).GetResourceCount(6));
        Press("Escape");
        ui.OpenMachineMenu(elevator);
        void Repair() => elevatorMenu.mouseUpgradeButton.OnPointerClick(click);
        // The repair click does nothing while the elevator is short of resources. After both are
        // filled and the inventory state is refreshed, it reaches state 1 and the list drops to
        // 0/20 and 0/10.
        Repair();
        Assert.Equal(0, elevator.Get().interactionState);
        Assert.True(elevator.GetInventory(0).AddResources(plate, 15) && elevator.GetInventory(0).AddResources(SaveState.GetResInfoFromId(7), 10));
        elevator.RefreshInventoryState();
        Repair();
        Frames(2);
        Assert.Equal(1, elevator.Get().interactionState);
        Assert.StartsWith($"{plate.displayName}: 0/20\nCopper Wire: 0/10", elevatorMenu.upgradeResourceList.text);
        Press("Escape");

        // The inserter has no menu: opening it logs a warning and leaves no menu open.
        var warning = Logged(() => { ui.OpenMachineMenu(inserter); Frames(2); });
        Assert.Contains("Tried to open null menu", warning);
        Assert.False(ui.hasOpenMenu);

        ui.OpenMachineMenu(depot);
        Frames(2);
        // A name entered through the field's end-edit event survives closing and reopening the
        // menu.
        depotMenu.nameInputField.Input.onEndEdit.Invoke("North");
        Press("Escape");
        ui.OpenMachineMenu(depot);
        Frames(2);
        Assert.Equal("North", depotMenu.nameInputField.Name);
        Assert.True(new EraseMachineInfo { machineIDs = new[] { depot.instanceId } }.EraseMachines());
        // Erasing the depot while its menu is open closes the menu without logging an exception.
        Assert.DoesNotContain("Exception", Logged(() => Frames(2)));
        Assert.False(depotMenu.isOpen);
    }

    [Fact]
    public void InAGameZOpensTheShortcutEditorWherePickedItemsGoOnTheToolbar()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var menu = UIManager.instance.editShortcutMenu;
        var toolbar = Player.instance.toolbar;
        var smelter = GameDefines.instance.buildableResources.OfType<SmelterDefinition>().First();
        var pickaxe = GameDefines.instance.resources.OfType<PickaxeInfo>().First();
        // First player slot whose id matches; SlotOf(0) finds a slot with id 0.
        int SlotOf(int id) => Array.FindIndex(Player.instance.inventory.myInv.myStacks, stack => stack.id == id);

        var text = Logged(() => Press("Z"));
        Assert.True(menu.isOpen && menu.toolsHasFocus);
        Assert.Contains("[UIManager] EditShortcutMenuUI", text);
        Assert.DoesNotContain("Exception", text);
        // W and S move the tool selection up or down one slot until it reaches the target, at most
        // 64 steps.
        void WalkTo(int slot) { for (int step = 0; step < 64 && menu.toolsMenu.selectedIndex != slot; step++) Press(menu.toolsMenu.selectedIndex < slot ? "W" : "S"); }
        WalkTo(SlotOf(smelter.uniqueId));
        Assert.Equal(smelter, menu.toolsMenu.selectedInfo);
        // Return puts the selected smelter into toolbar 0, slot 0.
        Press("Return");
        Assert.Equal(smelter, toolbar.toolbars[0][0]);

        // In this sequence, Backspace switches focus between the tool list and the toolbar slots,
        // where A and D move the slot selection between 0 and 1.
        Press("Backspace");
        Assert.True(menu.toolsHasFocus);
        WalkTo(SlotOf(0));
        Press("Backspace");
        Assert.False(menu.toolsHasFocus);
        Press("A");
        Assert.Equal(0, menu.selectedIndex);
        Press("D");
        Assert.Equal(1, menu.selectedIndex);
        Press("Backspace");
        Assert.True(menu.toolsHasFocus);
        // Picking the pickaxe while slot 1 is selected places it there and leaves the smelter in
        // slot 0.
        WalkTo(SlotOf(pickaxe.uniqueId));
        Press("Return");
        Assert.Equal(pickaxe, toolbar.toolbars[0][1]);
        Assert.Equal(smelter, toolbar.toolbars[0][0]);
        var assembler = GameDefines.instance.buildableResources.OfType<AssemblerDefinition>().First();
        WalkTo(SlotOf(assembler.uniqueId));
        // Picking the assembler for the occupied slot 1 replaces the pickaxe without an exception.
        Assert.DoesNotContain("Exception", Logged(() => Press("Return")));
        Assert.Equal(assembler, toolbar.toolbars[0][1]);

        Press("Escape");
        Assert.False(menu.isOpen);
        Assert.False(UIManager.instance.pauseMenuOpen);
        // Alpha1 selects toolbar slot 0, which makes the smelter the builder's current item.
        Press("Alpha1");
        Assert.Equal(smelter, Player.instance.builder.CurrentBuilderInfo);
    }
}
