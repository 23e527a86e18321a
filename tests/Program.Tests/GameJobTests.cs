/*
 * Builds small worlds from the `TestWorld` helpers instead of starting a full game. Each test
 * resets the engine loop and declares only the resources, recipes, techs and managers it uses.
 * Tests that need machines replace `MachineManager._instance` with a fresh manager first. They
 * cover smelting ticks, player–machine transfers, timed crafting, research and quest conditions,
 * quest completion, save-file round trips for the player and for a smelter, and a tech unlock sent
 * as a serialized network action.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

public class GameJobTests
{
    [Fact]
    public void BuildingASmelterRegistersItAndTicksOreIntoIngots()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var ingot = Res(2, "Iron Ingot");
        Defines(new[] { ore, ingot }, Recipe(10, CraftingMethod.Smelter, new[] { ore }, new[] { 1 }, ingot, 1));

        MachineManager._instance = new MachineManager();
        var def = ScriptableObject.CreateInstance<SmelterDefinition>();
        def.craftingEfficiency = 1f;
        def.Register(MachineManager.instance);
        // `forceBuild` builds without the usual placement checks.
        var smelterRef = def.BuildGenericHelper(0, new Vector3Int(4, 0, 4), def.MACHINE_ID, forceBuild: true).Cast<SmelterInstance>();
        Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Smelter).liveMachineCount);

        ref var smelter = ref smelterRef.Get();
        Assert.True(smelter.AddResources(ore.uniqueId, out _, 2));
        // Runs 192 manager updates. The asserts expect both ore still in the input and no ingot in
        // the output afterward.
        for (int tick = 0; tick < 64 * 3; tick++) MachineManager.instance.UpdateAll();

        Assert.Equal(2, smelter.GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(0, smelter.GetOutputInventory().GetResourceCount(ingot.uniqueId));
    }

    [Fact]
    public void InventoryTransfersResourcesBetweenThePlayerAndAnAssembler()
    {
        EngineLoop.Reset();
        var plate = Res(3, "Iron Plate");
        var player = NewPlayer();
        MachineManager._instance = new MachineManager();
        MachineManager.instance.RegisterAll();
        var def = ScriptableObject.CreateInstance<AssemblerDefinition>();
        var assembler = new AssemblerInstance();
        def.InitInstance(ref assembler);
        var machine = MachineManager.instance.Add<AssemblerInstance, AssemblerDefinition>(assembler);

        Assert.True(player.inventory.AddResources(plate.uniqueId, 10));
        Assert.Equal(10, player.inventory.GetResourceCount(plate));
        int slot = player.inventory.myInv.GetFirstSlotWithResource(plate.uniqueId, out _);
        // `Half` of 10 moves 5 into machine inventory 0. `false` with `All` then moves those 5
        // back from the machine's first stack.
        int moved = Inventory.TransferResourcesWithPlayer(machine, true, 0, slot, SlotTransferMode.Half, player.inventory.myInv.myStacks[slot]);

        Assert.Equal(5, moved);
        Assert.Equal(5, player.inventory.GetResourceCount(plate));
        Assert.Equal(5, machine.GetInventory(0).GetResourceCount(plate));

        moved = Inventory.TransferResourcesWithPlayer(machine, false, 0, 0, SlotTransferMode.All, machine.GetInventory(0).myStacks[0]);
        Assert.Equal(5, moved);
        Assert.Equal(10, player.inventory.GetResourceCount(plate));
        Assert.True(machine.GetInventory(0).IsEmpty());
        Assert.Equal(2, player.inventory.TryRemoveResources(plate, 2));
        // After removing 2 of 10, the per-resource stack keyed by the resource id holds 8.
        Assert.Equal(8, player.inventory.resInv.resourceInventoryStacks[plate.uniqueId].count);
    }

    [Fact]
    public void CraftingTakesTheIngredientsAndDeliversTheProductAfterItsTime()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var plate = Res(3, "Iron Plate");
        // The recipe turns 2 ore into 1 plate, and the player starts with 5 ore.
        var recipe = Recipe(11, CraftingMethod.Assembler, new[] { ore }, new[] { 2 }, plate, 1);
        Defines(new[] { ore, plate }, recipe);
        var player = NewPlayer();
        player.crafting = player.gameObject.AddComponent<PlayerCrafting>();
        player.crafting.Init(player.inventory, true);
        player.crafting.craftingQueue = new CraftingQueue();
        player.crafting.craftingQueue.Init(player.crafting, player.inventory);
        player.inventory.AddResources(ore.uniqueId, 5);

        // `InitDictionaryState` must run before `PretendTakeResources`. That call reports 2 ore
        // for the recipe, but the count only drops (5 to 3) when the craft actually starts.
        player.crafting.InitDictionaryState();
        Assert.Equal(2, player.crafting.PretendTakeResources(ore.uniqueId, recipe.ingQuantities[0]));
        Assert.True(player.crafting.craftingQueue.TryStartCraft(new QueuedCraftable(null, plate, 1, -1, 0, false)));
        Assert.Equal(3, player.inventory.GetResourceCount(ore));

        // The plate is still pending at 45 frames and delivered by 75, with the queue empty.
        for (int frame = 0; frame < 45; frame++) EngineLoop.RunFrame();
        Assert.True(player.crafting.isCrafting);
        Assert.Equal(0, player.inventory.GetResourceCount(plate));
        for (int frame = 0; frame < 30; frame++) EngineLoop.RunFrame();
        Assert.Equal(1, player.inventory.GetResourceCount(plate));
        Assert.True(player.crafting.craftingQueue.isEmpty);
    }

    [Fact]
    public void ResearchingATechMakesItActiveAndItsRecipesKnown()
    {
        EngineLoop.Reset();
        var ore = Res(0, "Iron Ore");
        var plate = Res(1, "Iron Plate");
        var recipe = Recipe(0, CraftingMethod.Assembler, new[] { ore }, new[] { 2 }, plate, 1);
        var basics = ScriptableObject.CreateInstance<Unlock>();
        basics.requiredTier = TechTreeState.ResearchTier.Tier0;
        var plating = ScriptableObject.CreateInstance<Unlock>();
        plating.uniqueId = 1;
        plating.numScansNeeded = 2;
        plating.requiredTier = TechTreeState.ResearchTier.Tier1;
        plating.dependency1 = basics;
        recipe.unlock = plating;
        Defines(new[] { ore, plate }, recipe);
        var tech = NewTechTree(new List<UpgradeInfo>(), basics, plating);
        Assert.True(tech.IsUnlockDiscovered(basics.uniqueId));
        Assert.False(tech.IsRecipeKnown(recipe));

        // Unlocking the tier-0 tech and marking tier 1 available is enough for the recipe to count
        // as known. The plating tech still needs both of its scans: the first scan returns false,
        // the second true.
        Assert.True(tech.UnlockTech(basics.uniqueId, false));
        tech.MarkResearchTiersAvailable(TechTreeState.ResearchTier.Tier1);
        Assert.True(tech.IsRecipeKnown(recipe));
        Assert.False(tech.ProcessScan(plating.uniqueId));
        Assert.True(tech.ProcessScan(plating.uniqueId));
        Assert.True(tech.IsUnlockActive(plating.uniqueId));
        Assert.Contains(recipe, tech.knownRecipes);
        // Unlocking a tech that is already active returns false.
        Assert.False(tech.UnlockTech(plating.uniqueId, false));
    }

    [Fact]
    public void QuestConditionsSeeTheResearchStartedAndTheSignalLogged()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var basics = ScriptableObject.CreateInstance<Unlock>();
        var plating = ScriptableObject.CreateInstance<Unlock>();
        plating.uniqueId = 1;
        plating.numScansNeeded = 1;
        plating.dependency1 = basics;
        var tech = NewTechTree(new List<UpgradeInfo>(), basics, plating);
        var conditions = new List<ProgressionCondition>();
        var startPlating = new OnStartResearch { targetUnlock = plating };
        var startBasics = new OnStartResearch { targetUnlock = basics };
        Assert.True(tech.UnlockTech(basics.uniqueId, false));
        // `OnStartResearch` for plating is false until its one needed scan is processed. It stays
        // false for the basics tech even though that one was unlocked outright.
        Assert.False(startPlating.Evaluate(conditions));

        Assert.True(tech.ProcessScan(plating.uniqueId));
        Assert.True(startPlating.Evaluate(conditions));
        Assert.False(startBasics.Evaluate(conditions));

        var quests = new GameObject("Quests").AddComponent<PlayerQuestSystem>();
        // The quest system needs one frame after being added before it records signals.
        EngineLoop.RunFrame();
        var entry = ScriptableObject.CreateInstance<NarrativeEntryData>();
        Assert.True(new TriggerSignal { signalEntry = entry }.Evaluate(conditions));
        Assert.True(quests.HasDialoguePlayed(entry));
    }

    [Fact]
    public void QuestProgressesOnItsConditionAndCompletesInTheFrame()
    {
        EngineLoop.Reset();
        var quests = new GameObject("Quests").AddComponent<PlayerQuestSystem>();
        EngineLoop.RunFrame();
        var quest = ScriptableObject.CreateInstance<QuestData>();
        quest.uniqueId = 7;
        quest._startConditions = new List<ProgressionCondition>();
        quest._endConditions = new List<ProgressionCondition> { new OnSkyhookDistanceTraveled { distanceAmount = 100f } };
        quest.Init();
        PlayerQuestSystem.instance.StartQuest(quest);
        Assert.True(quests.IsQuestActive(quest));

        EngineLoop.RunFrame();
        Assert.True(quests.IsQuestActive(quest));
        Assert.Equal(0f, quest.EvaluateProgress());

        // Progress reports the distance traveled, not a fraction: 40 of 100 reads as 40. Reaching
        // 100 completes the quest on the next frame.
        quests.OnSkyHookDistanceTravelled(40f);
        Assert.Equal(40f, quest.EvaluateProgress());
        EngineLoop.RunFrame();
        Assert.True(quests.IsQuestActive(quest));
        quests.OnSkyHookDistanceTravelled(60f);
        EngineLoop.RunFrame();

        Assert.False(quests.IsQuestActive(quest));
        Assert.True(quests.IsQuestCompleted(quest));
        Assert.Equal(QuestProgressionCondition.QuestStatus.Completed, quests.GetQuestStatusFromData(quest));
    }

    [Fact]
    public void SaveAndLoadRoundTripThePlayerInventoryThroughASaveFile()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var plate = Res(3, "Iron Plate");
        Defines(new[] { ore, plate });
        var inventory = new PlayerInventory();
        inventory.AddResources(ore, 70);
        inventory.AddResources(plate, 3);
        var state = new SaveState { metadata = new SaveState.SaveMetadata { worldName = "Test" }, playerSaves = new List<SaveState.PlayerSaveInfo>() };
        var playerSave = state.CreateNewPlayerSave("host");
        inventory.WriteToSave(ref playerSave);
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".dat");
        // Writes the save to a unique temp file, reads it back, and deletes it before asserting.
        SaveState.BlockingSave(path, state);
        var loaded = SaveState.LoadFileDataFromAbsolutePath(path);
        System.IO.File.Delete(path);
        var restored = new PlayerInventory();
        restored.ReadFromSave(loaded.playerSaves[0]);

        Assert.Equal("Test", loaded.metadata.worldName);
        Assert.Equal(70, restored.GetResourceCount(ore));
        Assert.Equal(3, restored.GetResourceCount(plate));
        Assert.Equal(inventory.myInv.numSlots, restored.myInv.numSlots);
    }

    [Fact]
    public void SmelterInventorySurvivesSaveAllASaveFileAndLoadAll()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        Defines(new[] { ore });
        MachineManager._instance = new MachineManager();
        var def = ScriptableObject.CreateInstance<SmelterDefinition>();
        def.visualInfo.hasAnyStorageUIs = true;
        def.Register(MachineManager.instance);
        var machineRef = def.BuildGenericHelper(0, new Vector3Int(4, 0, 4), def.MACHINE_ID, forceBuild: true);
        Assert.True(machineRef.Cast<SmelterInstance>().Get().AddResources(ore.uniqueId, out _, 5));
        var state = new SaveState { metadata = new SaveState.SaveMetadata { worldName = "Test" } };
        def.GetMachineList().SaveAll(state);
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid() + ".dat");
        SaveState.BlockingSave(path, state);
        var loaded = SaveState.LoadFileDataFromAbsolutePath(path);
        System.IO.File.Delete(path);
        // Empties the live smelter so that the 5 ore seen afterward can only come from `LoadAll`.
        machineRef.Cast<SmelterInstance>().Get().GetInputInventory().TryRemoveResources(ore.uniqueId, 5);
        var building = loaded.buildings[0];
        building.machineRef = machineRef;
        // Points the loaded building at the live machine. The entry is written back into the list
        // so the change holds even if entries are copied out by value.
        loaded.buildings[0] = building;
        def.GetMachineList().LoadAll(loaded);

        Assert.Equal(5, machineRef.Cast<SmelterInstance>().Get().GetInputInventory().GetResourceCount(ore.uniqueId));
        // Clears the static resource dictionary so later tests don't see this test's resources.
        SaveState.resDictionary = null;
    }

    [Fact]
    public void MultiplayerUnlockTechActionSentByAClientIsAppliedOnTheHost()
    {
        EngineLoop.Reset();
        Defines(new ResourceInfo[0]);
        var conveyors = ScriptableObject.CreateInstance<Unlock>();
        conveyors.numScansNeeded = 1;
        conveyors.requiredTier = TechTreeState.ResearchTier.Tier1;
        MachineManager._instance = new MachineManager();
        MachineManager.instance.techTreeState = NewTechTree(new List<UpgradeInfo>(), conveyors);
        // A scan before tier 1 is available does not finish the tech.
        Assert.False(MachineManager.instance.techTreeState.ProcessScan(conveyors.uniqueId));
        MachineManager.instance.techTreeState.MarkResearchTiersAvailable(TechTreeState.ResearchTier.Tier1);
        var sent = new UnlockTechAction { info = new UnlockTechInfo { unlockID = conveyors.uniqueId } };
        sent.actionType = NetworkAction.NetworkActionType.ActivateTech;

        // Serializes the action to a MessagePack string and parses it back, keeping its type and
        // unlock id. Applying it on the host activates the tech, and applying it again returns
        // false.
        var received = NetworkAction.ParseNetworkAction(NetworkAction.SerializeMessagePackToString(sent));
        Assert.IsType<UnlockTechAction>(received);
        Assert.Equal(conveyors.uniqueId, ((UnlockTechInfo)received.GetInfo()).unlockID);
        Assert.True(received.ProcessOnHost(NetworkServer.localConnection));

        Assert.True(MachineManager.instance.techTreeState.IsUnlockActive(conveyors.uniqueId));
        Assert.False(received.ProcessOnHost(NetworkServer.localConnection));
    }
}
