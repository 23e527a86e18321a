/*
 * Collects resource pickups during a frame and folds them into per-resource streaks used for
 * onscreen counts. OnCollectResource sums quantities into thisFrameStreaks, and RefreshStreaks
 * adds those sums to activeStreaks. It also pushes each touched streak's expiry to now plus
 * streakDuration, zeroes any expired streak and clears the frame buffer.
 */
using System.Collections.Generic;
using UnityEngine;

public class AcquiredResourceNotifications
{
	[SerializeField] public float streakDuration;

	public Dictionary<ResourceInfo, Streak> activeStreaks = new Dictionary<ResourceInfo, Streak>();
	public Dictionary<ResourceInfo, int> thisFrameStreaks = new Dictionary<ResourceInfo, int>();

	public void OnCollectResource(ResourceInfo info, int quantity)
	{
		if (thisFrameStreaks.ContainsKey(info))
		{
			thisFrameStreaks[info] += quantity;
		}
		else
		{
			thisFrameStreaks[info] = quantity;
		}
	}

	public void RefreshStreaks()
	{
		foreach (KeyValuePair<ResourceInfo, int> activeStreak in thisFrameStreaks)
		{
			if (activeStreaks.ContainsKey(activeStreak.Key))
			{
				activeStreaks[activeStreak.Key].quantity += activeStreak.Value;
				// Holds an expiry, not a change time: with streakDuration 2 and unscaled time 10,
				// the streak is zeroed on the first refresh at or after 12.
				activeStreaks[activeStreak.Key].timeLastChanged = Time.unscaledTime + streakDuration;
			}
			else
			{
				activeStreaks[activeStreak.Key] = new Streak()
				{
					info = activeStreak.Key,
					quantity = activeStreak.Value,
					timeLastChanged = Time.unscaledTime + streakDuration
				};
			}
		}

		foreach (KeyValuePair<ResourceInfo, Streak> streak in activeStreaks)
		{
			if (streak.Value.timeLastChanged <= Time.unscaledTime)
			{
				streak.Value.quantity = 0;
			}
		}

		thisFrameStreaks.Clear();
	}

	// Data for drawing onscreen when collecting resources
	public class Streak
	{
		public ResourceInfo info;
		public int quantity;
		public float timeLastChanged;
	}
}
