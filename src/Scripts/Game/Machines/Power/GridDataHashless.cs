/*
 * Grid helpers: distance as the largest axis gap, rounded to an int; rotation about an anchor in
 * 90-degree Y steps; and a direction vector from a step count.
 */
using UnityEngine;

public static class GridDataHashless
{
	public static int GridDistance(Vector3 a, Vector3 b)
	{
		Vector3 d = a - b;
		return Mathf.RoundToInt(Mathf.Max(Mathf.Abs(d.x), Mathf.Max(Mathf.Abs(d.y), Mathf.Abs(d.z))));
	}

	public static Vector3 RotatePos(Vector3 pos, Vector3 anchor, int amount)
	{
		return anchor + Quaternion.Euler(0, 90 * amount, 0) * (pos - anchor);
	}

	public static Vector3 BuilderInfoToCoordsDir(int dir, BuilderInfo type)
	{
		// Each step turns forward 90 degrees about Y: dir 1 gives +X and dir 2 gives -Z.
		return Quaternion.Euler(0, 90 * dir, 0) * Vector3.forward;
	}
}
