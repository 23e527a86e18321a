/*
 * Gives lazy access to the voxel settings object. The object holds the voxel world component, the
 * transform used as the parent of world children, and nested flags for block map generation and
 * hole layer locking.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class VoxelSettings : MonoBehaviour
{
    public static VoxelSettings _instance;
    public bool autoRunTask;
    public Voxeland5.Voxeland _vlandComponent;
    public Transform worldChildrenHolder;
    public BlockMap mainBlockMap = new BlockMap();
    public VoxelLayers Voxels = new VoxelLayers();

    public class BlockMap
    {
        public bool isGenerated;
    }

    public class VoxelLayers
    {
        public HoleLayer holes = new HoleLayer();
    }

    public class HoleLayer
    {
        public bool locked;
    }

    public static VoxelSettings instance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("VoxelSettings").AddComponent<VoxelSettings>();
                // Only an instance created by this getter gets its own transform as
                // worldChildrenHolder; an instance set any other way keeps whatever it had.
                _instance.worldChildrenHolder = _instance.transform;
            }
            return _instance;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateInstantly(int x, int z, bool forceAll, int range)
    {
    }
}
