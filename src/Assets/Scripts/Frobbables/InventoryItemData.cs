/// <summary>
/// Multiplayer description of an inventory item: its server inventory link, index, prefab type,
/// dimensions, rotation and random data.
/// </summary>
public static class InventoryItemData
{
    public struct MultiplayerData
    {
        public int serverLinkedInventoryId;
        public int index;
        public int prefabType;
        public float scale;
        public float width;
        public float length;
        public float height;
        public float rotation;
        public float randomData;
    }
}
