using UnityEngine;

[System.Serializable]
public class GrayedOutInventoryItem
{
    [SerializeField] public InventoryResourceSlotUI slot;
    public ResourceInfo intendedResource;
    public void Set(bool overrideResource = false, ResourceInfo grayedOutResource = null)
    {
        
    }
}
