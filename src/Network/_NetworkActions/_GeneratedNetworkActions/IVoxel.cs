using UnityEngine;

/// <summary>
/// Contract for voxels that expose a center point.
/// </summary>
public interface IVoxel
{
	Vector3 center { get; }
}
