/*
 * Lazily created singleton that indexes the game's resource and recipe definitions by unique id.
 * The first access creates the object and calls Init. Init copies GameDefines' resources into a
 * dictionary, collects those with a positive fuel amount into an array, and indexes the recipes.
 * The class also offers a range check against the player's inventory slots and a helper that
 * clones an item and activates the clone.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameData : MonoBehaviour
{
    public static GameData _instance;

    public static GameData instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("GameData").AddComponent<GameData>();
                _instance.Init();
            }
            return _instance;
        }
    }

    public bool pickMode;
    public Dictionary<int, ResourceInfo> resourceDict = new Dictionary<int, ResourceInfo>();
    public Dictionary<int, SchematicsRecipeData> AllRecipes = new Dictionary<int, SchematicsRecipeData>();
    public ResourceInfo[] fuelResources = new ResourceInfo[0];

    public void Init()
    {
        // Duplicate unique ids overwrite earlier entries instead of throwing, because the indexer
        // is used rather than Add.
        List<ResourceInfo> fuels = new List<ResourceInfo>();
        foreach (ResourceInfo resource in GameDefines.instance.resources)
        {
            resourceDict[resource.uniqueId] = resource;
            // Only strictly positive amounts count, so resources with zero fuel stay out of
            // fuelResources.
            if (resource.fuelAmount > 0)
            {
                fuels.Add(resource);
            }
        }
        fuelResources = fuels.ToArray();
        foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries)
        {
            AllRecipes[recipe.uniqueId] = recipe;
        }
    }

    public static bool IsHarvestableResourceSlot(int slotIndex)
    {
        // True only while a player exists and 0 <= slotIndex < numSlots; with 10 slots, 9 passes
        // and 10 fails.
        return Player.instance != null && slotIndex >= 0 && slotIndex < Player.instance.inventory.myInv.numSlots;
    }

    public static ItemInstance DropItemInstance(ItemInstance instance, Vector3 pos, bool eject, bool yeet)
    {
        // Instantiate resolves to the inherited UnityEngine.Object method. The clone copies the
        // source's active state, so it is activated explicitly.
        ItemInstance dropped = Instantiate(instance, pos, Quaternion.identity);
        dropped.gameObject.SetActive(true);
        return dropped;
    }
}
