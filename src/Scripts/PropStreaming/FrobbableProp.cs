/*
 * Per-prop streaming state: transform, an optional instance lookup, packed data, map and layer
 * indices, stream and sim ids, difficulty, and the next scheduled time in seconds.
 */
using UnityEngine;

namespace PropStreaming
{
	public class FrobbableProp
	{
		public bool isStreamerControlled;
		public Quaternion rotation;
		public Vector3 position;
		public InstanceLookup? lookup;
		public int frobbableIndex;
		public StreamableData packedData;
		public int mapIndex;
		public float currentDifficulty;
		public int currentLayer;
		public StreamID streamID;
		public int simID;
		public double nextTimeInSeconds;
	}
}
