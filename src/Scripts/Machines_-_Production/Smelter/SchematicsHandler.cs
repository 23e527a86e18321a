/*
 * Lazily created handler that reads smelter recipes from the game definitions. It can list the
 * smelter recipes that are available, or group all smelter recipes by the id of their first
 * ingredient.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class SchematicsHandler
{
    public static SchematicsHandler _handler;

    public static SchematicsHandler Handler
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_handler == null)
                _handler = new SchematicsHandler();
            return _handler;
        }
    }

    public List<SchematicsRecipeData> unlockedFabricatorRecipes
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // Each access builds a new list by scanning every recipe entry.
            return GameDefines.instance.schematicsRecipeEntries.FindAll(recipe => recipe.craftingMethod == CraftingMethod.Smelter && recipe.IsAvailable());
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Dictionary<int, List<SchematicsRecipeData>> GetInputResourceDictionary()
    {
        Dictionary<int, List<SchematicsRecipeData>> inputResourceDictionary = new Dictionary<int, List<SchematicsRecipeData>>();
        foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries)
        {
            // Recipes with no ingredients are skipped, since they have no first ingredient to key
            // on.
            if (recipe.craftingMethod != CraftingMethod.Smelter || recipe.ingTypes.Length == 0)
                continue;
            // Keys only on the first ingredient. A recipe using A then B is listed under A alone,
            // and all recipes starting with A share one list in definition order.
            if (!inputResourceDictionary.TryGetValue(recipe.ingTypes[0].uniqueId, out List<SchematicsRecipeData> recipes))
            {
                recipes = new List<SchematicsRecipeData>();
                inputResourceDictionary[recipe.ingTypes[0].uniqueId] = recipes;
            }
            recipes.Add(recipe);
        }
        // Unlike unlockedFabricatorRecipes, this does not check IsAvailable.
        return inputResourceDictionary;
    }
}
