/*
 * Binds one clip asset to a machine's runtime targets and poses them at a given time. Each
 * SetToTime overload first asks the clip's loopable section to turn the time and loop count into
 * an unlooped and a looped frame pair, each with a blend fraction. It then hands that same set to
 * the asset. The asset writes GPUI reference transforms when Init received an array, writes matrix
 * slots through matrixIndices in the two overloads that take matrices, and writes light proxies
 * through lightIndices when useLights is set. The four overloads differ only in whether matrices
 * are written and whether the first frame of each pair is handed back.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MachineAnimations
{
	[Serializable]
	public class AnimClipData
	{
		public bool isValid;

		/// <summary>
		/// Unity does not save these, so Init must supply them after load; element i is the target
		/// for animationData.keyframeProperties[i].
		/// </summary>
		[NonSerialized]
		public GpuiPrefabSettings[] gpuiRefs;
		[NonSerialized]
		public bool useGpui;

		public bool useLights;

		public AnimClipScriptableObject animationData;

		/// <summary>
		/// Element i is the slot in MachineMatrixData.matrices written for keyframeProperties[i],
		/// so it needs at least as many entries as the asset has properties.
		/// </summary>
		public int[] matrixIndices;
		public Transform[] xfms;

		/// <summary>
		/// Element i is the slot in the proxy array written for lightKeyframeProperties[i].
		/// </summary>
		public int[] lightIndices;
		public Light[] lights;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsValid()
		{
			// Requires both the stored flag and an assigned asset.
			return isValid && animationData != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(GpuiPrefabSettings[] newGpuiRefs)
		{
			// A non-null array switches GPUI writes on; a null one is stored as given without
			// changing useGpui.
			if (newGpuiRefs != null)
				useGpui = true;
			gpuiRefs = newGpuiRefs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetToTime(ref MachineMatrices.MachineMatrixData worldMatrices, ref MachineLightProxy[] lightProxies, float time, int numLoops = 0)
		{
			// An invalid clip logs an error and writes nothing, returning false so callers can
			// tell no pose was applied.
			if (!isValid)
			{
				Debug.LogError("Cannot explicitly set values for clip because it is invalid");
				return false;
			}

			// Both frame pairs are computed once here and shared by every writer below, so GPUI
			// transforms, matrices and lights all land on the same instant.
			animationData.loopableSection.GetFrameNumbersAtTime(time, numLoops, out float betweenUnloopedFramePosition, out int unloopedFrameA, out int unloopedFrameB, out float betweenLoopedFramePosition, out int loopedFrameA, out int loopedFrameB);

			if (useGpui)
			{
				// The asset loops over keyframeProperties and indexes gpuiRefs by the same i, so
				// an empty property list skips the call.
				if (animationData.keyframeProperties.Length > 0)
					animationData.SetToTime(gpuiRefs, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
			}

			animationData.SetMatrixToTime(ref worldMatrices, matrixIndices, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);

			if (useLights)
				animationData.SetLightsToTime(ref lightIndices, ref lightProxies, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetToTime(ref MachineMatrices.MachineMatrixData localMatrices, ref MachineLightProxy[] lightProxies, float time, int numLoops, out int unloopedFrameA, out int loopedFrameA)
		{
			if (!isValid)
			{
				Debug.LogError("Cannot explicitly set values for clip because it is invalid");
				// -1 marks that no frame was sampled; sampled frames are never below 0.
				unloopedFrameA = -1;
				loopedFrameA = -1;
				return false;
			}

			animationData.loopableSection.GetFrameNumbersAtTime(time, numLoops, out float betweenUnloopedFramePosition, out int internalUnloopedFrameA, out int unloopedFrameB, out float betweenLoopedFramePosition, out int internalLoopedFrameA, out int loopedFrameB);

			if (useGpui)
			{
				if (animationData.keyframeProperties.Length > 0)
					animationData.SetToTime(gpuiRefs, betweenUnloopedFramePosition, internalUnloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, internalLoopedFrameA, loopedFrameB);
			}

			animationData.SetMatrixToTime(ref localMatrices, matrixIndices, betweenUnloopedFramePosition, internalUnloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, internalLoopedFrameA, loopedFrameB);

			if (useLights)
				animationData.SetLightsToTime(ref lightIndices, ref lightProxies, betweenUnloopedFramePosition, internalUnloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, internalLoopedFrameA, loopedFrameB);


			// Only the first frame of each pair is reported. For example, with the section traced
			// in LoopableSection.GetFrameNumbersAtTime and time 1.25 s, unloopedFrameA is 9 and
			// loopedFrameA is 4.
			unloopedFrameA = internalUnloopedFrameA;
			loopedFrameA = internalLoopedFrameA;
			return true;
		}

		/// <summary>
		/// Same sampling as the overloads above but with no matrix writes, for callers that pose
		/// only GPUI references and lights.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetToTime(ref MachineLightProxy[] lightProxies, float time, int numLoops = 0)
		{
			if (!isValid)
			{
				Debug.LogError("Cannot explicitly set values for clip because it is invalid");
				return false;
			}

			float betweenUnloopedFramePosition, betweenLoopedFramePosition;
			int unloopedFrameA, unloopedFrameB, loopedFrameA, loopedFrameB;
			animationData.loopableSection.GetFrameNumbersAtTime(time, numLoops, out betweenUnloopedFramePosition, out unloopedFrameA, out unloopedFrameB, out betweenLoopedFramePosition, out loopedFrameA, out loopedFrameB);

			if (useGpui)
			{
				if (animationData.keyframeProperties.Length > 0)
					animationData.SetToTime(gpuiRefs, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
			}

			if (useLights)
				animationData.SetLightsToTime(ref lightIndices, ref lightProxies, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetToTime(ref MachineLightProxy[] lightProxies, float time, int numLoops, out int unloopedFrameA, out int loopedFrameA)
		{
			if (!isValid)
			{
				Debug.LogError("Cannot explicitly set values for clip because it is invalid");
				unloopedFrameA = -1;
				loopedFrameA = -1;
				return false;
			}

			animationData.loopableSection.GetFrameNumbersAtTime(time, numLoops, out float betweenUnloopedFramePosition, out int internalUnloopedFrameA, out int unloopedFrameB, out float betweenLoopedFramePosition, out int internalLoopedFrameA, out int loopedFrameB);

			if (useGpui)
			{
				if (animationData.keyframeProperties.Length > 0)
					animationData.SetToTime(gpuiRefs, betweenUnloopedFramePosition, internalUnloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, internalLoopedFrameA, loopedFrameB);
			}

			if (useLights)
				animationData.SetLightsToTime(ref lightIndices, ref lightProxies, betweenUnloopedFramePosition, internalUnloopedFrameA, unloopedFrameB, betweenLoopedFramePosition, internalLoopedFrameA, loopedFrameB);

			unloopedFrameA = internalUnloopedFrameA;
			loopedFrameA = internalLoopedFrameA;
			return true;
		}

		/// <summary>
		/// Returns the loop count whose looped length is nearest the wanted duration, using the
		/// asset's frame rate; e.g. 2 for 1.8 s with the section traced in LoopableSection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetClosestNumLoops(float wantedDuration)
		{
			return animationData.loopableSection.GetClosestNumLoops(wantedDuration, animationData.frameRate);
		}

		/// <summary>
		/// Length in seconds of the clip when its loop section plays numLoops extra times, e.g. 1.7
		/// s for two loops in that same example.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetLoopedDuration(int numLoops)
		{
			return animationData.loopableSection.GetLoopedDuration(animationData.frameRate, numLoops);
		}
	}
}
