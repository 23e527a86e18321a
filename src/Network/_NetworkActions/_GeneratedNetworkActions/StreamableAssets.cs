/*
 * Lazily created singleton holding scannable instance lookups and scan settings, including
 * artifact reward generation. GetArtifactLocations hands out the nearest artifacts in range and
 * removes them from the pool, so repeated calls return different locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StreamableAssets : MonoBehaviour
{
	public static StreamableAssets _instance;

	public static StreamableAssets Instance
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("StreamableAssets").AddComponent<StreamableAssets>();
			}
			return _instance;
		}
	}

	public HashSet<PropStreaming.InstanceLookup> scannableInstances = new HashSet<PropStreaming.InstanceLookup>();
	public ScanSettings scanSettings = new ScanSettings();

	[Serializable]
	public class ScanSettings
	{
		public ArtifactRewardGeneration artifactRewardGeneration = new ArtifactRewardGeneration();
		public int[] fragmentDistribution = new int[1];
		public float toleranceRadius;
	}

	[Serializable]
	public class ArtifactRewardGeneration
	{
		public int totalRewards;
		public float searchRadius;
		public List<IVoxel> artifactLocations = new List<IVoxel>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<IVoxel> GetArtifactLocations(Vector3 position)
		{
			// Squared distances avoid a square root. A radius of 10 keeps points within squared
			// distance 100, sorted nearest first and capped at totalRewards; a cap of 0 gives an
			// empty list.
			List<IVoxel> found = artifactLocations
				.Where(v => (v.center - position).sqrMagnitude <= searchRadius * searchRadius)
				.OrderBy(v => (v.center - position).sqrMagnitude)
				.Take(totalRewards)
				.ToList();
			foreach (IVoxel voxel in found)
			{
				// The query was turned into a list first, so removing items here does not change
				// the list while it is being enumerated.
				artifactLocations.Remove(voxel);
			}
			return found;
		}
	}
}
