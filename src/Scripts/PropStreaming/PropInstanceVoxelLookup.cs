using System.Collections.Generic;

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

		public struct InstanceLookupPlusIndex
		{
			public InstanceLookup lookup;
			public ushort indexInChunk;
		}
	}
}
