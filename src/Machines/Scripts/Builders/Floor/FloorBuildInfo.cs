/*
 * Describes a floor build as two inclusive voxel corners plus a rotation value, and derives from
 * them the box of tiles to fill. The corners may come in any order: GetDimensions takes absolute
 * differences and GetAxisBoundsPoints takes min and max, so the tile count and the per-axis ranges
 * do not depend on which corner is larger.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public class FloorBuildInfo : MultiBuildInfo
{
    public override BuilderInfo.BuilderType builderType { [MethodImpl(MethodImplOptions.NoInlining)] get { return BuilderInfo.BuilderType.FloorBuilder; } }
	public Vector3Int startCorner;

	[Tooltip("The corner opposite to the starting corner")]
	public Vector3Int endCorner;

	[Tooltip("Rotation envokes flipping pairs of dimensions. XY to YX, XZ to ZX, YZ to ZY.")]
	public int rotation;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkBuildInfo Clone()
	{
		FloorBuildInfo result = new FloorBuildInfo();
		DataClone(result);
		result.startCorner = startCorner;
		result.endCorner = endCorner;
		result.rotation = rotation;

		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return "FloorBuildInfo{" +
			"startCorner: " + startCorner +
			"endCorner: " + endCorner +
			"rotation: " + rotation +
			"buildInfo: " + base.ToString() +
			"}";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetQuantityToBuild()
	{
		// Counts every voxel in the inclusive box; corners (0,0,0) and (2,0,-1) give bounds
		// (2,0,-1), dimensions 3x1x2 and 6 tiles.
		return ((GetDimensions().x) * (GetDimensions().y) * (GetDimensions().z));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3Int GetBounds()
	{
		return endCorner - startCorner;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3Int GetDimensions()
	{
		Vector3Int bounds = GetBounds();
		return new Vector3Int(Mathf.Abs(bounds.x) + 1, Mathf.Abs(bounds.y) + 1, Mathf.Abs(bounds.z) + 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector2Int GetAxisBoundsPoints(int axis)
	{
		// axis is a Vector3Int index from 0 to 2 (x, y, z), and any other value throws; the result
		// holds (min, max) for that axis.
		return new Vector2Int(Mathf.Min(startCorner[axis], endCorner[axis]), Mathf.Max(startCorner[axis], endCorner[axis]));
	}
}
