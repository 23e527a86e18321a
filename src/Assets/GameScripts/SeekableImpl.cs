/*
 * IsOre checks whether any available ore has the given unique id. GetDstrEntryIds returns the
 * positions of every prefab entry that shares the given entry's asset id. For example, asset ids
 * [4, 7, 4] with an entry of asset id 4 give [0, 2].
 */
using System.Collections.Generic;

public static class SeekableImpl
{
    public static bool IsOre(int assetId)
    {
        return GameDefines.GetAvailableOres().Exists(ore => ore.uniqueId == assetId);
    }

    public static List<int> GetDstrEntryIds(PropManager propManager, PropManager.PrefabEntry prefabEntry)
    {
        List<int> ids = new List<int>();
        for (int i = 0; i < propManager.prefabEntries.Count; i++)
        {
            if (propManager.prefabEntries[i].assetId == prefabEntry.assetId)
            {
                // The list position is stored, not the asset id.
                ids.Add(i);
            }
        }
        return ids;
    }
}
