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
}
