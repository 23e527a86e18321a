/*
 * Describes a craftable or collectable resource as a ScriptableObject. It holds display data,
 * header and sorting info, up to four fixed ingredient slots, and a separate ingredient list. The
 * recursive helpers walk the _ingredients list, multiplying quantities down each level, to flatten
 * a recipe into raw or known inputs or to sum crafting durations. Display getters log a warning
 * when data is missing but still return it. The static helpers look resources up in GameDefines
 * and keep a shared per-resource time-scale slot.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Compares enum values directly and hashes by their underlying int, for use as a dictionary key
/// comparer.
/// </summary>
public struct EnumComparerCraftingMethod : IEqualityComparer<CraftingMethod>
{
	public bool Equals(CraftingMethod x, CraftingMethod y)
	{
		return x == y;
	}

	public int GetHashCode(CraftingMethod obj)
	{
		return (int)obj;
	}
}

public class IngredientInfo
{
	public ResourceInfo ingredient;
	public int quantity;
}

[CreateAssetMenu(fileName = "ResourceInfo_", menuName = "Resources/Resource Info")]
public class ResourceInfo : UniqueIdScriptableObject
{
	public const string Iron = "Iron";

	/// <summary>
	/// NonSerialized fields like this are not saved with the asset and start at default values
	/// until code sets them.
	/// </summary>
	[System.NonSerialized] public GameObject model3D;
	
	public GameObject rawConveyorResourcePrefab;
	
	[Space(10)]
	public Sprite rawSprite;
	public string rawName;

	[TextArea]
	public string description;
	
	[Space(10)]
	public SchematicsSubHeader headerType;

	[System.NonSerialized] public int sortPriority;

	[System.NonSerialized] public int definesIndex;

	public Unlock unlock;

	[Space(10)]
	public int maxStackCount;

	public bool radarDetectable;

	[Header("Ore settings")]
	public int miningTierRequired;
	
	[Header("Fuel settings")]
	public float fuelAmount;
	public ResourceClassification classification;
	public ResourceCategory category;

	[Header("Plant settings")]
	public PlantResourceType plantType;
	public Color seedColor;

	[Header("Recipe")]
	public int resultQuantity;
    public float craftingDuration;
	[FormerlySerializedAs("craftMethod")] public CraftingMethod craftingMethod;
	public int craftTierRequired;

	[Space(10)]
	public ResourceInfo ingredient1;
	public int ingredientQuantity1;
	[Space(10)]
	public ResourceInfo ingredient2;
	public int ingredientQuantity2;
	[Space(10)]
	public ResourceInfo ingredient3;
	public int ingredientQuantity3;
	[Space(10)]
	public ResourceInfo ingredient4;
	public int ingredientQuantity4;

	[Space(10)]
	public int frequency;
	[Space(10)]
	public bool redacted;
	[Space(10)]
	public bool saveRecipe;

	public ResourceInfo associatedResource;
	public ResourceInfo baseResource;
	public bool displayInTerminal_resource;

	public List<IngredientInfo> _ingredients = new List<IngredientInfo>();

	public ResourceInfo[] produces = new ResourceInfo[0];
	[System.NonSerialized] public int smallHash;
	[System.NonSerialized] public string mixedHash;

	/// <summary>
	/// Logs a warning on a missing prefab but still returns null to the caller.
	/// </summary>
	public virtual GameObject conveyorResourcePrefab
	{
		get
		{
			if (rawConveyorResourcePrefab == null)
				Debug.LogWarning($"Missing conveyor resource prefab on {this.name}");

			return rawConveyorResourcePrefab;
		}
	}

	public virtual Sprite sprite
	{
		get
		{
			if (rawSprite == null)
				Debug.LogWarning($"Missing conveyor resource prefab on {this.name}");

			return rawSprite;
		}
	}

	public virtual string displayName
	{
		get
		{
			// Both an empty name and the literal "NONE" count as missing. The name is returned
			// either way.
			if (rawName == "" || rawName == "NONE")
				Debug.LogWarning($"Missing resource name on {this.name}");
			
			return rawName;
		}
	}

	public string filterTag
    {
		get
        {
			return "F:" + displayName;
        }
    }

	public SchematicsHeader headerFilterType
	{
		get { return headerType.filterTag; }
	}

	public string headerTag
	{
		get
		{
			return "H:" + headerType.ToString();
		}
	}

	public int headerPriority
	{
		get
		{
			return headerType.priority;
		}
	}

	/// <summary>
	/// Position of this resource in its header's level2s list; List.IndexOf returns -1 when it is
	/// absent.
	/// </summary>
	public int level0index
	{
		get
		{
			return headerType.level2s.IndexOf(this);
		}
	}

	public int level1index
	{
		get
		{
			return headerFilterType.level1s.IndexOf(headerType);
		}
	}

	/// <summary>
	/// Checks for null first, so callers can safely read Count on GetIngredients() afterwards when
	/// this is false.
	/// </summary>
	public bool isRawIngredient
	{
		get
		{
			return _ingredients == null || _ingredients.Count == 0;
		}
	}

	public List<IngredientInfo> ingredients
	{
		get
		{
			return _ingredients;
		}
	}

	public bool isUnique
	{
		get
		{
			return false;
		}
	}

	public virtual bool equippable
	{
		get
		{
			return false;
		}
	}

	public virtual bool buildable
	{
		get
		{
			return false;
		}
	}

	public Dictionary<ResourceInfo, int> GetResourceComposition()
	{
		return new Dictionary<ResourceInfo, int>();
	}

	/// <summary>
	/// Counts slots in order and stops at the first empty one, so ingredients in later slots after
	/// a gap are not counted. Example: slots 1 and 3 filled, slot 2 empty: the count is 1.
	/// </summary>
	public int GetNumIngredients()
	{
		int num = 0;
		
		if (ingredient1 != null)
		{
			num++;

			if (ingredient2 != null)
			{
				num++;

				if (ingredient3 != null)
				{
					num++;

					if (ingredient4 != null)
						num++;
				}
			}
		}

		return num;
	}

	/// <summary>
	/// Passing null matches any empty slot.
	/// </summary>
	public bool ContainsIngredient(ResourceInfo info)
	{
		if (ingredient1 == info || ingredient2 == info || ingredient3 == info || ingredient4 == info)
			return true;

		return false;
	}

	public bool ContainsIngredient(int resId)
	{
		if ((ingredient1 != null && ingredient1.uniqueId == resId) ||
			(ingredient2 != null && ingredient2.uniqueId == resId) ||
			(ingredient3 != null && ingredient3.uniqueId == resId) ||
			(ingredient4 != null && ingredient4.uniqueId == resId))
			return true;

		return false;
	}

	/// <summary>
	/// Returns the 0-based slot of the first match, or -1 if no slot holds that id.
	/// </summary>
	public int GetIngredientIndex(int resId)
	{
		if (ingredient1 != null && ingredient1.uniqueId == resId)
			return 0;

		if (ingredient2 != null && ingredient2.uniqueId == resId)
			return 1;

		if (ingredient3 != null && ingredient3.uniqueId == resId)
			return 2;

		if (ingredient4 != null && ingredient4.uniqueId == resId)
			return 3;

		return -1;
	}

	/// <summary>
	/// Indexes the _ingredients list, not the four slots, so it can disagree with
	/// GetIngredientIndex.
	/// </summary>
	public IngredientInfo GetInput(int index)
	{
		return GetIngredients()[index];
	}
	
	/// <summary>
	/// Higher header priority sorts first. Within the same header, lower sortPriority sorts first.
	/// </summary>
	public class ResourceInfoSorter : IComparer<ResourceInfo>
	{
		public int Compare(ResourceInfo a, ResourceInfo b)
		{
			if (a.headerType.priority > b.headerType.priority)
				return -1;

			if (a.headerType.priority < b.headerType.priority)
				return 1;

			if (a.sortPriority > b.sortPriority)
				return 1;
		
			if (a.sortPriority < b.sortPriority)
				return -1;

			return 0;
		}
	}

	/// <summary>
	/// Equippable items always count as craftable. Others need a conveyor prefab and a positive
	/// result quantity. The raw field is read, so no warning is logged.
	/// </summary>
	public bool IsPlayerCraftable()
	{
		if (equippable || (rawConveyorResourcePrefab != null && resultQuantity > 0))
			return true;

		return false;
	}

	public List<IngredientInfo> GetIngredients()
	{
		return _ingredients;
	}

	/// <summary>
	/// Scans every resource in GameDefines for those whose baseResource is this one.
	/// </summary>
	public List<ResourceInfo> GetChildElements()
	{
		return GameDefines.instance.resources.FindAll(info => info.baseResource == this);
	}

	/// <summary>
	/// Get the ingredients, but ones which we don't know the composition of, because we don't know their recipe, will be displayed on one line.
	/// For instance, if grain is water + soil, and we don't know grain's recipe, returns a dictionary of {Grain: 1} for _this_ material.
	/// </summary>
	/// <returns></returns>
	public List<IngredientInfo> GetKnownIngredients(bool includeSelf=false)
    {
		// Starts with quantity 1 for this resource, so the totals are per single unit of it.
		Dictionary<ResourceInfo, int> dict = new Dictionary<ResourceInfo, int>();
		GetKnownIngredients_Recursive(this, 1, ref dict);
			
		List<IngredientInfo> ingredients = new List<IngredientInfo>();
		foreach(KeyValuePair<ResourceInfo, int> pair in dict)
        {
			// This resource appears in the result only when it is itself a leaf. Leaving it out by
			// default means a raw resource returns an empty list.
			if (pair.Key == this && !includeSelf)
				continue;
			
			ingredients.Add(new IngredientInfo
			{
				ingredient = pair.Key,
				quantity = pair.Value
			});
        }
		return ingredients;
	}

	/// <summary>
	/// A resource is a leaf when it has no ingredients or its header is not craftable. Leaf
	/// quantities add up across branches. Example: bread = 3 grain, grain = 2 water + 1 soil,
	/// grain's header craftable: {water: 6, soil: 3}; with grain's header not craftable: {grain:
	/// 3}.
	/// </summary>
	public void GetKnownIngredients_Recursive(ResourceInfo info, int quantity, ref Dictionary<ResourceInfo, int> dict)
    {
		if (info.isRawIngredient || info.GetIngredients().Count == 0 || !info.headerType.isCraftable)
        {
			if (!dict.ContainsKey(info))
				dict.Add(info, 0);

			dict[info] += quantity;
		}
        else
        {
			var ingredients = info.GetIngredients();
			foreach (var ingredientInfo in ingredients)
			{
				GetKnownIngredients_Recursive(ingredientInfo.ingredient, ingredientInfo.quantity * quantity, ref dict);
			}
        }
    }

	public List<IngredientInfo> GetRawIngredients()
    {
		Dictionary<ResourceInfo, int> dict = new Dictionary<ResourceInfo, int>();
		GetRawIngredients_Recursive(this, 1, ref dict);
			
		List<IngredientInfo> ingredients = new List<IngredientInfo>();
		foreach(KeyValuePair<ResourceInfo, int> pair in dict)
        {
			ingredients.Add(new IngredientInfo
			{
				ingredient = pair.Key,
				quantity = pair.Value
			});
        }
		return ingredients;
	}
	
	/// <summary>
	/// Same walk as the known-ingredients version, but it ignores header craftability and always
	/// goes down to resources with no ingredients. There is no cycle check, so a recipe that
	/// contains itself would recurse without end.
	/// </summary>
	public void GetRawIngredients_Recursive(ResourceInfo info, int quantity, ref Dictionary<ResourceInfo, int> dict)
    {
		if (info.isRawIngredient || info.GetIngredients().Count == 0)
        {
			if (!dict.ContainsKey(info))
				dict.Add(info, 0);

			dict[info] += quantity;
		}
        else
        {
			var ingredients = info.GetIngredients();
			foreach (var ingredientInfo in ingredients)
			{
				GetRawIngredients_Recursive(ingredientInfo.ingredient, ingredientInfo.quantity * quantity, ref dict);
			}
        }
    }

	/// <summary>
	/// Adds this resource's duration to the durations of every ingredient at every depth, counting
	/// each ingredient entry once whatever its quantity. Example: self 5s with A (2s, raw) and B
	/// (3s, made from C at 1s): 5 + 2 + 1 + 3 = 11s.
	/// </summary>
	public float GetCraftDurationFromRaw()
    {
		float duration = this.craftingDuration;
		GetCraftDurationFromRawRecursive(this, ref duration);
		return duration;

		void GetCraftDurationFromRawRecursive(ResourceInfo info, ref float totalDuration)
	    {
			if (info.isRawIngredient || info.GetIngredients().Count == 0)
	        {
				return;
	        }
	        else
	        {
				var ingredients = info.GetIngredients();
				foreach (var ingredientInfo in ingredients)
				{
					GetCraftDurationFromRawRecursive(ingredientInfo.ingredient, ref totalDuration);
					totalDuration += ingredientInfo.ingredient.craftingDuration;
				}
	        }
	    }
	}

	public static ResourceInfo _empty;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static ResourceInfo Empty()
	{
		// Created once and shared. Every caller gets the same blank instance.
		if (_empty == null)
		{
			_empty = CreateInstance<ResourceInfo>();
		}
		return _empty;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static ResourceInfo GetResourceInfo(Sprite sprite)
	{
		// Returns the first resource whose raw sprite matches, or null when none does.
		return GameDefines.instance.resources.Find(resource => resource.rawSprite == sprite);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static string GetCustomLocalizedResourceString(ResourceInfo info)
	{
		// Null gives an empty string without any warning. Otherwise the name goes through
		// displayName and its missing-name check.
		return info == null ? "" : info.displayName;
	}

	public bool IsPlant()
	{
		return this is PlantInfo;
	}

	public bool IsSeed()
	{
		return this is SeedInfo;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool IsNone()
	{
		// Id 0 is the value of the NONE constant below.
		return uniqueId == 0;
	}

	public static Dictionary<int, UpgradeState[]> _timeScales = new Dictionary<int, UpgradeState[]>();

	/// <summary>
	/// Each resource id gets a one-element array created on first request and initialised once.
	/// Returning the array slot by reference lets callers change the stored UpgradeState in place,
	/// which a struct held directly as a dictionary value would not allow.
	/// </summary>
	public static ref UpgradeState GetTimeScaleForResource(int resId)
	{
		if (!_timeScales.TryGetValue(resId, out UpgradeState[] state))
		{
			state = new UpgradeState[1];
			state[0].Init(100, true);
			_timeScales[resId] = state;
		}
		return ref state[0];
	}

	public SchematicsRecipeData recipe
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			// A negative recipe id means no recipe is shown for this resource, and the property
			// returns null.
			int recipeId = GameDefines.instance.GetRecipeForDisplayResource(uniqueId);
			return recipeId < 0 ? null : GameDefines.instance.GetSchematicsRecipeDataById(recipeId);
		}
	}

	public const int NONE = 0;

	public const int MEMORY_TREE_CORE = 1360;
}
