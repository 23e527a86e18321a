using System;
using System.IO;
using Mirror;
using UnityEngine;
using Xunit;

public class NetworkHostTests
{
    [Fact]
    public void ActionsSentByThePlayerAreProcessedOnTheHost()
    {
        StartupTests.StartNewGameFromTheMainMenu();

        Assert.True(NetworkServer.active);
        Assert.True(NetworkClient.active);
        var networked = Player.instance.networkedPlayer;
        Assert.NotNull(networked);
        Assert.NotNull(PlayerQuestSystem.instance);
        var inv = Player.instance.inventory;
        int first = inv.myInv.myStacks[0].id;

        GeneralSimManager.instance.SendMessageToServerFromClient(new SortInventoryAction { actionType = NetworkAction.NetworkActionType.Sort, info = new SortInventoryInfo() });
        Assert.Empty(networked.pendingActions);
    }
}
