/*
 * Animates shader float values carried in a Vector4 override, one curve per entry, sampled at a
 * cycle position kept in the shared state arrays. While on, RunAnim only advances the cycle
 * through BaseAnimData.UpdateCycles. The two Refresh methods then read the saved position and let
 * each entry write one component of the vector.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	[Serializable]
	public class AnimMaterialData : BaseAnimData, IAnimImplementation
	{
		public List<ShaderFloatPropAnim> shaderFloatProps = new List<ShaderFloatPropAnim>(0);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CheckIsValid()
		{
			// A valid animation needs a positive cycle time and at least one entry with a
			// non-blank propName.
			isValid = cycleTime > 0.0f
				  && shaderFloatProps != null
				  && shaderFloatProps.Count > 0
				  && shaderFloatProps.FindIndex(it => !String.IsNullOrWhiteSpace(it.propName)) >= 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
		{
			CycleAnimState.Reset(ref floatData, ref boolData, floatIndex, boolIndex, initialCyclePos, cycleTime);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RunAnim(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
		{
			if (floatIndex + CycleAnimState.NUM_FLOATS > floatData.Length || boolIndex + CycleAnimState.NUM_BOOLS > boolData.Length)
			{
				Debug.LogError("Cannot run anim; bad index for state data (MaterialAnim index = " + floatIndex +")");
				return;
			}

			if (isOn)
			{
				//advance the cycle and transition times
				UpdateCycles(dt, isOn, ref floatData, ref boolData);
			}
		}

#pragma warning disable CA1801
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnimRuntime(ref Vector4 propVariationOverride, ref float[] floatData, ref bool[] boolData)
		{
			//Get the current cyclePos
			float savedAnimCyclePos = floatData[floatIndex];

			// Entries run in list order, so when two target the same component, the later one's
			// value is kept.
			for (int i = 0; i < shaderFloatProps.Count; i++)
			{
				// Entries with no curve are skipped, leaving their component unchanged.
				if (shaderFloatProps[i].curve == null)
					continue;

				shaderFloatProps[i].Refresh(ref propVariationOverride, savedAnimCyclePos);
			}
		}
#pragma warning restore CA1801


#pragma warning disable CA1801
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshAnim(ref Vector4 propVariationOverride, ref float[] floatData, ref bool[] boolData)
		{
			//Get the current cyclePos
			float savedAnimCyclePos = floatData[floatIndex];

			for (int i = 0; i < shaderFloatProps.Count; i++)
			{
				// This variant skips entries by the curve's IsValid result rather than by a null
				// check.
				if (shaderFloatProps[i].curve.IsValid() == false)
					continue;

				shaderFloatProps[i].Refresh(ref propVariationOverride, savedAnimCyclePos);
			}
		}
#pragma warning restore CA1801

		[Serializable]
		public class ShaderFloatPropAnim
		{
			[Tooltip("The name of the property preceded by an \"_\", e.g. \"_Progress\"")]
			public string propName;

			/// <summary>
			/// Chooses which of the four components receives this curve's value; it defaults to x.
			/// </summary>
			public GPUITargetValue overrideGpuiTargetValue = GPUITargetValue.x;

			public AnimationCurve curve;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Refresh(ref Vector4 gpuiVariationProps, float cyclePos)
			{
				// A value outside the four named members writes nothing.
				if (overrideGpuiTargetValue == GPUITargetValue.x)
					gpuiVariationProps.x = curve.Evaluate(cyclePos);
				else if (overrideGpuiTargetValue == GPUITargetValue.y)
					gpuiVariationProps.y = curve.Evaluate(cyclePos);
				else if (overrideGpuiTargetValue == GPUITargetValue.z)
					gpuiVariationProps.z = curve.Evaluate(cyclePos);
				else if (overrideGpuiTargetValue == GPUITargetValue.w)
					gpuiVariationProps.w = curve.Evaluate(cyclePos);
			}

			public enum GPUITargetValue
			{
				x, y, z, w
			}
		}
	}

}
