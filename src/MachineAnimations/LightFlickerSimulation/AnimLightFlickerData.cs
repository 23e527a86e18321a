/*
 * Drives a light's flicker: over repeating cycles it eases the light proxy's intensity and, on
 * selected axes, a transform's local position toward random targets. Per-light timing state lives
 * in shared float and bool arrays rather than in the object. SetupCounts must run first to claim
 * this light's slots. Reset then initialises those slots, and RunAnim advances them each frame.
 * RefreshAnim re-applies the stored state without advancing time. Random targets come from a
 * repeating, seeded counter, so every run produces the same sequence.
 */
using System;
using System.Runtime.CompilerServices;
using PropStreaming;
using UnityEngine;

namespace MachineAnimations
{
    /// <summary>
    /// Mirrors the layout of this light's slots in the shared arrays: cycle position and transition
    /// time in two consecutive floats, and wasOn in one bool.
    /// </summary>
    [Obsolete]
    public struct FlickerAnimState
    {
        public const int NUM_FLOATS = 2;
        public const int NUM_BOOLS = 1;

        //assert accessor.Length >= NUM_FLOATS

        public float curCyclePos;
        public float curTransitionTime;

        public bool wasOn;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(float initialCyclePos = 0.0f, float cycleTime = 0.0f)
        {
            // Turns a fraction of a cycle into a time, e.g. initialCyclePos 0.25 with cycleTime 4
            // gives 1.
            curCyclePos = initialCyclePos * cycleTime; //most recently computed value of current cycle time
            curTransitionTime = 0.0f;
            wasOn = false;
        }
    }

    #pragma warning disable CS0618 // Type or member is obsolete
    [Serializable]
    [Obsolete]
    public class AnimLightFlickerData : IAnimImplementation
    {
        public Light light;
        public int lightIndex;
        [NonSerialized]
        public MachineLightProxy proxy;

        [HideInInspector]
        public int floatIndex;
        [HideInInspector]
        public int boolIndex;

        public Transform xfm;
        [Min(0)]
        public float intensityRange = 0.2f;
        [Min(0)]
        public float moveRange = 0.07f;
        [Min(0.000001f)]
        public float frequency = 1;
        [HideInInspector, Min(0)]
        public int randomSeed;

        public Vector3 positionStart;

        public float curTargetIntensity = 1.0f;
        public float prevIntensity;
        public Vector3 curTargetOffset = Vector3.zero;
        public Vector3 prevOffset = Vector3.zero;

        public CurveAxes hasTranslationModifier;
        public bool hasOtherIntensityModifier;

        public float baseIntensity;
        public float curCyclePos;
        public float curTransitionTime;
        public bool wasOn;

        public int curRandomVal;

        public bool isValid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValid()
        {
            return isValid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckIsValid()
        {
            // Without a light, a positive lightIndex, at least one nonzero range and a positive
            // frequency, there is nothing visible to animate.
            isValid = (light != null && lightIndex > 0)
                  && (intensityRange > 0.0f || moveRange > 0.0f)
                  && frequency > 0.0f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetupCounts(ref int floatCount, ref int boolCount)
        {
            // Claims consecutive slots, e.g. floatCount 6 gives floatIndex 6, uses slots 6 and 7,
            // and leaves floatCount at 8; the arrays must be sized to the final counts.
            floatIndex = floatCount;
            floatCount += FlickerAnimState.NUM_FLOATS;

            boolIndex = boolCount;
            boolCount += FlickerAnimState.NUM_BOOLS;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset(ref float[] floatData, ref bool[] boolData, bool isOn = false)
        {
            curCyclePos = 0.0f;
            curTransitionTime = 0.0f;
            wasOn = isOn;
            floatData[floatIndex] = curCyclePos;
            floatData[floatIndex + 1] = curTransitionTime;
            boolData[boolIndex] = wasOn;

            // Example: a random value of 0.42 with frequency 1 gives 4.2, which rounds to 4, so
            // the sequence continues from step 4.
            if (isOn)
            {
                // randomizes initial value for when returning to animation after a long idle
                curRandomVal = Mathf.RoundToInt(GetNextRandomValue() * 10 * frequency);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunAnim(float dt, bool isOn, ref float[] floatData, ref bool[] boolData)
        {
            // Both slots are checked before any array access, so a bad index logs an error instead
            // of throwing.
            if (floatIndex + FlickerAnimState.NUM_FLOATS > floatData.Length || boolIndex + FlickerAnimState.NUM_BOOLS > boolData.Length)
            {
                Debug.LogError("Cannot run anim; bad index for state data (light flicker index = " + lightIndex +")");
                return;
            }

            // Applies the stored state before the update, so that on turn-on the current intensity
            // is what gets captured as the starting point.
            proxy.intensity = Easing.Elastic(floatData[floatIndex + 1], prevIntensity, curTargetIntensity - prevIntensity, 0.15f);
            if (hasTranslationModifier.x)
                xfm.localPosition = new Vector3(floatData[floatIndex] + positionStart.x, xfm.localPosition.y, xfm.localPosition.z);
            if (hasTranslationModifier.y)
                xfm.localPosition = new Vector3(xfm.localPosition.x, floatData[floatIndex] + positionStart.y, xfm.localPosition.z);
            if (hasTranslationModifier.z)
                xfm.localPosition = new Vector3(xfm.localPosition.x, xfm.localPosition.y, floatData[floatIndex] + positionStart.z);

            FlickerAnimState state = new FlickerAnimState
            {
                curCyclePos = floatData[floatIndex],
                curTransitionTime = floatData[floatIndex + 1],
                wasOn = boolData[boolIndex]
            };

            // When switching off, the slots are cleared and the anim marks itself invalid until
            // CheckIsValid runs again. When switching on, easing starts from the current intensity
            // and position.
            if (state.wasOn != isOn)
            {
                if (state.wasOn) //was on and is now off
                {
                    Reset(ref floatData, ref boolData);
                    isValid = false;
                    return;
                }
                else
                {
                    state.wasOn = true;
                    prevIntensity = proxy.intensity;
                    prevOffset = hasTranslationModifier.ContainsTrue() ? xfm.localPosition : Vector3.zero;
                }
            }

            // The cycle position gains frequency/10 per second, so one cycle lasts 10/frequency
            // seconds, e.g. 10 s at frequency 1 and 5 s at frequency 2.
            state.curTransitionTime += dt;
            state.curCyclePos += dt * (frequency / 10);

            //interpolate from intensity at end of turn on period to end of effect period
            proxy.intensity
                = Easing.Elastic(state.curTransitionTime, prevIntensity, curTargetIntensity - prevIntensity, 0.15f);

            if (hasTranslationModifier.ContainsTrue())
                xfm.localPosition = Easing.Elastic(state.curTransitionTime, prevOffset, positionStart + curTargetOffset - prevOffset, 0.3f);

            // At the end of a cycle, new targets are picked and the current values become the
            // start of the next ease. Resetting both counters restarts the elastic curve from
            // zero.
            if (state.curCyclePos >= 1.0f)
            {
                //Find a new value between X and Y
                FindNewValue(ref curTargetOffset, ref curTargetIntensity);

                //Transition between rather than jumping to random point
                prevIntensity = proxy.intensity;
                prevOffset = xfm.localPosition;
                state.curCyclePos = 0.0f;
                state.curTransitionTime = 0.0f;
            }


            // The state is a local copy, so it must be written back or the frame's progress is
            // lost.
            floatData[floatIndex] = state.curCyclePos;
            floatData[floatIndex + 1] = state.curTransitionTime;
            boolData[boolIndex] = state.wasOn;
        }

        /// <summary>
        /// Example: curRandomVal 5 with randomSeed 30 gives 35 % 100 / 100 = 0.35, and the counter
        /// then becomes 6. curRandomVal 30 with randomSeed 80 gives 110 % 100 = 10, or 0.1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetNextRandomValue()
        {
            //Returns a value between 0.0 and 1.0 that repeats every 100 calls
            // (and will be the same for every run) to ensure determinism (e.g. for network)
            float v = ((float)((curRandomVal + randomSeed) % 100)) / 100;
            curRandomVal = (curRandomVal + 1) % 100;
            return v;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FindNewValue(ref Vector3 offset, ref float intensity)
        {
            // Each enabled axis takes one random value, in the order x, y, z and then intensity,
            // so enabling an axis shifts every later value. The offset spans −moveRange/2 up to
            // just under +moveRange/2, e.g. −0.035 to 0.0343 for 0.07.
            if (hasTranslationModifier.x)
                offset = new Vector3((GetNextRandomValue() - 0.5f) * moveRange, offset.y, offset.z);
            if (hasTranslationModifier.y)
                offset = new Vector3(offset.x, (GetNextRandomValue() - 0.5f) * moveRange, offset.z);
            if (hasTranslationModifier.z)
                offset = new Vector3(offset.x, offset.y, (GetNextRandomValue() - 0.5f) * moveRange);

            if (hasOtherIntensityModifier)
                intensity = ((baseIntensity * (1 - (intensityRange * 0.5f))) + (GetNextRandomValue() * intensityRange));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshAnim(ref float[] floatData, ref bool[] boolData)
        {
            // Repeats RunAnim's opening writes from the stored slots, with no change to time or
            // targets.
            proxy.intensity = Easing.Elastic(floatData[floatIndex + 1], prevIntensity, curTargetIntensity - prevIntensity, 0.15f);
            if (hasTranslationModifier.x)
                xfm.localPosition = new Vector3(floatData[floatIndex] + positionStart.x, xfm.localPosition.y, xfm.localPosition.z);
            if (hasTranslationModifier.y)
                xfm.localPosition = new Vector3(xfm.localPosition.x, floatData[floatIndex] + positionStart.y, xfm.localPosition.z);
            if (hasTranslationModifier.z)
                xfm.localPosition = new Vector3(xfm.localPosition.x, xfm.localPosition.y, floatData[floatIndex] + positionStart.z);
        }
    }
    #pragma warning restore CS0618 // Type or member is obsolete
}
