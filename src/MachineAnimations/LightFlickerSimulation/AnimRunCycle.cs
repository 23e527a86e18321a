using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	//Runs a looping animation as long as "isOn" is true
	//ramp up and windDown make animation turn on and off gradually, respectively

	public struct CycleAnimState
	{
		/// <summary>
		/// State layout: floats are [cycle time, transition], bools are [wasOn].
		/// </summary>
		public const int NUM_FLOATS = 2;
		public const int NUM_BOOLS = 1;

		//assert accessor.Length >= NUM_FLOATS

		public float curCyclePos;
		public float curTransitionTime;

		public bool wasOn;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Reset(ref float[] floatData, ref bool[] boolData, in int floatIndex, in int boolIndex, float initialCyclePos = 0.0f, float cycleTime = 0.0f)
		{
			// initialCyclePos is a 0 to 1 fraction stored as time. For example, 0.25 with a
			// cycleTime of 4 stores 1.
			floatData[floatIndex + 0] = initialCyclePos * cycleTime; //current cycle time
			floatData[floatIndex + 1] = 0.0f; //time we've spent transitioning on or off
											  // ^ triggers a switch to infinite transition when it exceeds trans. time
											  // ^ is negative when we've undergone the wind down.

			boolData[boolIndex + 0] = false; //was on
		}
	}

	[Serializable]
	public abstract class BaseAnimData
	{
		public LoopType loop;

		[Min(0.0001f)]
		public float cycleTime = 1.0f; //easier to set this to 1 when exporting/previewing
		[Range(0, 1.0f)]
		public float initialCyclePos;

		public TransitionType transitionType;
		[Min(0)] 
		public float rampUpDuration = 0.0f; //for TransitionType.RampUp
		[Min(0.000000001f)]
		public float windDownDuration = 1.0f;

		public bool isValid;

		[HideInInspector]
		public int floatIndex;
		[HideInInspector]
		public int boolIndex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetValues(in float[] floatData, in bool[] boolData, out float curCyclePos, out float curTransitionTime, out bool wasOn)
		{
			curCyclePos = floatData[floatIndex];
			curTransitionTime = floatData[floatIndex + 1];
			wasOn = boolData[boolIndex];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValid()
		{
			return isValid;
		}

		/// <summary>
		/// Claims the next consecutive slots. For example, counts of (4, 2) give floatIndex 4 and
		/// boolIndex 2, then (6, 3). Call order must stay the same for the indices to remain
		/// stable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetupCounts(ref int floatCount, ref int boolCount)
		{
			floatIndex = floatCount;
			floatCount += CycleAnimState.NUM_FLOATS;

			boolIndex = boolCount;
			boolCount += CycleAnimState.NUM_BOOLS;
		}

		public abstract void CheckIsValid();

		//This should happen when switching between "situations"
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
		{
			CycleAnimState.Reset(ref floatData, ref boolData, floatIndex, boolIndex, initialCyclePos, cycleTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateCycles(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
		{
			if (floatIndex + CycleAnimState.NUM_FLOATS > floatData.Length || boolIndex + CycleAnimState.NUM_BOOLS > boolData.Length)
			{
				Debug.LogError("Cannot run anim; bad index for state data");
				return;
			}

			bool wasOn = boolData[boolIndex];
			
			// An invalid animation is treated as off.
			bool m_isOn = isOn && this.isValid;
			boolData[boolIndex + 0] = m_isOn; 

			// A loop type other than Infinite is passed as the finite flag.
			transitionType.Update
				(this, dt, loop != LoopType.Infinite,
			 m_isOn, ref wasOn, ref floatData[floatIndex], ref floatData[floatIndex + 1]);
			// wasOn is a local copy. The stored flag is always m_isOn, whatever Update does to it.
			boolData[boolIndex + 0] = m_isOn;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected float GetTransitionInValue(ref float[] floatData)
		{
			return floatData[floatIndex + 1];
		}
	}
}
