using UnityEngine;
using Xunit;

public class CraftingJobTests
{
    static bool Craft(int resID, int amount)
    {
        var networked = Player.instance.networkedPlayer;
        GeneralSimManager.instance.SendMessageToServerFromClient(new CraftAction { actionType = NetworkAction.NetworkActionType.Craft, info = new CraftInfo(), resID = resID, amount = amount });
        EngineLoop.RunFrame();
        bool accepted = networked.pendingActions.Count == 0;
        networked.pendingActions.Clear();
        return accepted;
    }

    static int Held(int resID) => Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(resID));

    static void Wait(float seconds)
    {
        for (int frame = 0; frame < seconds * 60; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void CraftsTakeTheirIngredientsQueueMissingIntermediatesAndDeliverAfterTheirTime()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        const int ironOre = 1, copperOre = 2, ironIngot = 4, beacon = 16, lightningRod = 23, smelter = 30;
        var queue = Player.instance.crafting.craftingQueue;
        Assert.Equal((20, 0, 2), (Held(ironOre), Held(ironIngot), Held(smelter)));

        Assert.True(Craft(beacon, 1));
        Assert.Equal(18, Held(ironOre));
        Assert.Equal(2, queue.craftQueue.Count);
        Assert.True(Craft(smelter, 1));
        Assert.Equal(8, Held(ironOre));
        Assert.Equal(3, queue.craftQueue.Count);

        Wait(0.5f);
        Assert.Equal((0, 0, 2), (Held(ironIngot), Held(beacon), Held(smelter)));
        Wait(1f);
        Assert.Equal((0, 0), (Held(ironIngot), Held(beacon)));
        Wait(1f);
        Assert.Equal((1, 2), (Held(beacon), Held(smelter)));
        Wait(1f);
        Assert.Equal((1, 3, 0, 8), (Held(beacon), Held(smelter), Held(ironIngot), Held(ironOre)));
        Assert.True(queue.isEmpty);

        Assert.False(Craft(smelter, 1));
        Assert.False(Craft(lightningRod, 3));
        Wait(2f);
        Assert.Equal((8, 10, 3), (Held(ironOre), Held(copperOre), Held(smelter)));
        Assert.Empty(queue.craftQueue);
    }
}
