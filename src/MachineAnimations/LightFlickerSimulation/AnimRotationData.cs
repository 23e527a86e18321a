/*
 * Spins a transform, or an entry in a shared matrix array, about an axis. The accumulated angle
 * and a transition timer are kept in two slots of a shared float array claimed by SetupCounts.
 * While on, RunAnim adds an eased angle step each frame and grows the timer, which drives scale.
 * While off, the timer counts down until the anim invalidates itself. RefreshAnim re-applies the
 * stored angle and scale to either target.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	/// <summary>
	/// Slot layout: the accumulated angle in degrees, then the transition time; no bools are used.
	/// </summary>
	public struct RotationState
	{
		public const int NUM_FLOATS = 2;
		public const int NUM_BOOLS  = 0;

		//assert accessor.Length >= NUM_FLOATS

		public float curCyclePos;
		public float curTransitionTime;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Reset(ref float[] floatData, in int floatIndex)
		{
			floatData[floatIndex + 0] = 0.0f;
			floatData[floatIndex + 1] = 0.0f;
		}
	}

	[Serializable]
	public class AnimRotationData : IAnimImplementation
	{
		public Transform xfm;
		public Vector3 axis;
		[Min(0)]
		public float revsPerSec; 
		[Min(0)]
		public float transitionDuration; //for TransitionType.RampUp
		[Range(0, 1.0f)]
		public float initialCyclePos;

		[SerializeField]
		public int matrixIndex;

		[SerializeField]
		public Vector3 baseScale;

		[HideInInspector]
		public int floatIndex;
		[HideInInspector]
		public int boolIndex;

		public bool isValid;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValid()
		{
			return isValid;
		}

		private float TransitionRatio(float transitionTime)
		{
			// Example: transitionDuration 2 with transitionTime 0.5 gives 0.25. A zero duration
			// yields 1, which means full scale at once.
			return transitionDuration > 0.0f ? transitionTime / transitionDuration : 1.0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckIsValid()
		{
			// The axis must be longer than 0.01 (compared squared), and there must be either a
			// transform or a positive matrixIndex.
			isValid = axis.sqrMagnitude > (0.01f * 0.01f)
				  && (xfm != null || matrixIndex > 0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupCounts(ref int floatCount, ref int boolCount)
		{
			floatIndex = floatCount;
			floatCount += RotationState.NUM_FLOATS;

			boolIndex = boolCount;
			// NUM_BOOLS is zero, so boolIndex is recorded but no bool slot is claimed.
			boolCount += RotationState.NUM_BOOLS;
		}

		//This should happen when switching between "situations"
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
		{
			RotationState.Reset(ref floatData, floatIndex);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunAnim(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
		{
			if (floatIndex + RotationState.NUM_FLOATS > floatData.Length)
			{
				Debug.LogError("Cannot run anim; bad index for state data");
				return;
			}

			if (isOn)
			{
				// The raw step is 360·revsPerSec·dt degrees, e.g. 3.6 for 0.5 rev/s at dt 0.02,
				// shaped by Easing.Exponential of the transition time. The stored angle wraps into
				// [0, 360) via Mathf.Repeat, and the same step rotates the transform
				// incrementally.
				floatData[floatIndex] = Mathf.Repeat(floatData[floatIndex] + Easing.Exponential(floatData[floatIndex + 1], 0.0f, 360.0f * revsPerSec * dt), 360.0f);
				if (xfm != null)
				{
					xfm.localRotation = xfm.localRotation //Value must be a normalized quaternion
									  * Quaternion.AngleAxis(
											Easing.Exponential
											(floatData[floatIndex + 1],
												0.0f,
												360.0f * revsPerSec * dt),
											axis);
				}
			}

			//Transition time
			if (isOn)
			{
				floatData[floatIndex + 1] += dt;
			}
			else
			{
				// Once the timer falls below zero after switching off, the anim marks itself
				// invalid.
				floatData[floatIndex + 1] -= dt;

				if (floatData[floatIndex + 1] < 0.0f)
				{
					isValid = false;
				}
			}

			// Only an upper bound is applied here.
			floatData[floatIndex + 1] = Mathf.Min(floatData[floatIndex + 1], transitionDuration);//Transition can't go over transitionDuration

			if (xfm != null)
				xfm.localScale = baseScale * (Easing.SmoothMin(0.000000001f, TransitionRatio(floatData[floatIndex + 1])));

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref float[] floatData, ref bool[] boolData)
		{
			if (xfm == null)
				return;

			// Multiplies the stored absolute angle onto the current rotation rather than replacing
			// it.
			xfm.localRotation = xfm.localRotation //Value must be a normalized quaternion
							  * Quaternion.AngleAxis(floatData[floatIndex], axis);
			xfm.localScale = baseScale * (Easing.SmoothMin(TransitionRatio(floatData[floatIndex + 1]), 0.5f));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref MachineMatrices.MachineMatrixData worldMatrices, ref float[] floatData)
		{
			// Rebuilds the matrix, keeping its translation, rotating by the stored angle and
			// applying the transition-scaled baseScale.
			worldMatrices.matrices[matrixIndex].SetTRS(
				worldMatrices.matrices[matrixIndex].GetPosition(),
				worldMatrices.matrices[matrixIndex].rotation
				* Quaternion.AngleAxis(floatData[floatIndex], axis),
				baseScale * (Easing.SmoothMin(TransitionRatio(floatData[floatIndex + 1]), 0.5f)));
		}
	}
}
