/*
 * Drives startup one engine frame at a time, from the startup scene through the main menu into a
 * game. ResetToAFreshStart clears the static state left by earlier runs. StartToTheMainMenu and
 * StartNewGameFromTheMainMenu build on it and are also the common starting point of the other test
 * classes. The tests check the startup log order, the starting inventory, that machines tick, and
 * that a saved game loads back its tech tree.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void StartupSceneRunsThroughFlowManagerToTheMainMenu()
    {
        // The log is captured from before the startup scene exists, and the finally restores
        // Console.Out even if a step inside throws.
        ResetToAFreshStart();
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        try
        {
            // Methods marked to run before the splash screen are invoked first, as at launch, and
            // only then is the startup scene built.
            EngineLoop.RunInitializeOnLoadMethods(typeof(StartupScene).Assembly, RuntimeInitializeLoadType.BeforeSplashScreen);
            var startup = Host.CreateStartupScene();
            // Right after creation the disclaimer shows and the throbber is hidden; after startup
            // the checks expect the reverse.
            Assert.True(startup.gamePreviewDisclaimer.gameObject.activeSelf);
            Assert.False(startup.throbber.gameObject.activeSelf);

            // Up to 1200 frames (20 seconds at 60 per second) for StartApp to finish, then 60 more
            // so the main menu scene can load.
            for (int frame = 0; frame < 60 * 20 && !StartApp.isInitialized; frame++) EngineLoop.RunFrame();
            for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
        }
        finally
        {
            Console.SetOut(stdout);
        }

        Assert.True(StartApp.isInitialized);
        var text = log.ToString();
        Assert.Contains("[MainGameManager] loading the main menu", text);
        Assert.Contains("[Scene] loaded " + LabConstants.resourceScene, text);
        // The Contains check above rules out an index of -1, so this shows the MainGameManager
        // line is logged before init finished.
        Assert.True(text.IndexOf("[MainGameManager]") < text.IndexOf("[StartApp] init finished"));
        Assert.False(GameObject.Find("StartupScene/GamePreviewDisclaimer"));
        Assert.True(GameObject.Find("StartupScene/Throbber"));
        Assert.NotNull(FlowManager.instance);
        Assert.Contains("[Scene] loaded " + FlowManager.MAIN_MENU_SCENE_NAME + " (additive)", text);
        Assert.DoesNotContain("Exception", text);
    }

    /// <summary>What a fresh start of the program has: no objects, no loaded data, no listeners on the game's static events.</summary>
    internal static void ResetToAFreshStart()
    {
        // Each of these statics is cleared because every test repeats the start in the same
        // process.
        EngineLoop.Reset();
        GameDefines._instance = null;
        SaveState.resDictionary = null;
        MachineManager._instance = null;
        StartApp.isInitialized = false;
        // A fresh instance replaces the old one, dropping listeners added by a previous start.
        NetworkGameServer.s_OnSynchronizedMachinePlaced = new();
    }

    /// <summary>
    /// The same start as the first test without capturing the log: up to 600 frames for the main
    /// menu, then 30 more.
    /// </summary>
    internal static void StartToTheMainMenu()
    {
        ResetToAFreshStart();
        EngineLoop.RunInitializeOnLoadMethods(typeof(StartupScene).Assembly, RuntimeInitializeLoadType.BeforeSplashScreen);
        Host.CreateStartupScene();
        for (int frame = 0; frame < 60 * 10 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
    }

    internal static void StartNewGameFromTheMainMenu()
    {
        StartToTheMainMenu();
        // At most eight DownArrow presses, ten frames each, until New Game is selected; none if it
        // already is.
        for (int press = 0; press < 8 && MainMenuUI.instance.menuSelectionIndex != MainMenuUI.MainMenuOptions.NewGame; press++)
        {
            InputQueue.Press("DownArrow");
            for (int frame = 0; frame < 10; frame++) EngineLoop.RunFrame();
        }

        InputQueue.Press("Return");
        // Return starts the game; waits up to 300 frames for the Player, then 60 more for the
        // world to settle.
        for (int frame = 0; frame < 60 * 5 && Player.instance == null; frame++) EngineLoop.RunFrame();
        for (int frame = 0; frame < 60; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void MainMenuNewGameGivesTheStartingItemsAndTicksTheMachines()
    {
        StartNewGameFromTheMainMenu();

        Assert.NotNull(Player.instance);
        Assert.Equal(20, Player.instance.inventory.myInv.GetResourceCount(1));
        Assert.Equal(10, Player.instance.inventory.myInv.GetResourceCount(3));
        // curTick rising over 30 frames shows the machine simulation is running.
        int tick = MachineManager.instance.curTick;
        for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
        Assert.True(MachineManager.instance.curTick > tick);
    }

    [Fact]
    public void MainMenuLoadOfASavedGameBringsBackItsTechTree()
    {
        StartNewGameFromTheMainMenu();

        var copperOre = SaveState.GetResInfoFromId(2);
        // Seven free cores and copper ore marked known let the loaded game be told apart from a
        // new one; freeCores is set to 0 before loading.
        TechTreeState.instance.freeCores = 7;
        TechTreeState.instance.MarkResourceAsKnown(copperOre, true);
        string path = Path.GetTempFileName();
        string replayPath = null;
        try
        {
            SaveState.instance.SaveToFile(path, false);
            replayPath = Application.persistentDataPath + SaveState.instance.metadata.mpActionsFile;
            var state = SaveState.instance;
            // Polls every 20 ms, for up to ten seconds of real time rather than frames, until the
            // save reports a replay name.
            for (var deadline = DateTime.Now.AddSeconds(10); state.replaySaveName == null && DateTime.Now < deadline; System.Threading.Thread.Sleep(20)) { }
            var saved = SaveState.LoadFileDataFromAbsolutePath(path);
            Assert.NotNull(saved);
            TechTreeState.instance.freeCores = 0;

            FlowManager.QuitToMainMenu();
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            // The load goes through the main menu with only the absolute path set in the metadata.
            MainMenuUI.instance.LoadSave(new SaveState.SaveMetadata { absolutePath = path });
            for (int frame = 0; frame < 60 * 5 && FactorySimManager._instance == null; frame++) EngineLoop.RunFrame();
            for (int frame = 0; frame < 60 * 2; frame++) EngineLoop.RunFrame();

            Assert.Equal(path, SaveState.instance.metadata.absolutePath);
            Assert.Equal(7, TechTreeState.instance.freeCores);
            Assert.True(TechTreeState.instance.IsResourceKnown(copperOre));
            int tick = MachineManager.instance.curTick;
            for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
            Assert.True(MachineManager.instance.curTick > tick);
        }
        finally
        {
            // The save file and both replay files are deleted even if the test fails; replayPath
            // stays null if saving threw first.
            File.Delete(path);
            if (replayPath != null)
            {
                File.Delete(replayPath);
                File.Delete(Path.ChangeExtension(replayPath, ".lrvoxelandsave"));
            }
        }
    }
}
