/*
 * Starts a game as both host and client in one process and checks that player actions reach the
 * host and change the game when sent down the client-to-server path. Send hands each action to
 * that path, then runs one frame so the host can process it before the test reads the player, its
 * networked player and built machines. A second test chooses to join a multiplayer game from the
 * main menu and expects a localhost client that never connects and a fallback to the main menu.
 */
using System;
using System.IO;
using Mirror;
using UnityEngine;
using Xunit;

public class NetworkHostTests
{
    /// <summary>
    /// Each action uses the same client-to-server entry as play does, and the frame after it lets
    /// the host process it before anything is checked.
    /// </summary>
    static void Send(NetworkAction action)
    {
        GeneralSimManager.instance.SendMessageToServerFromClient(action);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void ActionsSentByThePlayerAreProcessedOnTheHost()
    {
        StartupTests.StartNewGameFromTheMainMenu();

        Assert.True(NetworkServer.active);
        Assert.True(NetworkClient.active);
        Assert.NotNull(PlayerQuestSystem.instance);
        var networked = Player.instance.networkedPlayer;
        Assert.NotNull(networked);
        var inv = Player.instance.inventory.myInv;
        int last = inv.myStacks.Length - 1;
        (inv.myStacks[0], inv.myStacks[last]) = (inv.myStacks[last], inv.myStacks[0]);

        // Slot 0 and the last slot were swapped just above, so Sort must return resource id 1 to
        // slot 0 and leave nothing pending.
        Send(new SortInventoryAction { actionType = NetworkAction.NetworkActionType.Sort, info = new SortInventoryInfo() });
        Assert.Equal(1, inv.myStacks[0].id);
        Assert.Empty(networked.pendingActions);

        // An unknown machine ID of 9999 leaves exactly one action pending on the networked player,
        // so the list is cleared to let later checks start from zero.
        Send(new SortInventoryAction { actionType = NetworkAction.NetworkActionType.Sort, info = new SortInventoryInfo { machineID = 9999 } });
        Assert.Single(networked.pendingActions);
        networked.pendingActions.Clear();

        Send(new ModifyMouseBufferAction { actionType = NetworkAction.NetworkActionType.MouseBuffer, info = new EmptyNetworkInfo(), isPickup = true, resID = 3, quantity = 5, inventorySlot = 2 });
        Assert.Equal(3, networked.mouseBuffer.resID);
        Assert.Equal(5, networked.mouseBuffer.quantity);
        // The inventory count of resource 3 is 5 while the buffer holds 5, and reaches 10 once the
        // buffer is put back down into slot 2.
        Assert.Equal(5, Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(3)));
        Send(new ModifyMouseBufferAction { actionType = NetworkAction.NetworkActionType.MouseBuffer, info = new EmptyNetworkInfo(), resID = 3, quantity = 5, inventorySlot = 2 });
        Assert.Equal(0, networked.mouseBuffer.quantity);
        Assert.Equal(10, Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(3)));

        var smelter = BuildingManager.instance.ManuallyBuildSavedConstructable(30, new Vector3Int(180, 0, 120), 0);
        var second = BuildingManager.instance.ManuallyBuildSavedConstructable(30, new Vector3Int(184, 0, 120), 0);
        Assert.True(smelter.GetInventory(0).AddResources(2, 4));
        Assert.True(second.GetInventory(0).AddResources(3, 6));
        var copper = SaveState.GetResInfoFromId(2);
        var coal = SaveState.GetResInfoFromId(3);
        int copperHeld = Player.instance.inventory.GetResourceCount(copper);
        // The 0u entry sits between two real IDs, and both smelters are still emptied. Copper
        // rises by the 4 taken, and coal, which is resource 3, goes from the 10 held after the
        // drop to 16 by adding the 6 taken.
        Send(new TakeAllAction { actionType = NetworkAction.NetworkActionType.TakeAll, info = new TakeAllInfo { machineIDs = new[] { smelter.instanceId, 0u, second.instanceId } } });
        Assert.Equal(copperHeld + 4, Player.instance.inventory.GetResourceCount(copper));
        Assert.Equal(16, Player.instance.inventory.GetResourceCount(coal));
        Assert.True(smelter.GetInventory(0).IsEmpty());
        Assert.True(second.GetInventory(0).IsEmpty());

        Send(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = 22, amount = 2 });
        Assert.False(Player.instance.crafting.craftingQueue.isEmpty);
        // 300 frames give the queued craft of two of resource 22 time to finish.
        for (int frame = 0; frame < 60 * 5; frame++) EngineLoop.RunFrame();
        Assert.Equal(2, Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(22)));

        var equipment = Player.instance.equipment;
        Assert.IsType<PickaxeInfo>(equipment.pickaxe.info);
        Assert.IsType<ScannerInfo>(Player.instance.scanner.info);
        Assert.IsType<TerrainManipulatorInfo>(Player.instance.manipulator.info);
        Assert.Equal(4, equipment.equipmentLookup.Count);
        Assert.NotNull(PlayerDigger.instance);
    }

    [Fact]
    public void JoinMultiplayerStartsAClientThatNeverConnectsAndGoesBackToTheMainMenu()
    {
        StartupTests.ResetToAFreshStart();
        // Networking is shut down after the reset, so no server or client is active when the join
        // begins.
        NetworkManager.Shutdown();
        var log = new StringWriter();
        var stdout = Console.Out;
        // The checks below read the game's log lines, so Console output is captured here, and the
        // finally block restores stdout even if a frame throws.
        Console.SetOut(log);
        try
        {
            EngineLoop.RunInitializeOnLoadMethods(typeof(StartupScene).Assembly, RuntimeInitializeLoadType.BeforeSplashScreen);
            Host.CreateStartupScene();
            // Waits up to 600 frames for the main menu to exist, then runs 30 more frames so it
            // can settle before input.
            for (int frame = 0; frame < 60 * 10 && MainMenuUI._instance == null; frame++) EngineLoop.RunFrame();
            for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();

            InputQueue.Press("DownArrow");
            for (int frame = 0; frame < 10; frame++) EngineLoop.RunFrame();
            InputQueue.Press("Return");
            for (int frame = 0; frame < 60 * 3; frame++) EngineLoop.RunFrame();
        }
        finally
        {
            Console.SetOut(stdout);
        }

        var text = log.ToString();
        Assert.Contains("[MainMenuUI] JoinMultiplayer selected", text);
        Assert.Contains("Going to start localhost client", text);
        Assert.False(NetworkClient.active);
        Assert.False(NetworkConnector.isClient);
        Assert.True(Player.instance == null);
        // The main menu scene must load again after the client start is logged, so the fallback
        // follows the join attempt.
        Assert.True(text.LastIndexOf("[Scene] loaded " + FlowManager.MAIN_MENU_SCENE_NAME) > text.IndexOf("Going to start localhost client"));
        Assert.DoesNotContain("Exception", text);
    }
}
