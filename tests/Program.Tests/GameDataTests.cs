/*
 * Starts a new game and checks the shipped data against itself: buildable lookups, machine
 * registration, recipes, techs, quests, starting inventory, and building by id with overlap
 * rejection.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void ANewGameHasTheShippedMachinesRecipesTechsQuestsAndStartingItems()
    {
        StartupTests.StartNewGameFromTheMainMenu();

        var defines = GameDefines.instance;
        Assert.Equal(33, defines.buildableResources.Count);
        foreach (var info in defines.buildableResources)
        {
            // Each buildable must be the same object in `BuilderInfo.builders`, in `SaveState` id
            // lookup, and as its own recipe's first output.
            Assert.Same(info, BuilderInfo.builders[info.uniqueId]);
            Assert.NotEqual(0, info.uniqueId);
            Assert.True(info.dimensions.x > 0 && info.dimensions.y > 0 && info.dimensions.z > 0, info.name);
            // Where several buildables share an instance type, only the first one is the
            // registered machine definition.
            if (MachineManager.instance.machineDefinitionRefLookup.TryGetValue((uint)info.GetInstanceType(), out var registered)) Assert.Same(defines.buildableResources.First(other => other.GetInstanceType() == info.GetInstanceType()), registered);
            Assert.Same(info, SaveState.GetResInfoFromId(info.uniqueId));
            Assert.Same(info, info.recipe.outputTypes[0]);
        }
        Assert.Null(SaveState.GetResInfoFromId(999));
        Assert.True(MachineManager.instance.machineDefinitionRefLookup.Count >= 30);

        var ironIngot = defines.resources[4];
        var plant = defines.resources[8];
        Assert.Same(ironIngot, defines.GetDefaultSmeltingRecipeForResource(ironIngot.uniqueId).outputTypes[0]);
        Assert.True(defines.IsResourceThreshable(plant.uniqueId));
        Assert.Same(plant, ((SeedInfo)defines.resources[9]).plant);
        Assert.Contains(defines.schematicsRecipeEntries, recipe => recipe.craftingMethod == CraftingMethod.Assembler && recipe.unlock == defines.unlocks[1]);
        Assert.Equal(ResearchCoreDefinition.CoreType.Blue, defines.coreTypes[(int)defines.unlocks[2].coresNeeded[0].type].coreType);
        Assert.Same(defines.unlocks[1], defines.unlocks[2].dependency1);
        Assert.Equal(5, TechTreeState.instance.unlockStates.Length);
        Assert.Same(defines.unlocks[0], TechTreeState.instance.unlockStates[0].unlockRef);

        var quests = DataMapping.instance.allQuests;
        Assert.Equal(3, quests.Count);
        Assert.Same(defines.unlocks[0], ((OnCompleteResearch)quests[1]._endConditions[0]).targetUnlock);
        Assert.Same(quests[0], ((OnFinishQuest)quests[1]._startConditions[0]).quest);
        Assert.Same(quests[1], quests[1]._endConditions[0].quest);

        var inventory = Player.instance.inventory;
        Assert.Equal(2, inventory.GetResourceCount(SaveState.GetResInfoFromId(30)));
        Assert.Equal(20, inventory.GetResourceCount(SaveState.GetResInfoFromId(18)));
        Assert.IsType<TerrainManipulatorInfo>(inventory.myInv.myStacks[3].info);
        Assert.IsType<ScannerInfo>(inventory.myInv.myStacks[4].info);
        Assert.IsType<PickaxeInfo>(inventory.myInv.myStacks[5].info);

        // The smelter occupies 2×2×2 cells from (150, 0, 150). Building the same id at (151, 0,
        // 151) overlaps that footprint, so it returns an invalid reference and the live smelter
        // count stays 1.
        var smelter = BuildingManager.instance.ManuallyBuildSavedConstructable(30, new Vector3Int(150, 0, 150), 0);
        Assert.Equal(MachineTypeEnum.Smelter, smelter.typeIndex);
        Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Smelter).liveMachineCount);
        Assert.Equal(new Vector3Int(2, 2, 2), smelter.GetGridInfo().size);
        var drill = BuildingManager.instance.ManuallyBuildSavedConstructable(19, new Vector3Int(154, 0, 150), 0);
        Assert.Equal(MachineTypeEnum.Drill, drill.typeIndex);
        Assert.False(BuildingManager.instance.ManuallyBuildSavedConstructable(30, new Vector3Int(151, 0, 151), 0).IsValid());
        Assert.Equal(1, MachineManager.instance.GetMachineList(MachineTypeEnum.Smelter).liveMachineCount);
    }
}
