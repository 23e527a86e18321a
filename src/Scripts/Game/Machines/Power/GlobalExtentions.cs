/*
 * Vector3 extensions for rotating a vector and for turning its X and Z into floored grid
 * coordinates.
 */
using UnityEngine;

namespace FENVENIX_GlobalExtentions
{
	public static class GlobalExtentions
	{
		public static Vector3 ApplyRotationToVector(this Vector3 vector, Quaternion rotation)
		{
			return rotation * vector;
		}

		public static bool TryGetCoords(this Vector3 vector, out Vector2Int coords)
		{
			coords = new Vector2Int(Mathf.FloorToInt(vector.x), Mathf.FloorToInt(vector.z));
			// coords is set even for NaN input; only the return value reports whether it is
			// usable.
			return !float.IsNaN(vector.x) && !float.IsNaN(vector.z);
		}
	}
}
