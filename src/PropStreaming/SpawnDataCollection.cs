/*
 * Asset that holds a display name and a list of spawn records.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PropStreaming
{
	public class SpawnDataCollection : ScriptableObject
	{
		public string displayName;
		public List<SpawnData> data = new List<SpawnData>();
	}
}
