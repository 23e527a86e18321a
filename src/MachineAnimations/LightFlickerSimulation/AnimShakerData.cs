/*
 * Shakes a transform's or matrix's rotation around a stored base rotation, using Easing.Normal
 * samples taken at a time counter. Each animation owns one float, the counter, and two bools, on
 * and needs-refresh, placed in shared state arrays by SetupCounts. While on, RunAnim rotates the
 * transform and moves the counter on by dt times speed. While off, it restores the base rotation
 * and zeroes the counter. The RefreshAnim overloads apply the pose for the current counter once
 * and clear the needs-refresh flag.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	/// <summary>
	/// Layout of one shaker's slots in the shared arrays; AnimShakerData.Reset writes the same
	/// slots directly.
	/// </summary>
	public struct ShakerAnimState
	{
		public const int NUM_FLOATS = 1;
		public const int NUM_BOOLS = 2;

		//assert accessor.Length >= NUM_FLOATS

		public float curCyclePos; //most recently computed value of current cycle time

		public bool wasOn;
		public bool needsRefresh;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Reset(ref float[] floatData, ref bool[] boolData, in int floatIndex, in int boolIndex)
		{
			floatData[floatIndex + 0] = 0.0f;

			boolData[boolIndex + 0] = false; //is on
			boolData[boolIndex + 1] = false; //needs refresh
		}
	}

	[Serializable]
	public class AnimShakerData : IAnimImplementation
	{
		public Transform xfm;

		//Runtime turns these into a Matrix array and sets this as an index rathe than grabbing from the transform array
		[SerializeField]
		public int matrixIndex;

		[SerializeField]
		public Vector3 baseScale;

		[SerializeField]
		public Vector3 translationStrength;
		[SerializeField]
		public Vector3 rotationStrength;

		[Min(0.0000001f)]
		[SerializeField]
		public float speed;

		[SerializeField]
		public Vector3 positionStart;
		[SerializeField]
		public Vector3 rotationStart;

		[HideInInspector, Min(0)]
		public int randomSeed;
		[HideInInspector]
		public CurveAxes animatedAxes;
		[HideInInspector]
		public bool animatedRotation;

		[HideInInspector]
		public int floatIndex;
		[HideInInspector]
		public int boolIndex;

		/// <summary>
		/// Base rotation that every shake is multiplied onto; ResetRotationFromEuler sets it.
		/// </summary>
		public Quaternion originalRotation;

		/// <summary>
		/// Per-axis offsets added to randomSeed so each axis samples a different point of
		/// Easing.Normal; the x, y and z samples are also spread apart by +0, +1000 and +2000.
		/// </summary>
		public float translationXSeedOffset;
		public float translationYSeedOffset;
		public float translationZSeedOffset;
		public float rotationXSeedOffset;
		public float rotationYSeedOffset;
		public float rotationZSeedOffset;

		public bool isValid;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetRotationFromEuler()
		{
			// Must run before shaking so that originalRotation holds the rotationStart pose.
			xfm.localRotation = Quaternion.Euler(rotationStart);
			originalRotation = xfm.localRotation;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValid()
		{
			return isValid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckIsValid()
		{
			// A valid shaker needs a target (a transform or a positive matrix index), some nonzero
			// strength and a positive speed.
			isValid = (xfm != null || matrixIndex > 0)
				  && (translationStrength.sqrMagnitude + rotationStrength.sqrMagnitude) > 0.0f
				  && speed > 0.0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupCounts(ref int floatCount, ref int boolCount)
		{
			floatIndex = floatCount;
			floatCount += ShakerAnimState.NUM_FLOATS;

			boolIndex = boolCount;
			boolCount += ShakerAnimState.NUM_BOOLS;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
		{
			floatData[floatIndex] = 0.0f;

			boolData[boolIndex] = false; //is on
			// Needs-refresh is raised only when the animation starts off.
			boolData[boolIndex + 1] = !isOn; //needs refresh
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunAnim(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
		{
			if (floatIndex + ShakerAnimState.NUM_FLOATS > floatData.Length || boolIndex + ShakerAnimState.NUM_BOOLS > boolData.Length)
			{
				Debug.LogError("Cannot run anim; bad index for state data");
				return;
			}

			if (isOn)
			{
				if (xfm != null)
				{
					// A negative counter is replaced by a random start between 0 and 1000.
					if (floatData[floatIndex] < 0)
						floatData[floatIndex] = UnityEngine.Random.value * 1000;

					// Sampled from the counter before this step's advance, so the first call after
					// Reset uses 0.
					xfm.localRotation = originalRotation * Quaternion.Euler(
						Easing.Normal(randomSeed + translationXSeedOffset + floatData[floatIndex]) * translationStrength.x,
						Easing.Normal(randomSeed + translationYSeedOffset + 1000 + floatData[floatIndex]) * translationStrength.y,
						Easing.Normal(randomSeed + translationZSeedOffset + 2000 + floatData[floatIndex]) * translationStrength.z);
				}

				// Example: dt 0.02 and speed 5 move the counter by 0.1 per call.
				floatData[floatIndex] += dt * speed;
			}
			else
			{
				if (xfm != null)
				{
					//no rotation when off
					xfm.localRotation = originalRotation;
				}

				// Zeroing means the next switch-on starts from the same point rather than
				// resuming.
				floatData[floatIndex] = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref float[] floatData, ref bool[] boolData)
		{
			if (xfm != null)
			{
				// Starting from the base rotation keeps the shake from stacking on the previous
				// frame's pose.
				xfm.localRotation = originalRotation;
				xfm //Value must be a normalized quaternion
				.localRotation *= Quaternion.Euler(
					Easing.Normal(randomSeed + translationXSeedOffset + floatData[floatIndex]) * translationStrength.x, 
					Easing.Normal(randomSeed + translationYSeedOffset + 1000 + floatData[floatIndex]) * translationStrength.y, 
					Easing.Normal(randomSeed + translationZSeedOffset + 2000 + floatData[floatIndex]) * translationStrength.z);
			}
			boolData[boolIndex + 1] = false; //only needed once
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref MachineMatrices.MachineMatrixData worldMatrices, ref float[] floatData, ref bool[] boolData)
		{
			Vector3 rot = new Vector3(
				Easing.Normal(randomSeed + translationXSeedOffset + floatData[floatIndex]) * translationStrength.x,
				Easing.Normal(randomSeed + translationYSeedOffset + 1000 + floatData[floatIndex]) * translationStrength.y,
				Easing.Normal(randomSeed + translationZSeedOffset + 2000 + floatData[floatIndex]) * translationStrength.z);
			// Keeps the matrix's current position but rebuilds rotation and scale, with baseScale
			// replacing whatever scale the matrix had.
			worldMatrices.matrices[matrixIndex].SetTRS(worldMatrices.matrices[matrixIndex].GetPosition(), originalRotation * Quaternion.Euler(rot), baseScale);

			boolData[boolIndex + 1] = false; //only needed once
		}
	}
}
