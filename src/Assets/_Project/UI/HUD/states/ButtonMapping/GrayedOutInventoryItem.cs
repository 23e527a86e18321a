/*
 * Links an inventory slot widget to the resource it is meant to hold and grays it out according to
 * a table of remaining costs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GrayedOutInventoryItem
{
    [SerializeField] public InventoryResourceSlotUI slot;
    public ResourceInfo intendedResource;
    public void Set(bool overrideResource = false, ResourceInfo grayedOutResource = null)
    {
        
    }

    public void UpdateGrayedOut(Dictionary<ResourceInfo, int> costs)
    {
        // True only when intendedResource is set and costs lists it with a positive count: a count
        // of 3 gives true, while 0 or a missing key gives false.
        bool stillNeeded = intendedResource != null && costs.TryGetValue(intendedResource, out int count) && count > 0;
        Set(stillNeeded, intendedResource);
    }
}
