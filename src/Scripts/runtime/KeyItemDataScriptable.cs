using UnityEngine;

/// <summary>
/// Asset with a key item's display name and icon.
/// </summary>
public class KeyItemData : UniqueIdScriptableObject {
    public string displayName; //title of the card
    public Sprite icon;

}
