/*
 * Advances a 0-to-1 transition level and a cycle position per call. When on, RampUp rises by
 * dt/rampUpDuration, otherwise it jumps to 1; when off it falls by dt/windDownDuration. The cycle
 * moves only while the level is above 0, then clamps or wraps at cycleTime.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	public static class TransitionTypeExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Update(this TransitionType transitionType, BaseAnimData data, float dt, bool stopAtCycleEnd, bool isOn, ref bool wasOn, ref float curCyclePos, ref float curTransitionTime)
		{
			if (isOn)
			{
				if (transitionType == TransitionType.RampUp && data.rampUpDuration > 0.0f)
					curTransitionTime = Mathf.Min(curTransitionTime + dt / data.rampUpDuration, 1.0f);
				else
					curTransitionTime = 1.0f;
			}
			else
			{
				curTransitionTime = Mathf.Max(curTransitionTime - dt / data.windDownDuration, 0.0f);
			}

			wasOn = isOn;

			if (curTransitionTime <= 0.0f)
				return;

			curCyclePos += dt;
			if (curCyclePos >= data.cycleTime)
				curCyclePos = stopAtCycleEnd ? data.cycleTime : Mathf.Repeat(curCyclePos, data.cycleTime);
		}
	}
}
