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
}
