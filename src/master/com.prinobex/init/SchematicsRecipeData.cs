/*
 * Recipe asset built around parallel arrays of ingredient and output resources with their
 * quantities, plus crafting method, tier, duration and unlock. Its members turn those arrays into
 * stacks, derive a craft speed, test craftability against the local player's inventory and score a
 * list of ingredient ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Serialization;

public class SchematicsRecipeData : UniqueIdScriptableObject {
	public class SchematicsRecipeDataSorter : IComparer<SchematicsRecipeData>{
    [MethodImpl(MethodImplOptions.NoInlining)]
		public int Compare(SchematicsRecipeData a, SchematicsRecipeData b) { return default; }
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public int GetIngredientIndex(int resId) { return default; }

	public CraftingMethod craftingMethod;
	public int craftTierRequired;
	[NonSerialized] public int sortPriority;
	public float duration;
	public Unlock unlock;

	[Header("Processed arrays from CSV")]
	public int[] ingQuantities;
	public ResourceInfo[] ingTypes;
	public int[] outputQuantities;
	public ResourceInfo[] outputTypes;

	public int category;
	public List<SchematicsSubHeader> subHeaders;
	public bool displayInTerminal_recipe;
	public bool required;

    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsAvailable() { return TechTreeState.instance.IsRecipeKnown(this); }

    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsRecipeCraftable() {
		if (!IsAvailable())
			return false;
		for (int i = 0; i < ingTypes.Length; i++) {
			if (Player.instance.inventory.GetResourceCount(ingTypes[i]) < ingQuantities[i])
				return false;
		}
		return true;
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetFilteredResourceOutputs(params ResourceCategory[] excludedCategories) {
		return resourceOutputs.Where(stack => !excludedCategories.Contains(stack.info.category)).ToList();
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public int GenerateIngredientListKey() {
		int key = 0;
		for (int i = 0; i < ingTypes.Length; i++) {
			key |= 1 << ingTypes[i].uniqueId;
		}
		return key;
	}

	public List<ResourceStack> ingredients {
    [MethodImpl(MethodImplOptions.NoInlining)]
		get {
			List<ResourceStack> ret = new List<ResourceStack>(ingTypes.Length);
			for (int i = 0; i < ingTypes.Length; i++) {
				ret.Add(new ResourceStack(ingTypes[i].uniqueId, ingQuantities[i]));
			}
			return ret;
		}
	}

	public int resultingItem {
    [MethodImpl(MethodImplOptions.NoInlining)]
		get { return outputTypes[0].uniqueId; }
	}

	public float BaseCraftSpeed {
    // A duration of 2 gives 50; zero or negative durations give 100.
    [MethodImpl(MethodImplOptions.NoInlining)]
		get { return duration > 0f ? 100f / duration : 100f; }
	}

	public int amountObtained {
    [MethodImpl(MethodImplOptions.NoInlining)]
		get { return outputQuantities[0]; }
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanSatisfyIngredientList(List<int> ingredients, out int numMissing, out int numUnused) {
		numMissing = 0;
		for (int i = 0; i < ingTypes.Length; i++) {
			if (!ingredients.Contains(ingTypes[i].uniqueId))
				numMissing++;
		}
		numUnused = 0;
		for (int i = 0; i < ingredients.Count; i++) {
			if (ingTypes.All(x => x.uniqueId != ingredients[i]))
				numUnused++;
		}
		return numMissing == 0;
	}

	public ResourceInfo schematicInput;

	public List<ResourceStack> resourceOutputs {
    [MethodImpl(MethodImplOptions.NoInlining)]
		get {
			List<ResourceStack> ret = new List<ResourceStack>(outputTypes.Length);
			for (int i = 0; i < outputTypes.Length; i++) {
				ret.Add(new ResourceStack(outputTypes[i].uniqueId, outputQuantities[i]));
			}
			return ret;
		}
	}
}
