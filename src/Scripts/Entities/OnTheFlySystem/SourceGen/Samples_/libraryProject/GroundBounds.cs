using UnityEngine;

public class GroundBounds : MonoBehaviour
{
    public struct GroundInfo
    {
        public bool transformed;
        public int highestPoint;
    }

    public const ushort bMask = 0xFF;
    public const ushort bMaskVal = 254;

    public static GroundBounds instance;

    public FullModelTree myFower = new FullModelTree();

    public void Awake()
    {
        instance = this;
    }

    public GroundInfo GetGroundInfo(Vector3 posn)
    {
        Vector3Int top = Vector3Int.FloorToInt(posn);
        top.y = VoxelManager.instance.worldSizeInChunks.y * VoxelManager.VoxelChunkSize - 1;
        GroundInfo info = new GroundInfo();
        info.transformed = myFower.TryGetTopmostCoordFromBelow(top, 0, out Vector3Int highest);
        info.highestPoint = highest.y;
        return info;
    }
}
