/*
 * Lazily created singleton that holds resource zone data for each system index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceDatabase : MonoBehaviour
{
    public static ResourceDatabase _instance;

    public static ResourceDatabase Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("ResourceDatabase").AddComponent<ResourceDatabase>();
            }
            return _instance;
        }
    }

    public List<OtherKnownResourcesInSystemData> resourceZoneData = new List<OtherKnownResourcesInSystemData>();

    public OtherKnownResourcesInSystemData GetResourceZoneData(int systemIndex)
    {
        // Pads the list with new entries up to the index, so any non-negative index returns an
        // entry. With 2 entries, index 4 adds three entries and returns the last one.
        while (resourceZoneData.Count <= systemIndex)
        {
            resourceZoneData.Add(new OtherKnownResourcesInSystemData());
        }
        return resourceZoneData[systemIndex];
    }
}
