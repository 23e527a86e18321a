/*
 * A lazily created singleton holding prefab entries and a map from coordinate to spawn.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropManager : MonoBehaviour
{
    public class PrefabEntry
    {
        public int assetId;
    }

    public static PropManager _instance;

    public static PropManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("PropManager").AddComponent<PropManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// SeekableImpl.GetDstrEntryIds reports positions in this list, so reordering it changes those
    /// ids.
    /// </summary>
    public List<PrefabEntry> prefabEntries = new List<PrefabEntry>();
    public Dictionary<Vector3Int, OreSeekable> spawnsByCoord = new Dictionary<Vector3Int, OreSeekable>();

    public OreSeekable GetSpawnFromCoord(Vector3Int coord)
    {
        // Returns null instead of throwing when no spawn is registered at the coordinate.
        return spawnsByCoord.TryGetValue(coord, out OreSeekable spawn) ? spawn : null;
    }
}
