/*
 * Exposes a scene-wide instance that asks a FullModelTree built over VoxelManager.instance for the
 * highest filled voxel at or below a position, down to height 0.
 */
using UnityEngine;

public class GroundBounds : MonoBehaviour {
    public struct GroundInfo {
        public bool transformed;
        public int highestPoint;
    }

    public const ushort bMask = 0xFF;
    public const ushort bMaskVal = 254;

    public static GroundBounds instance;

    public FullModelTree myFower;

    public void Awake() {
        instance = this;
        myFower = new FullModelTree( VoxelManager.instance );
    }

    public GroundInfo GetGroundInfo( Vector3 posn ) {
        GroundInfo info = new GroundInfo();
        info.transformed = myFower.TryGetTopmostCoordFromBelow( posn.RoundVector3IntFloor(), 0, out Vector3Int top );
        // When nothing is found, top is the converted input coordinate, so highestPoint is its y.
        info.highestPoint = top.y;
        return info;
    }
}
