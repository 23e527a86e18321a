/*
 * Xunit checks of Inventory stack rules and PlayerCrafting recipe rules. Each test first calls
 * EngineLoop.Reset and then builds its world through the static TestWorld helpers.
 * DefinesWithRecipes registers resources and recipes and then builds the recipe data. NewInventory
 * makes a bare inventory, and NewCraftingPlayer wires a crafting component and its queue to a test
 * player's inventory. The inventory tests inspect slot contents directly, while the last test
 * drives the crafting queue through EngineLoop frames.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

public class InventoryAndCraftingRuleTests
{
    /// <summary>
    /// Recipe data is built only after Defines has registered the resources and recipes, so
    /// InitRecipeData works from the set passed here.
    /// </summary>
    static void DefinesWithRecipes(ResourceInfo[] resources, params SchematicsRecipeData[] recipes)
    {
        Defines(resources, recipes);
        GameDefines.instance.InitRecipeData();
    }

    static Inventory NewInventory(int slots)
    {
        // numSlots is assigned before InitData, and the tests then index myStacks up to numSlots -
        // 1; for three slots that is myStacks[0] to myStacks[2].
        var inv = new Inventory { numSlots = slots };
        inv.InitData();
        return inv;
    }

    static Player NewCraftingPlayer()
    {
        var player = NewPlayer();
        // The crafting component is initialized with the player's inventory before the queue,
        // because the queue's Init takes both the component and that inventory. discoveredRecipes
        // starts empty, so each test chooses through Discover what is known.
        player.crafting = player.gameObject.AddComponent<PlayerCrafting>();
        player.crafting.Init(player.inventory, true);
        player.crafting.discoveredRecipes = new List<ResourceInfo>();
        player.crafting.craftingQueue = new CraftingQueue();
        player.crafting.craftingQueue.Init(player.crafting, player.inventory);
        return player;
    }

    [Fact]
    public void AddingFillsMatchingStacksToTheSlotCapBeforeEmptySlotsAndSpaceChecksUseTheMaxStackSize()
    {
        EngineLoop.Reset();
        var inv = NewInventory(3);
        // With three slots, 10 of resource 1 go into slot 0 and 5 of resource 2 into slot 1. The
        // later 250 of resource 1 first top slot 0 up to 255, and the leftover 5 open slot 2.
        Assert.True(inv.AddResources(1, 10));
        Assert.True(inv.AddResources(2, 5));
        Assert.True(inv.AddResources(1, out int remaining, 250));

        Assert.Equal(0, remaining);
        Assert.Equal((1, 255), (inv.myStacks[0].id, inv.myStacks[0].count));
        Assert.Equal((2, 5), (inv.myStacks[1].id, inv.myStacks[1].count));
        Assert.Equal((1, 5), (inv.myStacks[2].id, inv.myStacks[2].count));
        Assert.True(inv.IsFull());
        Assert.False(inv.HasEmptySlot());
        // Space checks stop at 64 rather than at the 255 a slot holds. Slot 1 has 5, so 59 more
        // makes 64 and fits, while 60 would make 65. A resource with no stack yet has no room once
        // every slot is used.
        Assert.True(inv.CanAddResources(2, 59));
        Assert.False(inv.CanAddResources(2, 60));
        Assert.False(inv.CanAddResources(3, 1));
        Assert.True(inv.HasResources(1, 260));
        Assert.False(inv.HasResources(1, 261));

        // A failed add reports the whole amount as remaining. A partly successful add returns true
        // and reports what did not fit: of 300 offered, 250 raise slot 2 from 5 to 255 and 50
        // remain.
        Assert.False(inv.AddResources(3, out remaining, 3));
        Assert.Equal(3, remaining);
        Assert.True(inv.AddResources(1, out remaining, 300));
        Assert.Equal(50, remaining);
        Assert.Equal(255, inv.myStacks[2].count);

        // Asking to remove 9 of resource 2 removes only the 5 held and returns that count, which
        // frees slot 1.
        Assert.Equal(5, inv.TryRemoveResources(2, 9));
        Assert.False(inv.IsFull());
        Assert.True(inv.CanAddResources(3, 64));
    }

    [Fact]
    public void TakingWithAFilterTakesOnlyThatResourceAcrossStacksAndRefusesWhenItIsAbsent()
    {
        EngineLoop.Reset();
        var inv = NewInventory(4);
        inv.AddResourcesToSlot(1, 0, out _, 3);
        inv.AddResourcesToSlot(2, 1, out _, 4);
        inv.AddResourcesToSlot(1, 2, out _, 5);

        // The slots hold 3 of resource 1, 4 of resource 2 and 5 of resource 1. A filter for the
        // absent resource 3 takes nothing, and the total stays 12.
        Assert.False(inv.TakeAvailableRes(out var stack, 3, 5));
        Assert.Equal(12, inv.GetTotalResourceCount());

        // Filtered by resource 1, the take spans slot 0 (3) and slot 2 (3 of its 5), leaving 2
        // there; resource 2 is untouched.
        Assert.True(inv.TakeAvailableRes(out stack, 1, 6));
        Assert.Equal((1, 6), (stack.id, stack.count));
        Assert.Equal(0, inv.myStacks[0].count);
        Assert.Equal(2, inv.myStacks[2].count);
        Assert.Equal(4, inv.GetResourceCount(2));

        // With -1 as the filter, the take returns the 4 of resource 2 from one stack although 10
        // were asked, and the 2 of resource 1 stay.
        Assert.True(inv.TakeAvailableRes(out stack, -1, 10));
        Assert.Equal((2, 4), (stack.id, stack.count));
        Assert.Equal(2, inv.GetResourceCount(1));

        // An inventory that never had InitData called has nothing to give.
        Assert.False(new Inventory().TakeAvailableRes(out stack, -1, 1));
    }

    [Fact]
    public void TransferWithAMachinePutsBackInTheSourceSlotWhatTheOtherSideCannotTake()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var plate = Res(3, "Iron Plate");
        var gear = Res(4, "Gear");
        var player = NewCraftingPlayer();
        MachineManager._instance = new MachineManager();
        MachineManager.instance.RegisterAll();
        var def = ScriptableObject.CreateInstance<AssemblerDefinition>();
        var assembler = new AssemblerInstance();
        def.InitInstance(ref assembler);
        var machine = MachineManager.instance.Add<AssemblerInstance, AssemblerDefinition>(assembler);

        // Both directions are checked. With the second argument true, the player's stack goes
        // toward the machine's inventory 0; with false, the machine's stack goes toward the
        // player. Each time the target is full, the call returns 0 and the source slot keeps its
        // stack.
        player.inventory.AddResources(plate.uniqueId, 10);
        machine.GetInventory(0).AddResources(gear.uniqueId, out _, 255 * machine.GetInventory(0).numSlots);
        Assert.True(machine.GetInventory(0).IsFull());
        Assert.Equal(0, Inventory.TransferResourcesWithPlayer(machine, true, 0, 0, SlotTransferMode.All, player.inventory.myInv.myStacks[0]));
        Assert.Equal((3, 10), (player.inventory.myInv.myStacks[0].id, player.inventory.myInv.myStacks[0].count));
        Assert.Equal(0, machine.GetInventory(0).GetResourceCount(plate));
        Assert.Equal(0, Inventory.TransferResourcesWithPlayer(machine, true, 0, 1, SlotTransferMode.All, player.inventory.myInv.myStacks[1]));

        // Machine inventory 0 is emptied and given 5 ore. All player slots but the one holding
        // plates are filled with gears, so the player side has no room.
        machine.GetInventory(0).TryRemoveResources(gear.uniqueId, int.MaxValue);
        machine.GetInventory(0).AddResources(ore.uniqueId, out _, 5);
        player.inventory.AddResources(gear.uniqueId, 255 * (player.inventory.myInv.numSlots - 1));
        Assert.True(player.inventory.myInv.IsFull());
        Assert.Equal(0, Inventory.TransferResourcesWithPlayer(machine, false, 0, 0, SlotTransferMode.All, machine.GetInventory(0).myStacks[0]));
        Assert.Equal((1, 5), (machine.GetInventory(0).myStacks[0].id, machine.GetInventory(0).myStacks[0].count));
        Assert.Equal(0, player.inventory.GetResourceCount(ore));
    }

    [Fact]
    public void RecipeLoopsAreFoundButAnIngredientSharedByTwoBranchesIsNoLoop()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Ore");
        var plate = Res(2, "Plate");
        var gear = Res(3, "Gear");
        var frame = Res(4, "Frame");
        var loopA = Res(5, "Loop A");
        var loopB = Res(6, "Loop B");
        DefinesWithRecipes(new[] { ore, plate, gear, frame, loopA, loopB },
            Recipe(10, CraftingMethod.Assembler, new[] { ore }, new[] { 2 }, plate, 1),
            Recipe(11, CraftingMethod.Assembler, new[] { plate }, new[] { 2 }, gear, 1),
            Recipe(12, CraftingMethod.Assembler, new[] { gear, plate }, new[] { 1, 1 }, frame, 1),
            Recipe(13, CraftingMethod.Assembler, new[] { loopB }, new[] { 1 }, loopA, 1),
            Recipe(14, CraftingMethod.Assembler, new[] { ore, loopA }, new[] { 1, 1 }, loopB, 1));

        // Ore has no recipe. Frame reaches plate through two branches (directly and through gear),
        // which is no loop. loopA needs loopB, and loopB needs loopA.
        Assert.False(PlayerCrafting.CheckForCycleInRecursiveCraft(ore));
        Assert.False(PlayerCrafting.CheckForCycleInRecursiveCraft(frame));
        Assert.True(PlayerCrafting.CheckForCycleInRecursiveCraft(loopA));
        Assert.True(PlayerCrafting.CheckForCycleInRecursiveCraft(loopB));

        var player = NewCraftingPlayer();
        var crafting = player.crafting;
        crafting.Discover(ore);
        crafting.Discover(gear);
        crafting.Discover(plate);
        crafting.Discover(loopB);
        // loopA lies on the loop and ore has no recipe, so neither is recursively craftable. Frame
        // needs 1 plate and 1 gear, the gear needs 2 plates, and each plate needs 2 ore: 3 plates,
        // so 6 ore, and 5 is one short.
        Assert.False(crafting.CanRecursiveCraft(loopA));
        Assert.False(crafting.CanRecursiveCraft(ore));
        player.inventory.AddResources(ore.uniqueId, 5);
        Assert.False(crafting.CanRecursiveCraft(frame));
        player.inventory.AddResources(ore.uniqueId, 1);
        Assert.True(crafting.CanRecursiveCraft(frame));
    }

    [Fact]
    public void MaxProducibleIsTheScarcestIngredientOrOneBatchWhenARequiredIngredientMustBeCraftedFirst()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Ore");
        var plate = Res(2, "Plate");
        var rod = Res(3, "Rod");
        var frame = Res(4, "Frame");
        var frameRecipe = Recipe(12, CraftingMethod.Assembler, new[] { plate, rod }, new[] { 2, 3 }, frame, 1);
        frameRecipe.required = true;
        DefinesWithRecipes(new[] { ore, plate, rod, frame },
            Recipe(10, CraftingMethod.Assembler, new[] { ore }, new[] { 2 }, plate, 1),
            Recipe(11, CraftingMethod.Assembler, new[] { plate }, new[] { 1 }, rod, 2),
            frameRecipe);
        var player = NewCraftingPlayer();
        var crafting = player.crafting;
        player.inventory.AddResources(plate.uniqueId, 5);
        player.inventory.AddResources(rod.uniqueId, 10);

        // Ore has no recipe, so the result is int.MaxValue and there is no counts array.
        Assert.Equal(int.MaxValue, crafting.GetMaxNumProducableResourcesWithIngredientCounts(ore, out var counts, out var recursive));
        Assert.Null(counts);
        // Frame takes 2 plates and 3 rods: 5 / 2 = 2 and 10 / 3 = 3, so the scarcer plates allow
        // 2. Counts follow the recipe's ingredient order.
        Assert.Equal(2, crafting.GetMaxNumProducableResourcesWithIngredientCounts(frame, out counts, out recursive));
        Assert.Equal(new[] { 5, 10 }, counts);
        Assert.Equal(new[] { false, false }, recursive);
        // With 4 rods left, 4 / 3 = 1 frame; after 4 more are removed, none.
        player.inventory.TryRemoveResources(rod.uniqueId, 6);
        Assert.Equal(1, crafting.GetMaxNumProducableResources(frame));

        player.inventory.TryRemoveResources(rod.uniqueId, 4);
        Assert.Equal(0, crafting.GetMaxNumProducableResources(frame));
        // Once plate is discovered, the rod entry is flagged recursive with a count of 0. Because
        // the frame recipe is marked required, the result is one batch; with required cleared, the
        // same state gives 0.
        crafting.Discover(plate);
        Assert.Equal(1, crafting.GetMaxNumProducableResourcesWithIngredientCounts(frame, out counts, out recursive));
        Assert.Equal(new[] { 5, 0 }, counts);
        Assert.Equal(new[] { false, true }, recursive);
        frameRecipe.required = false;
        Assert.Equal(0, crafting.GetMaxNumProducableResources(frame));
    }

    [Fact]
    public void AFinishedCraftThatDoesNotFitStaysQueuedUntilTheInventoryHasRoom()
    {
        EngineLoop.Reset();
        var plate = Res(2, "Plate");
        var gear = Res(3, "Gear");
        DefinesWithRecipes(new[] { plate, gear });
        var player = NewCraftingPlayer();
        var queue = player.crafting.craftingQueue;
        // Every slot is filled with gears, so the finished plate has nowhere to go during the 90
        // frames.
        player.inventory.AddResources(gear.uniqueId, 255 * player.inventory.myInv.numSlots);
        var craftable = new QueuedCraftable();
        craftable.AddCraftingStep(plate.uniqueId, 1);
        queue.Enqueue(craftable);

        for (int frame = 0; frame < 90; frame++) EngineLoop.RunFrame();
        Assert.Equal(0, player.inventory.GetResourceCount(plate));
        Assert.Single(queue.craftQueue);

        // Emptying one slot of 255 gears gives room, and the next 90 frames deliver the plate and
        // empty the queue.
        player.inventory.TryRemoveResources(gear.uniqueId, 255);
        for (int frame = 0; frame < 90; frame++) EngineLoop.RunFrame();
        Assert.Equal(1, player.inventory.GetResourceCount(plate));
        Assert.True(queue.isEmpty);
    }
}
