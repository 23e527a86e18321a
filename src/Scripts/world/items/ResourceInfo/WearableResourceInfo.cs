/*
 * Resource marked with a wearable type, whose enum currently has one value, Suit.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WearableResourceInfo_", menuName = "Resources/Wearable Resource Info")]
public class WearableResourceInfo : ResourceInfo
{
    public enum WearableType
    {
        Suit,
    };
    
    public WearableType wearableType;
}
