using UnityEngine;

namespace FENVENIX_GlobalExtentions
{
	public static class GlobalExtentions
	{
		public static Vector3 ApplyRotationToVector(this Vector3 vector, Quaternion rotation)
		{
			return rotation * vector;
		}
	}
}
