/*
 * Holds prop instances grouped by chunk, each tagged with its index inside the chunk. It answers
 * box queries over their spawn positions by scanning every chunk.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PropStreaming
{
	public struct PropInstanceVoxelLookup
	{
		public Dictionary<int, List<InstanceLookup>>[] _tempDicts;
		public InstanceLookupPlusIndex[][] chunkBasedData;

		public bool hasInit;
		public bool hasExported;

		public int xNum;
		public int yNum;
		public int zNum;
		public int startingChunk;

		public const ushort INVALID_INDEX = 65535;

		public bool isSurfaceFrills;

		public static PropInstanceVoxelLookup instance;

		public HashSet<InstanceLookup> GetInstancesInRange(Vector3Int min, Vector3Int max)
		{
			var found = new HashSet<InstanceLookup>();
			if (chunkBasedData == null)
			{
				return found;
			}
			for (int c = 0; c < chunkBasedData.Length; c++)
			{
				if (chunkBasedData[c] == null)
				{
					continue;
				}
				for (int i = 0; i < chunkBasedData[c].Length; i++)
				{
					Vector3 pos = chunkBasedData[c][i].lookup.spawnData.position;
					// Integer bounds are inclusive on whole voxels: min 0 and max 2 accept
					// positions from 0 up to but not including 3, so 2.9 is found and 3.0 is not.
					if (pos.x >= min.x && pos.y >= min.y && pos.z >= min.z && pos.x < max.x + 1 && pos.y < max.y + 1 && pos.z < max.z + 1)
					{
						found.Add(chunkBasedData[c][i].lookup);
					}
				}
			}
			return found;
		}

		public struct InstanceLookupPlusIndex
		{
			public InstanceLookup lookup;
			public ushort indexInChunk;
		}
	}
}
