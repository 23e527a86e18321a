using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Abstract class which declares interface for sub-modes 
/// (add, remove, flatten, tunnel, fill, sloped-tunnel) of the TerrainManipulator.
/// </summary>
[System.Serializable]
public abstract class TerrainManipulatorMode {
    /// <summary>
    /// Public so it serializes; other code should read currentProgress.
    /// </summary>
    public float _currentProgress;
    /// <summary>
    /// Dig progress normalized on 0-1 for the player dig progress bar.
    /// </summary>
    public float currentProgress { get { return _currentProgress; } }
    /// <summary>
    /// How many voxels to show on the HUD as hittable by the voxelcast logic.
    /// </summary>
    public abstract int numTargetVoxels { get; }

    [SerializeField] public Transform _aimingTransform;
    public Transform aimingTransform { get { return _aimingTransform; } }

    [SerializeField] public Transform _aimTarget;
    public Transform aimTarget { get { return _aimTarget; } }

    /// <summary>
    /// Radius, in voxel, to consider for voxelcast. For a 1-voxel wide line, this would be 0; 
    /// For a 2-voxel wide 2d square, this would be 1, for a 3-voxel wide 3d cube, this would be 1 (because the middle voxel + 1 in each direction = 3 total.
    /// </summary>
    public int range;
    public Vector3Int _currentDimensions;
    /// <summary>
    /// What are the permissible sizes for this adjusterMode type?
    /// For example, a line of length 1, a square of width 4 and a cube of width 3.
    /// </summary>
    public List<DimensionOption> dimensionsOptions;
    public Vector3Int currentDimensions { get { return _currentDimensions; } }
    /// <summary>
    /// Raw action duration without modification for gradual destruction.
    /// </summary>
    public float basePerVoxelActionDuration;
    /// <summary>
    /// This multiple, clamped to 1.5-4, for relative speed modification for gradual destruction. 
    /// For example, if Base Duration is set to 0.25, then LRB of 1.5 will destroy 1 voxel every 0.25 seconds,
    /// LRB of 4 will destroy 1 voxel in 0.125 seconds, LRB 2.5 results in 2 voxels in 0.25 seconds (half a second per voxel),
    /// LRB of 3.5 results in 2 voxels in 0.125 seconds (1/16th of a second per voxel).
    /// </summary>
    [Range(1.5f, 4f)]
    public float logarithmicReductionBase;


    public int totalVoxelHardness; // total hardness of all voxels touched.
    public int totalVoxelIntegrity; // total integrity of all voxels touched.

    // How quickly the gears will spin, a base value that is sometimes modified by the speed of the voxel action!
    public float gearSpeedMultiplier;
    public float gearIdleSpeed;
    public float gearInUseSpeed;
    public float gearDestroyingRockSpeed;

    public float gearBaseAcceleration;
    public float gearBaseDeceleration;

    /// <summary>
    /// Each sub-mode reports which Mode value it implements.
    /// </summary>
    public abstract TerrainManipulator.Mode type { get; }

    public abstract void OnUse(bool isShooting, TerrainManipulator parentObj) ;

    public abstract void OnStopUsing();

    public abstract void OnTurnOff();

    public abstract void OnTurnOn();

    public abstract void Refresh(bool isUsing, bool isOn);

    /// <summary>
    /// The default does nothing; sub-modes override it only when they need setup.
    /// </summary>
    public virtual void Setup() { }

    public TerrainManipulator parentObj;
    public bool rightActionCancelable;
    public bool shouldEnableRightAction;

    [System.Serializable]
    public class LockPlaneConfiguration {
        public Vector3 normal;
        public bool exists;
        public Vector3 up;
        public bool changeOnLockSize;

        /// <summary>
        /// Removes the normal's component from up. E.g. up (0,1,0) with normal (0,0,1) stays
        /// (0,1,0). If up is parallel to the normal, Unity's normalized gives the zero vector.
        /// </summary>
        public Vector3 GetPlaneUp(Vector3 planeNormal) {
            return Vector3.ProjectOnPlane(up, planeNormal).normalized;
        }

        public bool HasLockedPlane(Vector4 lockedPlane) {
            // Only the xyz normal is checked; w is ignored. A zero normal means no plane is
            // locked, even when exists is true.
            return exists && new Vector3(lockedPlane.x, lockedPlane.y, lockedPlane.z) != Vector3.zero;
        }
    }

    [System.Serializable]
    public class DimensionOption {
        public Vector3Int dimensions;
        public NamedSprite namedSprite;
    }
}
