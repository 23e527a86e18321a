/*
 * Builds minimal game data in memory: resources, recipes, a GameDefines holding them, a bare
 * Player and a TechTreeState. Defines must run before NewTechTree, which writes into the
 * GameDefines that Defines installed.
 */
using System.Collections.Generic;
using UnityEngine;

static class TestWorld
{
    public static ResourceInfo Res(int id, string name)
    {
        var res = ScriptableObject.CreateInstance<ResourceInfo>();
        res.uniqueId = id;
        res.rawName = name;
        // Every resource gets the same stack size of 64.
        res.maxStackCount = 64;
        return res;
    }

    public static SchematicsRecipeData Recipe(int id, CraftingMethod method, ResourceInfo[] inputs, int[] inCounts, ResourceInfo output, int outCount)
    {
        var recipe = ScriptableObject.CreateInstance<SchematicsRecipeData>();
        recipe.uniqueId = id;
        recipe.craftingMethod = method;
        // Each recipe takes one second and has exactly one output.
        recipe.duration = 1f;
        recipe.ingTypes = inputs;
        recipe.ingQuantities = inCounts;
        recipe.outputTypes = new[] { output };
        recipe.outputQuantities = new[] { outCount };
        return recipe;
    }

    public static void Defines(ResourceInfo[] resources, params SchematicsRecipeData[] recipes)
    {
        GameDefines._instance = ScriptableObject.CreateInstance<GameDefines>();
        GameDefines.instance.resources = new List<ResourceInfo>(resources);
        GameDefines.instance.schematicsRecipeEntries = new List<SchematicsRecipeData>(recipes);
        GameDefines.instance.buildableResources = new List<BuilderInfo>();
        // Clearing the cached dictionary keeps resource lookups from using entries of an earlier
        // GameDefines.
        SaveState.resDictionary = null;
    }

    public static Player NewPlayer()
    {
        var player = new GameObject("Player").AddComponent<Player>();
        // The player gets only its data component and an empty inventory.
        player.data = player.gameObject.AddComponent<PlayerData>();
        player.data._inventory = new PlayerInventory();
        return player;
    }

    public static TechTreeState NewTechTree(List<UpgradeInfo> upgrades, params Unlock[] unlocks)
    {
        GameDefines.instance.unlocks = new List<Unlock>(unlocks);
        // upgrades is stored as the caller's list, while unlocks is copied into a new one.
        GameDefines.instance.upgrades = upgrades;
        GameDefines.instance.coreTypes = new List<ResearchCoreDefinition>();
        GameDefines.instance.techTierSprites = new List<Sprite>();
        GameDefines.instance.researchCoreSprites = new List<Sprite>();
        GameDefines.instance.schematicsCategories = new List<SchematicsHeader>();
        // A GameState is constructed and not kept before the tree is made; Init runs before the
        // tree is returned.
        new GameState();
        var tech = new TechTreeState();
        tech.Init();
        return tech;
    }
}
