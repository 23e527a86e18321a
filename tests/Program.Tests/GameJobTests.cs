using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameJobTests
{
    static ResourceInfo Res(int id, string name)
    {
        var res = ScriptableObject.CreateInstance<ResourceInfo>();
        res.uniqueId = id;
        res.rawName = name;
        res.maxStackCount = 64;
        return res;
    }

    [Fact]
    public void BuildingASmelterRegistersItAndTicksOreIntoIngots()
    {
        EngineLoop.Reset();
        var ore = Res(1, "Iron Ore");
        var ingot = Res(2, "Iron Ingot");
        var recipe = ScriptableObject.CreateInstance<SchematicsRecipeData>();
        recipe.uniqueId = 10;
        recipe.craftingMethod = CraftingMethod.Smelter;
        recipe.duration = 1f;
        recipe.ingTypes = new[] { ore };
        recipe.ingQuantities = new[] { 1 };
        recipe.outputTypes = new[] { ingot };
        recipe.outputQuantities = new[] { 1 };
        GameDefines._instance = ScriptableObject.CreateInstance<GameDefines>();
        GameDefines.instance.resources = new List<ResourceInfo> { ore, ingot };
        GameDefines.instance.schematicsRecipeEntries = new List<SchematicsRecipeData> { recipe };
        GameDefines.instance.buildableResources = new List<BuilderInfo>();
        SaveState.resDictionary = null;

        MachineManager.instance = new MachineManager();
        var def = ScriptableObject.CreateInstance<SmelterDefinition>();
        def.craftingEfficiency = 1f;
        def.Register(MachineManager.instance);
        var smelterRef = def.BuildGenericHelper(0, new Vector3Int(4, 0, 4), def.MACHINE_ID, forceBuild: true).Cast<SmelterInstance>();
        Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Smelter).liveMachineCount);

        ref var smelter = ref smelterRef.Get();
        Assert.True(smelter.AddResources(ore.uniqueId, out _, 2));
        for (int tick = 0; tick < 64 * 3; tick++) MachineManager.instance.UpdateAll();

        Assert.Equal(0, smelter.GetInputInventory().GetResourceCount(ore.uniqueId));
        Assert.Equal(2, smelter.GetOutputInventory().GetResourceCount(ingot.uniqueId));
    }

    [Fact]
    public void InventoryTransfersResourcesBetweenThePlayerAndAnAssembler()
    {
        EngineLoop.Reset();
        var plate = Res(3, "Iron Plate");
        var player = new GameObject("Player").AddComponent<Player>();
        player.data = player.gameObject.AddComponent<PlayerData>();
        player.data._inventory = new PlayerInventory();
        MachineManager.instance = new MachineManager();
        MachineManager.instance.RegisterAll();
        var def = ScriptableObject.CreateInstance<AssemblerDefinition>();
        var assembler = new AssemblerInstance();
        def.InitInstance(ref assembler);
        var machine = MachineManager.instance.Add<AssemblerInstance, AssemblerDefinition>(assembler);

        Assert.True(player.inventory.AddResources(plate.uniqueId, 10));
        Assert.Equal(10, player.inventory.GetResourceCount(plate));
        int slot = player.inventory.myInv.GetFirstSlotWithResource(plate.uniqueId, out _);
        int moved = Inventory.TransferResourcesWithPlayer(machine, true, 0, slot, SlotTransferMode.Half, player.inventory.myInv.myStacks[slot]);

        Assert.Equal(5, moved);
        Assert.Equal(5, player.inventory.GetResourceCount(plate));
        Assert.Equal(5, machine.GetInventory(0).GetResourceCount(plate));

        moved = Inventory.TransferResourcesWithPlayer(machine, false, 0, 0, SlotTransferMode.All, machine.GetInventory(0).myStacks[0]);
        Assert.Equal(5, moved);
        Assert.Equal(10, player.inventory.GetResourceCount(plate));
        Assert.True(machine.GetInventory(0).IsEmpty());
        Assert.Equal(2, player.inventory.TryRemoveResources(plate, 2));
        Assert.Equal(8, player.inventory.resInv.resourceInventoryStacks[plate.uniqueId].count);
    }
}
