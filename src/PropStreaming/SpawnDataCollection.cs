using UnityEngine;

namespace PropStreaming
{
	public class SpawnDataCollection : ScriptableObject
	{
		public string displayName;
	}
}
