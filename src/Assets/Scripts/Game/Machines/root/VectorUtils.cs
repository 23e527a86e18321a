/*
 * Static vector and rotation helpers for grid building. They convert float vectors to integer
 * cells by rounding, ceiling or floor, build quarter-turn yaw rotations, rotate points about a
 * pivot, sample mesh vertices into voxels, and clamp directions or rotations to an angle limit.
 * Most are extension methods on Vector3, Vector3Int, Vector2, float or Quaternion.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class VectorUtils {
	public static readonly Vector3Int FORWARD = new Vector3Int(0, 0, 1);

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Quaternion AngleTimesQuaternion(int rotationIndex) {
		// Each index step adds 90 degrees about Y; index 5 gives 450 degrees, which is the same
		// rotation as index 1.
		return Quaternion.Euler(0f, 90f * rotationIndex, 0f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3Int V3ToV3Int(Vector3 v) {
		// Mathf.RoundToInt rounds halves to even, so 0.5 becomes 0 and 1.5 becomes 2.
		return new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Quaternion DirectionRotatedByZAxisQuaternion(this Vector3Int direction) {
		// Faces the given direction, with world up as the up vector.
		return Quaternion.LookRotation(direction);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3Int ToVector3IntCeil(this Vector3 v) {
		// Ceiling on each axis: (1.2, -1.2, 2) becomes (2, -1, 2).
		return new Vector3Int(Mathf.CeilToInt(v.x), Mathf.CeilToInt(v.y), Mathf.CeilToInt(v.z));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3 RotateAroundPivot(this Vector3 point, Vector3 pivot, Quaternion rotation) {
		// Moves the point into pivot space, rotates it, then moves it back.
		return rotation * (point - pivot) + pivot;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static float RandomInRange(this Vector2 range) {
		// Float Random.Range, with x as the minimum and y as the maximum.
		return Random.Range(range.x, range.y);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3Int RoundVector3IntFloor(this Vector3 v) {
		// Floor on each axis: -0.5 maps to -1, where a plain cast would give 0.
		return new Vector3Int(Mathf.FloorToInt(v.x), Mathf.FloorToInt(v.y), Mathf.FloorToInt(v.z));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Vector3[] ToVector3Arr(this HashSet<Vector3Int> coords) {
		// The array is sized to the set's count and filled in the set's enumeration order.
		var result = new Vector3[coords.Count];
		int i = 0;
		foreach (var coord in coords) {
			result[i++] = coord;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static HashSet<Vector3Int> GetVoxelsForRenderer(this Mesh mesh, float radius) {
		var voxels = new HashSet<Vector3Int>();
		foreach (var vertex in mesh.vertices) {
			// Only vertices within radius of the mesh origin count, each floored to a cell;
			// duplicates collapse in the set, so many vertices can share one voxel.
			if (vertex.magnitude <= radius) {
				voxels.Add(vertex.RoundVector3IntFloor());
			}
		}
		return voxels;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ClosestPointDir(this float maxAngle, Vector3 dir, Vector3 referenceDir, Vector3 point, Vector3 offset, out Vector3 outPos, out Vector3 outDir) {
		// Turns from referenceDir toward dir by at most maxAngle degrees, then keeps dir's length;
		// offset moves only the position and never the direction.
		Quaternion limited = Quaternion.RotateTowards(Quaternion.LookRotation(referenceDir), Quaternion.LookRotation(dir), maxAngle);
		outDir = limited * Vector3.forward * dir.magnitude;
		outPos = point + offset;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ClosestPointDir(this Vector3 point, Vector3 originA, Vector3 dirA, Vector3 originB, Vector3 dirB, out Vector3 closestA, out Vector3 outDirA, out Vector3 closestB, out Vector3 outDirB) {
		// Projects point onto each line using t = dot(point - origin, dir) / |dir|^2; origin 0,
		// dir (2,0,0) and point (3,1,0) give t 0.75 and closest (3,0,0). A zero direction returns
		// the origin.
		closestA = dirA.sqrMagnitude > 0f ? originA + dirA * (Vector3.Dot(point - originA, dirA) / dirA.sqrMagnitude) : originA;
		closestB = dirB.sqrMagnitude > 0f ? originB + dirB * (Vector3.Dot(point - originB, dirB) / dirB.sqrMagnitude) : originB;
		outDirA = dirA;
		outDirB = dirB;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void ClosestRotationTo(this Quaternion rotation, Quaternion target, float maxAngle, out Quaternion result) {
		// Starts at target and turns toward rotation by at most maxAngle degrees, so the result
		// never lies more than maxAngle from target.
		result = Quaternion.RotateTowards(target, rotation, maxAngle);
	}
}
