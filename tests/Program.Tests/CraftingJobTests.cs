/*
 * Checks player crafting end to end on a freshly started game. The first test sends craft requests
 * straight to the server and advances the engine a fixed number of frames to watch ingredients
 * leave at once and products arrive later. The second test does the same through the inventory's
 * recipe page and key presses. Both read counts through `Held`.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CraftingJobTests
{
    /// <summary>
    /// Sends one craft request and runs a single frame. It reports acceptance as an empty
    /// `pendingActions` list, then clears that list so the next call starts from nothing.
    /// </summary>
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
        // Runs 60 frames per second requested. The comparison is against a float, so 0.5 gives 30
        // frames and 0.1 gives 6.
        for (int frame = 0; frame < seconds * 60; frame++) EngineLoop.RunFrame();
    }

    [Fact]
    public void CraftsTakeTheirIngredientsQueueMissingIntermediatesAndDeliverAfterTheirTime()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        const int ironOre = 1, copperOre = 2, ironIngot = 4, beacon = 16, lightningRod = 23;
        var queue = Player.instance.crafting.craftingQueue;
        Assert.Equal((20, 0, 0), (Held(ironOre), Held(ironIngot), Held(beacon)));

        // Iron ore goes from 20 to 18 at request time. The beacon needs an intermediate, so one
        // request fills two queue entries.
        Assert.True(Craft(beacon, 1));
        Assert.Equal(18, Held(ironOre));
        Assert.Equal(2, queue.craftQueue.Count);
        Assert.True(Craft(ironIngot, 3));
        Assert.Equal(15, Held(ironOre));
        Assert.Equal(3, queue.craftQueue.Count);

        // Clock trace: nothing is done at 0.5 s or 1.5 s, the beacon is done by 2.5 s, and the
        // three ingots by 3.5 s. Iron ore stays at 15, so queued ingots use only the ore taken
        // when they were requested.
        Wait(0.5f);
        Assert.Equal((0, 0), (Held(ironIngot), Held(beacon)));
        Wait(1f);
        Assert.Equal((0, 0), (Held(ironIngot), Held(beacon)));
        Wait(1f);
        Assert.Equal((0, 1), (Held(ironIngot), Held(beacon)));
        Wait(1f);
        Assert.Equal((1, 3, 15), (Held(beacon), Held(ironIngot), Held(ironOre)));
        Assert.True(queue.isEmpty);

        // With 15 iron ore left, 20 ingots can't be afforded. Both refused requests leave every
        // count and the queue as they were.
        Assert.False(Craft(ironIngot, 20));
        Assert.False(Craft(lightningRod, 3));
        Wait(2f);
        Assert.Equal((15, 10, 3), (Held(ironOre), Held(copperOre), Held(ironIngot)));
        Assert.Empty(queue.craftQueue);
    }

    [Fact]
    public void ACraftByInputGivesWhatItsCraftsMake()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        const int copperOre = 2, copperIngot = 5, copperWire = 7;
        InputQueue.Press("Tab");
        Wait(0.1f);
        var page = UIManager.instance.inventoryCraftingMenu.recipePage;
        void Craft(int slot, string key, float seconds)
        {
            page._slotsPool[slot].OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            InputQueue.Press(key);
            Wait(seconds);
        }

        // Copper trace: 3 ore become 6 wire. 5 ore become 5 ingots. The next press changes nothing
        // with 2 ore left. Then 1 ingot makes 2 wire (6 to 8) and 4 ingots make 8 wire (8 to 16).
        Craft(3, "V", 10f);
        Assert.Equal((6, 0, 7), (Held(copperWire), Held(copperIngot), Held(copperOre)));
        Craft(2, "V", 12f);
        Assert.Equal((6, 5, 2), (Held(copperWire), Held(copperIngot), Held(copperOre)));
        Craft(2, "V", 12f);
        Assert.Equal((5, 2), (Held(copperIngot), Held(copperOre)));
        Craft(3, "C", 3f);
        Assert.Equal((8, 4), (Held(copperWire), Held(copperIngot)));
        Craft(3, "B", 8f);
        Assert.Equal((16, 0, 2), (Held(copperWire), Held(copperIngot), Held(copperOre)));
        Assert.True(Player.instance.crafting.craftingQueue.isEmpty);
    }
}
