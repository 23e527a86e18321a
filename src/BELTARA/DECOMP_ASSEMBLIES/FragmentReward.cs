/*
 * Fragment reward data, with factory methods that build a one-item reward and set its whole-item
 * odds from the local player's distance to a location.
 */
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

	public static FragmentReward ArtifactConfigurableWithMinDist(string instigatingPlayer)
	{
		return new FragmentReward { quantity = 1, fragmentsRequired = 1 };
	}

	public static FragmentReward ArtifactConfigurableWithMinDist(string instigatingPlayer, Vector3 location, float minDistance, float probMultiplierPerMeter)
	{
		FragmentReward reward = ArtifactConfigurableWithMinDist(instigatingPlayer);
		// Odds grow with distance past minDistance: at 30 m with minDistance 10 and multiplier 2,
		// (20 × 2) / 100 gives 0.4, clamped to 0..1.
		float distance = Mathf.Max(0f, Vector3.Distance(Player.instance.transform.position, location) - minDistance);
		reward.giveAsWholeItemOdds = Mathf.Clamp01(distance * probMultiplierPerMeter / 100f);
		return reward;
	}

	public static FragmentReward ArtifactNear(string instigatingPlayer, Vector3 position, float toleranceRadius)
	{
		// Zero minimum distance and zero multiplier make the odds always 0; the random offset only
		// moves the location.
		return ArtifactConfigurableWithMinDist(instigatingPlayer, position + UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(0f, toleranceRadius), 0f, 0f);
	}
}
