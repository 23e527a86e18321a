using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResearchAndSaveJobTests
{
    static void Frames(int count)
    {
        for (int frame = 0; frame < count; frame++) EngineLoop.RunFrame();
    }

    static void Press(string key)
    {
        InputQueue.Press(key);
        Frames(2);
    }

    static void SaveAndQuitToTheMainMenu(string dataPath)
    {
        int before = SaveFiles(dataPath).Length;
        FlowManager.QuitToMainMenu(true);
        for (var deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline; System.Threading.Thread.Sleep(20))
        {
            var files = SaveFiles(dataPath);
            if (files.Length > before && files.All(f => SaveState.LoadFileDataFromAbsolutePath(f) != null)) break;
        }
        for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
        Frames(30);
        System.Threading.Thread.Sleep(1100);
    }

    static string[] SaveFiles(string dataPath) =>
        Directory.GetFiles(dataPath, "*.lrvoxelandsave").Where(f => new FileInfo(f).Length > 0).ToArray();

    static void WaitForTheGame()
    {
        for (int frame = 0; frame < 60 * 5 && (FactorySimManager._instance == null || !FactorySimManager._instance.enabled); frame++) EngineLoop.RunFrame();
        Frames(60);
    }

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
            Player.instance.inventory.TryRemoveResources(ironOre, 5);
            TechTreeState.instance.freeCores = 7;
            SaveAndQuitToTheMainMenu(dataPath);
            Assert.Equal(MainMenuUI.MainMenuOptions.Continue, MainMenuUI.instance.menuSelectionIndex);

            Press("Return");
            WaitForTheGame();
            //INV Assert.Equal(15, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(7, TechTreeState.instance.freeCores);
            Player.instance.inventory.TryRemoveResources(ironOre, 5);
            TechTreeState.instance.freeCores = 3;
            SaveAndQuitToTheMainMenu(dataPath);

            Press("Return");
            WaitForTheGame();
            //INV Assert.Equal(10, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(3, TechTreeState.instance.freeCores);
            FlowManager.QuitToMainMenu();
            for (int frame = 0; frame < 60 * 5 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            Frames(30);

            Press("DownArrow");
            Press("DownArrow");
            Assert.Equal(MainMenuUI.MainMenuOptions.LoadGame, MainMenuUI.instance.menuSelectionIndex);
            Press("Return");
            Assert.Equal(2, MainMenuUI.instance.allSaves.Count);
            Press("DownArrow");
            Press("Return");
            WaitForTheGame();
            //INV Assert.Equal(15, Player.instance.inventory.GetResourceCount(ironOre));
            Assert.Equal(7, TechTreeState.instance.freeCores);

            var newest = SaveFiles(dataPath).OrderBy(f => f).Last();
            byte[] saved = File.ReadAllBytes(newest);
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
            Assert.True(MainMenuUI.instance.slotsHasFocus);

            Press("DownArrow");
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
        }
    }
}
