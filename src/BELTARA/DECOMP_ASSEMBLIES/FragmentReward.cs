using System;
using UnityEngine;

[Serializable]
public class FragmentReward
{
	public ResourceInfo info;

	public int quantity;

	public bool giveAsKnownIngredients;

	[Range(0f, 1f)]
	public float giveAsWholeItemOdds;

	public int databankEntryId;

	public int fragmentsRequired;
}
