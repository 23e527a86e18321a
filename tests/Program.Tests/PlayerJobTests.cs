/*
 * Drives the player's inventory screen and equipment hotkeys through the same entry points as
 * input. After each click the test checks that the slot UI matches the stacks and that held items
 * move through the networked player's mouse buffer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerJobTests
{
    static ResourceStack Slot(int index) => Player.instance.inventory.myInv.myStacks[index];

    static void Click(int slot, bool isLeftClick = true)
    {
        Player.instance.full_UI.HandleClickSlot(slot, isLeftClick);
        // One frame runs so the buffer change is applied, and then the whole slot UI is compared
        // against the inventory stacks.
        EngineLoop.RunFrame();
        MachineJobTests.Shows(Player.instance.full_UI.ui, Player.instance.inventory.myInv.myStacks);
    }

    [Fact]
    public void ThePlayerMovesAndSplitsStacksInTheInventoryThroughTheMouseBuffer()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        int last = Player.instance.inventory.myInv.myStacks.Length - 1;
        Assert.True(Slot(last).isEmpty);
        Assert.Equal(20, Slot(0).count);
        Assert.Equal(10, Slot(1).count);
        var held = Player.instance.networkedPlayer;
        InputQueue.Press("Tab");
        for (int frame = 0; frame < 3; frame++) EngineLoop.RunFrame();
        Assert.True(UIManager.instance.inventoryCraftingMenu.isOpen);
        Assert.True(Player.instance.full_UI.gameObject.activeSelf);
        MachineJobTests.Shows(Player.instance.full_UI.ui, Player.instance.inventory.myInv.myStacks);

        Click(0);
        Assert.True(Slot(0).isEmpty);
        Assert.Equal(20, held.mouseBuffer.quantity);
        Click(last);
        Assert.Equal(1, Slot(last).id);
        Assert.Equal(20, Slot(last).count);
        Assert.Equal(0, held.mouseBuffer.quantity);

        // A right click on the 10-stack in slot 1 picks up half of it and leaves 5 behind.
        Click(1, false);
        Assert.Equal(5, Slot(1).count);
        Click(2);
        Assert.Equal(10, Slot(2).count);
        Assert.Equal(5, held.mouseBuffer.quantity);
        Click(0);
        Assert.Equal(2, Slot(0).id);
        Assert.Equal(5, Slot(0).count);
        Assert.Equal(5, Slot(1).count);

        held.pendingActions.Clear();
        Click(last - 1);
        // The buffer is already empty, and this click leaves no action pending.
        Assert.Empty(held.pendingActions);
        Assert.Equal(0, held.mouseBuffer.quantity);
        // Totals of 20 of resource 1 and 10 of resource 2 match the starting counts in slots 0 and
        // 1, so the moves only relocated items.
        Assert.Equal(20, Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(1)));
        Assert.Equal(10, Player.instance.inventory.GetResourceCount(SaveState.GetResInfoFromId(2)));
    }

    [Fact]
    public void EquipmentHotkeysPutTheHeldEquipmentOnAndOffTheToolbar()
    {
        StartupTests.StartNewGameFromTheMainMenu();
        var equipment = Player.instance.equipment;
        Assert.Equal(4, equipment.hotkeySlots.Length);
        var first = equipment.GetEquipment(equipment.hotkeySlots[0].item);
        var third = equipment.GetEquipment(equipment.hotkeySlots[2].item);
        Assert.False(first.equippedToToolbar);

        InputQueue.Press("Hotkey1");
        EngineLoop.RunFrame();
        InputQueue.Press("Hotkey3");
        EngineLoop.RunFrame();
        Assert.True(first.equippedToToolbar);
        Assert.True(first.mainObj.activeSelf);
        Assert.True(third.equippedToToolbar);

        InputQueue.Press("Hotkey1");
        EngineLoop.RunFrame();
        // Only four hotkey slots exist, so Hotkey5 changes no equipment: the third item stays on
        // the toolbar and the second stays off.
        InputQueue.Press("Hotkey5");
        EngineLoop.RunFrame();
        Assert.False(first.equippedToToolbar);
        Assert.True(third.equippedToToolbar);
        Assert.False(equipment.GetEquipment(equipment.hotkeySlots[1].item).equippedToToolbar);
    }
}
