/*
 * Handles the first scan of a prop instance: rewards are generated, the instance is recorded as
 * discovered, and the save marks it scanned. A repeat scan does nothing. ProcessOnClient discards
 * the reward list.
 */
using System;
using System.Collections.Generic;
using FMOD;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using RFLib.Extensions;
using System.Runtime.CompilerServices;

[System.Serializable]
public class ScanInfo : NetworkActionInfo
{
	public PropStreaming.InstanceLookup lookup;
	public string instigatingPlayerNetworkID;
	public int unlockId = -1;
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ProcessOnClient()
	{
		List<FragmentReward> obj;
		this.ScanFragment(out obj, this.instigatingPlayerNetworkID);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ScanFragment(out List<FragmentReward> rewards, string instigatingPlayer)
	{
		StreamableAssets instance = StreamableAssets.Instance;
		bool flag = this.lookup.IsInstanceDiscovered(instance.scannableInstances);
		float minFragmentDistance = 0f;
		float probMultiplierPerMeter = 50f;
		GameApplication instance2 = GameApplication.instance;
		rewards = new List<FragmentReward>();
		if (!flag)
		{
			// Artifact placement runs between copying and restoring the terrain for rewards, so
			// the two calls must stay paired around it.
			FragmentDistribution.CopyTerrainForRewards();
			int num = instance.scanSettings.artifactRewardGeneration.totalRewards;
			List<IVoxel> artifactLocations = instance.scanSettings.artifactRewardGeneration.GetArtifactLocations(this.lookup.spawnData.position);

			// Rewards beyond the available locations get no fixed spot: with totalRewards 5 and 3
			// locations, there are 3 placed rewards plus 2 unplaced. More locations than the total
			// give a negative remainder and no extras, but every location still gets a reward.
			int num2 = num - artifactLocations.Count;
			foreach (IVoxel voxel in artifactLocations)
			{
				rewards.Add(FragmentReward.ArtifactConfigurableWithMinDist(instigatingPlayer, voxel.center, minFragmentDistance, probMultiplierPerMeter));
			}

			// if we still have more rewards - it means the quest run out of locations spawn all
			if (num2 > 0)
			{
				for (int i = 0; i < num2; i++)
				{
					rewards.Add(FragmentReward.ArtifactConfigurableWithMinDist(instigatingPlayer));
				}
			}
			FragmentDistribution.RestoreTerrainFromRewards();
			// Adds fragments near the instance, counted by the fragmentDistribution entry for the
			// instance's size.
			int num3 = instance.scanSettings.fragmentDistribution[this.lookup.size];
			for (int j = 0; j < num3; j++)
			{
				rewards.Add(FragmentReward.ArtifactNear(instigatingPlayer, this.lookup.spawnData.position, instance.scanSettings.toleranceRadius));
			}
			instance.scannableInstances.Add(this.lookup);
			SaveState.instance.MarkItemScanned(this.lookup, false);
		}
		// Returns false in every case.
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return string.Format("{0} at {1}", this.lookup.index, this.lookup.spawnData.position);
	}
}
