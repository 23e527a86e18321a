/*
 * Animates one light's range, intensity and color from curves sampled at a cycle position held in
 * a shared float array. SetupCounts, inherited from BaseAnimData, gives this animation its
 * floatIndex and boolIndex slots, and Reset seeds them. While on, each RunAnim writes the sampled
 * values through MachineLightManager.light at the proxy offsets, then UpdateCycles advances the
 * state. The RefreshAnim overloads re-apply the saved state without advancing it, one through the
 * manager and one directly into a proxy array.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	[Serializable]
	public class AnimLightsData : BaseAnimData, IAnimImplementation
	{
		/// <summary>
		/// Index of the driven light in the manager and in proxy arrays; CheckIsValid requires it
		/// to be above 0.
		/// </summary>
		public int lightIndex;

		[SerializeField]
		public AnimationCurve intensityCurve;

		[SerializeField]
		public AnimationCurve rangeCurve;

		[SerializeField]
		public bool toggleLightOff;

		[SerializeField]
		public AnimationCurve redCurve;
		[SerializeField]
		public AnimationCurve greenCurve;
		[SerializeField]
		public AnimationCurve blueCurve;

		[SerializeField]
		public float baseIntensity;
		[SerializeField]
		public float baseRange;

		/// <summary>
		/// Flags that gate each channel; a channel whose flag is off is not written, so the light
		/// keeps its existing value for it.
		/// </summary>
		public bool hasRangeCurve;
		public bool hasIntensityCurve;

		/// <summary>
		/// Color is written when the x flag is set; any set axis counts toward validity.
		/// </summary>
		public CurveAxes colorCurves;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CheckIsValid()
		{
			// A valid animation needs a positive light index, a positive cycle time and at least
			// one animated channel.
			isValid = (lightIndex > 0)
				  && cycleTime > 0.0f
				  && (hasRangeCurve || hasIntensityCurve || colorCurves.ContainsTrue());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
		{
			CycleAnimState.Reset(ref floatData, ref boolData, floatIndex, boolIndex, initialCyclePos, cycleTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunAnim(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
		{
			// The state slice must fit inside the shared arrays; CycleAnimState uses two floats
			// and one bool per animation.
			if (floatIndex + CycleAnimState.NUM_FLOATS > floatData.Length || boolIndex + CycleAnimState.NUM_BOOLS > boolData.Length)
			{
				Debug.LogError("Cannot run anim; bad index for state data (light index = " + lightIndex +")");
				return;
			}

			// While off, nothing is written and the cycle state is not advanced.
			if (isOn)
			{
				// The second state float, used as a multiplier on range and intensity: a curve
				// value of 0.8, baseIntensity 5 and a transition value of 0.5 give 2.0.
				float transitionInValue = GetTransitionInValue(ref floatData);
				float curCyclePos;

				if (hasRangeCurve)
				{
					// Read before UpdateCycles runs, so this call shows the position reached by
					// the previous step.
					curCyclePos = floatData[floatIndex];
					float newRangeValue = rangeCurve.Evaluate(curCyclePos) * baseRange * transitionInValue;
					MachineLightManager.light.SetFloat(lightIndex, MachineLightProxy.RANGE_OFFSET, newRangeValue);
				}

				if (hasIntensityCurve)
				{
					curCyclePos = floatData[floatIndex];
					float newintensityValue = intensityCurve.Evaluate(curCyclePos) * baseIntensity * transitionInValue;
					MachineLightManager.light.SetFloat(lightIndex, MachineLightProxy.INTENSITY_OFFSET, newintensityValue);
				}

				Color newColor;
				if (colorCurves.x)
				{
					curCyclePos = floatData[floatIndex];
					newColor.r = redCurve.Evaluate(curCyclePos);
					newColor.g = greenCurve.Evaluate(curCyclePos);
					newColor.b = blueCurve.Evaluate(curCyclePos);
					// Alpha is fixed at 1; only the red, green and blue curves are sampled.
					newColor.a = 1f;

					MachineLightManager.light.SetColor(lightIndex, MachineLightProxy.COLOR_OFFSET, newColor);
				}

				//advance the cycle and transition times
				UpdateCycles(dt, isOn, ref floatData, ref boolData);
			}
		}

		/// <summary>
		/// Recomputes every enabled channel from the saved position and transition value and writes
		/// them through the manager, without advancing time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref float[] floatData, ref bool[] boolData)
		{
			float curCyclePos = 0.0f;
			//Get the current cyclePos
			float savedAnimCyclePos = floatData[floatIndex];
			float savedTransitionValue = floatData[floatIndex + 1];

			float curRange = 0;
			float curIntensity = 0;
			Color curColor = new Color();

			if (hasRangeCurve)
			{
				curCyclePos = savedAnimCyclePos;
				curRange = rangeCurve.Evaluate(curCyclePos) * baseRange * savedTransitionValue;
			}

			if (hasIntensityCurve)
			{
				curCyclePos = savedAnimCyclePos;
				curIntensity = intensityCurve.Evaluate(curCyclePos) * baseIntensity * savedTransitionValue;
			}

			if (colorCurves.ContainsTrue())
			{
				curCyclePos = savedAnimCyclePos;
			}

			if (colorCurves.x)
			{
				curColor.r = redCurve.Evaluate(curCyclePos);
				curColor.g = greenCurve.Evaluate(curCyclePos);
				curColor.b = blueCurve.Evaluate(curCyclePos);
				curColor.a = 1f;
			}

			if (hasRangeCurve)
				MachineLightManager.light.SetFloat(lightIndex, MachineLightProxy.RANGE_OFFSET, curRange);

			if (hasIntensityCurve)
				MachineLightManager.light.SetFloat(lightIndex, MachineLightProxy.INTENSITY_OFFSET, curIntensity);

			if (colorCurves.ContainsTrue())
				MachineLightManager.light.SetColor(lightIndex, MachineLightProxy.COLOR_OFFSET, curColor);
		}

		/// <summary>
		/// Same evaluation, but the values are written straight into lightProxies[lightIndex]
		/// instead of through the manager.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref MachineLightProxy[] lightProxies, ref float[] floatData, ref bool[] boolData)
		{
			float curCyclePos = 0.0f;
			Color newColor = new Color();

			// update light params
			//Get the current cyclePos
			float savedAnimCyclePos = floatData[floatIndex];
			float savedTransitionValue = floatData[floatIndex + 1];

			if (hasRangeCurve)
			{
				curCyclePos = savedAnimCyclePos;
				lightProxies[lightIndex].range = rangeCurve.Evaluate(curCyclePos) * baseRange * savedTransitionValue;
			}

			if (hasIntensityCurve)
			{
				curCyclePos = savedAnimCyclePos;
				lightProxies[lightIndex].intensity = intensityCurve.Evaluate(curCyclePos) * baseIntensity * savedTransitionValue;
			}

			if (colorCurves.ContainsTrue())
			{
				curCyclePos = savedAnimCyclePos;
			}

			if (colorCurves.x)
			{
				newColor.r = redCurve.Evaluate(curCyclePos);
				newColor.g = greenCurve.Evaluate(curCyclePos);
				newColor.b = blueCurve.Evaluate(curCyclePos);
				newColor.a = 1f;
				lightProxies[lightIndex].color = newColor;
			}
		}
	}
}
