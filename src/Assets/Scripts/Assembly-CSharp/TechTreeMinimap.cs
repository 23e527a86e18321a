/*
 * Moves the selected tier by one, clamped between 0 and the last index of the tech tree's tier
 * list.
 */
using UnityEngine;

public class TechTreeMinimap : MonoBehaviour
{
	public int selectedTier;

	public void IncrementSelectedTierAndUpdateView()
	{
		// With an empty tier list the upper bound is -1, so the result is -1.
		selectedTier = Mathf.Min(selectedTier + 1, TechTreeState.instance.tierList.Count - 1);
	}

	public void DecrementSelectedTierAndUpdateView()
	{
		selectedTier = Mathf.Max(selectedTier - 1, 0);
	}
}
