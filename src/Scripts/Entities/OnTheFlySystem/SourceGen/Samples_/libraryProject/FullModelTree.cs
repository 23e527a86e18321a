/*
 * Wraps a VoxelManager to read voxel values and to scan one column for non-zero voxels, either
 * upward to a height limit or downward to a floor.
 */
using UnityEngine;

public class FullModelTree {
    public VoxelManager voxels;

    public FullModelTree( VoxelManager voxels ) {
        this.voxels = voxels;
    }

    public byte GetValue( Vector3Int coord ) {
        return voxels.GetVoxel( coord );
    }

    public ushort GetBits( Vector3Int coord ) {
        return GetValue( coord );
    }

    public bool TryGetTopmostCoordAbove( Vector3Int coord, int maxHeight, out Vector3Int topmost ) {
        topmost = coord;
        bool found = false;
        // Scans the whole range and keeps the last hit, so it finds the highest non-zero voxel
        // from coord.y to maxHeight inclusive. topmost stays at coord when nothing is found.
        for ( int y = coord.y; y <= maxHeight; y++ ) {
            var posn = new Vector3Int( coord.x, y, coord.z );
            if ( GetValue( posn ) != 0 ) {
                topmost = posn;
                found = true;
            }
        }
        return found;
    }

    public bool TryGetTopmostCoordFromBelow( Vector3Int coord, int minHeight, out Vector3Int topmost ) {
        // Returns at the first non-zero voxel going down, which is the highest filled cell at or
        // below coord.
        for ( int y = coord.y; y >= minHeight; y-- ) {
            topmost = new Vector3Int( coord.x, y, coord.z );
            if ( GetValue( topmost ) != 0 ) {
                return true;
            }
        }
        topmost = coord;
        return false;
    }
}
