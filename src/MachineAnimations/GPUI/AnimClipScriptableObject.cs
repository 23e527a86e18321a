/*
 * Stores a baked clip as a ScriptableObject asset and evaluates it at a sampled instant.
 * LoopableSection turns a time and loop count into two frame pairs with blend fractions. The
 * unlooped pair runs straight through the clip, and the looped pair repeats the section that
 * begins at startFrame. The SetToTime, SetMatrixToTime and SetLightsToTime methods walk the
 * property arrays and give each property one of the two pairs. Each KeyFrameProperty then linearly
 * blends its per-frame cached arrays and writes a Transform, a GPUI reference transform or a
 * matrix. LightKeyFrameProperty does the same for a light proxy's range and intensity.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

namespace MachineAnimations
{
	/// <summary>
	/// Adds an asset creation entry to Unity's Create menu, naming new files with the AnimClip_
	/// prefix.
	/// </summary>
	[CreateAssetMenu(fileName = "AnimClip_", menuName = "Animation/Anim Clip Scriptable Data")]
	public class AnimClipScriptableObject : ScriptableObject
	{
		public float frameRate;
		public int numFrames;

		[Space(10)]
		public KeyFrameProperty[] keyframeProperties;
		public LightKeyFrameProperty[] lightKeyframeProperties;

		[Space(10)]
		public LoopableSection loopableSection;

		/// <summary>
		/// The last frame sits at (numFrames - 1) / frameRate, so 10 frames at 10 fps last 0.9 s.
		/// </summary>
		public float clipDuration //Get the time this clip takes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (float)(numFrames - 1) / frameRate; }
		}
		/// <summary>
		/// One full pass of the loop section. No frame is subtracted because the section wraps back
		/// to its start, so 4 frames at 10 fps give 0.4 s.
		/// </summary>
		public float loopDuration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (float)(loopableSection.numFrames) / frameRate; }
		}

		/// <summary>
		/// Element i of xfms receives keyframeProperties[i], so xfms must have at least as many
		/// entries as there are properties.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetToTime(Transform[] xfms, float betweenUnloopedFramePosition, int unloopedFrameA, int unloopedFrameB, float betweenLoopedFramePosition, int loopedFrameA, int loopedFrameB)
		{
			//Loop through each property, figure out the value at the current point in time and write it to the properties
			for (int i = 0; i < keyframeProperties.Length; i++)
			{
				// ignoreLooping picks which frame pair a property follows, so looping and
				// play-through properties can share one clip and one sampled time.
				if (keyframeProperties[i].ignoreLooping)
					keyframeProperties[i].SetToTime(xfms[i], betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB);
				else
				keyframeProperties[i].SetToTime(xfms[i], betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
			}
		}

		/// <summary>
		/// lightIndices maps property i to a slot in lightProxies; only the proxy elements are
		/// changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLightsToTime(ref int[] lightIndices, ref MachineLightProxy[] lightProxies, float betweenUnloopedFramePosition, int unloopedFrameA, int unloopedFrameB, float betweenLoopedFramePosition, int loopedFrameA, int loopedFrameB)
		{
			//Loop through each property, figure out the value at the current point in time and write it to the properties
			for (int i = 0; i < lightKeyframeProperties.Length; i++)
			{
				// Working on a local and storing it back keeps the result in the array even when
				// MachineLightProxy is a value type.
				var l = lightProxies[lightIndices[i]];
				if (lightKeyframeProperties[i].ignoreLooping)
					lightKeyframeProperties[i].SetToTime(ref l, betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB);
				else
				lightKeyframeProperties[i].SetToTime(ref l, betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
				lightProxies[lightIndices[i]] = l;
			}
		}

		/// <summary>
		/// GPUI counterpart of the Transform overload: property i drives the reference transform of
		/// gpuiSettings[i].
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetToTime(GpuiPrefabSettings[] gpuiSettings, float betweenUnloopedFramePosition, int unloopedFrameA, int unloopedFrameB, float betweenLoopedFramePosition, int loopedFrameA, int loopedFrameB)
		{
			//Loop through each property, figure out the value at the current point in time and write it to the properties
			for (int i = 0; i < keyframeProperties.Length; i++)
			{
				if (keyframeProperties[i].ignoreLooping)
					keyframeProperties[i].SetToTime(gpuiSettings[i], betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB);
				else
				keyframeProperties[i].SetToTime(gpuiSettings[i], betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
			}
		}

		/// <summary>
		/// Writes matrices in place through a ref to each array element, so nothing needs storing
		/// back; matrixIndices[i] picks the slot for property i.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMatrixToTime(ref MachineMatrices.MachineMatrixData localMatrices, in int[] matrixIndices, float betweenUnloopedFramePosition, int unloopedFrameA, int unloopedFrameB, float betweenLoopedFramePosition, int loopedFrameA, int loopedFrameB)
		{
			//Loop through each property, figure out the value at the current point in time and write it to the properties
			for (int i = 0; i < keyframeProperties.Length; i++)
			{
				if (keyframeProperties[i].ignoreLooping)
					keyframeProperties[i].SetMatrixToTime(ref localMatrices.matrices[matrixIndices[i]], betweenUnloopedFramePosition, unloopedFrameA, unloopedFrameB);
				else
				keyframeProperties[i].SetMatrixToTime(ref localMatrices.matrices[matrixIndices[i]], betweenLoopedFramePosition, loopedFrameA, loopedFrameB);
			}
		}

		/// <summary>
		/// Animated channels of one transform. Inside an enabled group, each axis either blends its
		/// cached per-frame array or, when its axis flag is off, uses the matching original value.
		/// </summary>
		[System.Serializable]
		public class KeyFrameProperty
		{
			[HideInInspector]
			public string name;

			[Space(10)]
			public bool usePosition;
			[ShowIf("usePosition")]
			public bool useXPos;
			[ShowIf("useXPos")]
			public KeyFrameValue[] xPositions;
			[ShowIf("usePosition")]
			public bool useYPos;
			[ShowIf("useYPos")]
			public KeyFrameValue[] yPositions;
			[ShowIf("usePosition")]
			public bool useZPos;
			[ShowIf("useZPos")]
			public KeyFrameValue[] zPositions;

			[Space(10)]
			public bool useRotation;
			[ShowIf("useRotation")]
			public bool useXRot;
			[ShowIf("useXRot")]
			public KeyFrameValue[] xRotations;
			[ShowIf("useRotation")]
			public bool useYRot;
			[ShowIf("useYRot")]
			public KeyFrameValue[] yRotations;
			[ShowIf("useRotation")]
			public bool useZRot;
			[ShowIf("useZRot")]
			public KeyFrameValue[] zRotations;

			[Space(10)]
			public bool useScale;
			[ShowIf("useRotation")]
			public bool useXScale;
			[ShowIf("useXRot")]
			public KeyFrameValue[] xScales;
			[ShowIf("useRotation")]
			public bool useYScale;
			[ShowIf("useYRot")]
			public KeyFrameValue[] yScales;
			[ShowIf("useRotation")]
			public bool useZScale;
			[ShowIf("useZRot")]
			public KeyFrameValue[] zScales;

			/// <summary>
			/// Fallback values for axes whose flag is off while their group is on.
			/// </summary>
			[ShowIf("usePosition")]
			public float originalXPos;
			[ShowIf("usePosition")]
			public float originalYPos;
			[ShowIf("usePosition")]
			public float originalZPos;

			[ShowIf("useRotation")]
			public float originalXRot;
			[ShowIf("useRotation")]
			public float originalYRot;
			[ShowIf("useRotation")]
			public float originalZRot;

			[ShowIf("useScale")]
			public float originalXScale;
			[ShowIf("useScale")]
			public float originalYScale;
			[ShowIf("useScale")]
			public float originalZScale;

			/// <summary>
			/// When set, this property follows the unlooped frame pair and plays straight through,
			/// even while the rest of the clip loops.
			/// </summary>
			public bool ignoreLooping;

			/// <summary>
			/// Per-frame values indexed by clip frame number. Only the two frames of a pair are
			/// read, but each array needs an entry for every frame up to the clip's last.
			/// </summary>
			[ReadOnly]
			public float[] cachedXPositions;
			[ReadOnly]
			public float[] cachedYPositions;
			[ReadOnly]
			public float[] cachedZPositions;
			[ReadOnly]
			public float[] cachedXRotations;
			[ReadOnly]
			public float[] cachedYRotations;
			[ReadOnly]
			public float[] cachedZRotations;
			[ReadOnly]
			public float[] cachedXScales;
			[ReadOnly]
			public float[] cachedYScales;
			[ReadOnly]
			public float[] cachedZScales;
			/// <summary>
			/// Scratch storage: evaluation overwrites the entry at frameA with the blended Euler
			/// angles, so this array must be as long as the rotation caches.
			/// </summary>
			public Vector3[] cachedRotations;

			/// <summary>
			/// Rebuilds the whole TRS from scratch. Any group that is off keeps the matrix's
			/// current position, rotation or scale, so those values survive the rewrite.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetMatrixToTime(ref Matrix4x4 localMat, float betweenFrameTime, int frameA, int frameB)
			{
				Vector3 pos, scale;
				Quaternion rot;

				//POSITIONS
				if (usePosition)
				{
					if (useXPos)
					{
						// Example: cached values 2 and 4 with betweenFrameTime 0.25 give 2.5; at 0
						// the result is exactly frameA's value.
						pos.x = Mathf.Lerp(cachedXPositions[frameA], cachedXPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.x = originalXPos;
					}

					if (useYPos)
					{
						pos.y = Mathf.Lerp(cachedYPositions[frameA], cachedYPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.y = originalYPos;
					}

					if (useZPos)
					{
						pos.z = Mathf.Lerp(cachedZPositions[frameA], cachedZPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.z = originalZPos;
					}
				}
				else
				{
					// Reads the translation column of the current matrix.
					pos.x = localMat.m03;
					pos.y = localMat.m13;
					pos.z = localMat.m23;
				}

				//ROTATIONS
				if (useRotation)
				{
					if (useXRot)
					{
						// Each Euler angle is blended on its own before the three are converted to
						// a quaternion.
						cachedRotations[frameA].x = Mathf.Lerp(cachedXRotations[frameA], cachedXRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].x = originalXRot;
					}

					if (useYRot)
					{
						cachedRotations[frameA].y = Mathf.Lerp(cachedYRotations[frameA], cachedYRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].y = originalYRot;
					}

					if (useZRot)
					{
						cachedRotations[frameA].z = Mathf.Lerp(cachedZRotations[frameA], cachedZRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].z = originalZRot;
					}

					// The blended angles are stored in cachedRotations[frameA] before conversion,
					// replacing that frame's previous entry.
					rot = Quaternion.Euler(cachedRotations[frameA]);
				}
				else
				{
					// Keeps the matrix's current rotation when rotation is not animated.
					rot = localMat.rotation;
				}

				//SCALES
				if (useScale)
				{
					if (useXScale)
					{
						scale.x = Mathf.Lerp(cachedXScales[frameA], cachedXScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.x = originalXScale;
					}

					if (useYScale)
					{
						scale.y = Mathf.Lerp(cachedYScales[frameA], cachedYScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.y = originalYScale;
					}

					if (useZScale)
					{
						scale.z = Mathf.Lerp(cachedZScales[frameA], cachedZScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.z = originalZScale;
					}
				}
				else
				{
					// lossyScale is derived from the matrix's axes, so the scale written back is
					// the one extracted from the existing matrix.
					scale = localMat.lossyScale;
				}

				localMat.SetTRS(pos, rot, scale); //save transform as a matrix
			}

			/// <summary>
			/// Delegates to the Transform overload, using the settings' reference transform as the
			/// target.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetToTime(GpuiPrefabSettings gpuiSettings, float betweenFrameTime, int frameA, int frameB)
			{
				SetToTime(gpuiSettings.refXfm, betweenFrameTime, frameA, frameB);
			}

			/// <summary>
			/// Unlike the matrix version, a group that is off writes nothing here, so the transform
			/// keeps whatever that channel already holds.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetToTime(Transform xfm, float betweenFrameTime, int frameA, int frameB)
			{
				Vector3 pos, scale;
				Quaternion rot = Quaternion.identity;

				//POSITIONS
				if (usePosition)
				{
					if (useXPos)
					{
						pos.x = Mathf.Lerp(cachedXPositions[frameA], cachedXPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.x = originalXPos;
					}

					if (useYPos)
					{
						pos.y = Mathf.Lerp(cachedYPositions[frameA], cachedYPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.y = originalYPos;
					}

					if (useZPos)
					{
						pos.z = Mathf.Lerp(cachedZPositions[frameA], cachedZPositions[frameB], betweenFrameTime);
					}
					else
					{
						pos.z = originalZPos;
					}

					xfm.localPosition = pos;
				}
				
				
				

				//ROTATIONS
				if (useRotation)
				{
					if (useXRot)
					{
						cachedRotations[frameA].x = Mathf.Lerp(cachedXRotations[frameA], cachedXRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].x = originalXRot;
					}

					if (useYRot)
					{
						cachedRotations[frameA].y = Mathf.Lerp(cachedYRotations[frameA], cachedYRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].y = originalYRot;
					}

					if (useZRot)
					{
						cachedRotations[frameA].z = Mathf.Lerp(cachedZRotations[frameA], cachedZRotations[frameB], betweenFrameTime);
					}
					else
					{
						cachedRotations[frameA].z = originalZRot;
					}

					rot = Quaternion.Euler(cachedRotations[frameA]);
					xfm.localRotation = rot;
				}
				

				//SCALES
				if (useScale)
				{
					if (useXScale)
					{
						scale.x = Mathf.Lerp(cachedXScales[frameA], cachedXScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.x = originalXScale;
					}

					if (useYScale)
					{
						scale.y = Mathf.Lerp(cachedYScales[frameA], cachedYScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.y = originalYScale;
					}

					if (useZScale)
					{
						scale.z = Mathf.Lerp(cachedZScales[frameA], cachedZScales[frameB], betweenFrameTime);
					}
					else
					{
						scale.z = originalZScale;
					}

					xfm.localScale = scale;
				}
			}
		}

		/// <summary>
		/// Animated range and intensity of one light, evaluated with the same two-frame blend as
		/// KeyFrameProperty.
		/// </summary>
		[System.Serializable]
		public class LightKeyFrameProperty
		{
			[HideInInspector]
			public string name;

			[Space(10)]
			public bool useRange;
			[ShowIf("useRange")]
			public KeyFrameValue[] ranges;

			[Space(10)]
			public bool useIntensity;
			[ShowIf("useIntensity")]
			public KeyFrameValue[] intensities;

			[Space(10)]
			public bool ignoreLooping;

			[ReadOnly]
			public float[] cachedRanges;
			[ReadOnly]
			public float[] cachedIntensities;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetToTime(ref MachineLightProxy l, in float betweenFrameTime, in int frameA, in int frameB)
			{
				// A channel that is off is still written, as 0.01, rather than left at its
				// previous value.
				if (useRange)
					l.range = Mathf.Lerp(cachedRanges[frameA], cachedRanges[frameB], betweenFrameTime);
				else
					l.range = 0.01f;

				if (useIntensity)
					l.intensity = Mathf.Lerp(cachedIntensities[frameA], cachedIntensities[frameB], betweenFrameTime);
				else
					l.intensity = 0.01f;
			}
		}
		
		/// <summary>
		/// Pairs a frame number with the property's value at that frame.
		/// </summary>
		[System.Serializable]
		public class KeyFrameValue
		{
			public int frameNum;
			public float value;
		}

		/// <summary>
		/// Frame range that repeats. Frames startFrame through startFrame + numFrames - 1 play
		/// once, then numLoops more times, before the clip runs on to its end.
		/// </summary>
		[System.Serializable]
		public class LoopableSection
		{
			public int startFrame;
			public int numFrames;
			public int clipNumFrames;
			public float frameRate;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void GetFrameNumbersAtTime(float time, int numLoops, out float betweenUnloopedFramePosition, out int unloopedFrameA, out int unloopedFrameB, out float betweenLoopedFramePosition, out int loopedFrameA, out int loopedFrameB)
			{
				// lastFrame never goes below 0, so an empty clip collapses every index to frame 0.
				int lastFrame = Mathf.Max(clipNumFrames - 1, 0);
				// Example with clipNumFrames 10 and frameRate 10: time 0.55 gives 5.5, so A = 5, B
				// = 6 and the blend is 0.5. Time 2.0 clamps to 9, giving A = B = 9 and blend 0.
				float unloopedPosition = Mathf.Clamp(time * frameRate, 0f, lastFrame);
				unloopedFrameA = Mathf.FloorToInt(unloopedPosition);
				// B is capped so it never reads past the last frame.
				unloopedFrameB = Mathf.Min(unloopedFrameA + 1, lastFrame);
				betweenUnloopedFramePosition = unloopedPosition - unloopedFrameA;

				// Length of the looped timeline. With startFrame 3, numFrames 4 and numLoops 2 it
				// ends at 9 + 8 = 17, for 18 positions in all; a negative numLoops counts as 0
				// here.
				int loopedLastFrame = lastFrame + numFrames * Mathf.Max(numLoops, 0);
				float loopedPosition = Mathf.Clamp(time * frameRate, 0f, loopedLastFrame);
				int loopedFrame = Mathf.FloorToInt(loopedPosition);
				// Maps the timeline frame back to a real clip frame. Time 1.25 gives position
				// 12.5; frame 12 maps to 4 and frame 13 to 5, with blend 0.5.
				loopedFrameA = GetClipFrame(loopedFrame, numLoops, lastFrame);
				// B is capped at the timeline end before mapping, so the final pair blends frame 9
				// with itself.
				loopedFrameB = GetClipFrame(Mathf.Min(loopedFrame + 1, loopedLastFrame), numLoops, lastFrame);
				betweenLoopedFramePosition = loopedPosition - loopedFrame;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetClipFrame(int loopedFrame, int numLoops, int lastFrame)
			{
				// End of the repeated stretch on the timeline: 3 + 4 * 3 = 15 in the example, so
				// frames 3 to 14 hold three passes of 3, 4, 5, 6.
				int loopsEnd = startFrame + numFrames * (Mathf.Max(numLoops, 0) + 1);
				// Frames before the section, or every frame when the section has no length, map
				// straight through.
				if (numFrames <= 0 || loopedFrame < startFrame)
					return Mathf.Clamp(loopedFrame, 0, lastFrame);
				// Inside the repeats, the frame wraps within the section: frame 12 gives 3 + (9 %
				// 4) = 4.
				if (loopedFrame < loopsEnd)
					return Mathf.Clamp(startFrame + (loopedFrame - startFrame) % numFrames, 0, lastFrame);
				// After the repeats, the frame shifts back by the extra loops so the clip's tail
				// plays once: 15, 16 and 17 become 7, 8 and 9.
				return Mathf.Clamp(loopedFrame - numFrames * numLoops, 0, lastFrame);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public int GetClosestNumLoops(float wantedDuration, float frameRate)
			{
				// With no section length, no number of loops changes the duration.
				if (numFrames <= 0)
					return 0;
				// Solves looped length = (clipNumFrames - 1 + numFrames * loops) / frameRate for
				// loops and rounds. 1.8 s at 10 fps gives (18 - 9) / 4 = 2.25, so 2; a duration
				// shorter than the clip gives 0.
				return Mathf.Max(0, Mathf.RoundToInt((wantedDuration * frameRate - (clipNumFrames - 1)) / numFrames));
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public float GetLoopedDuration(float frameRate, int numLoops)
			{
				// Inverse of the above: 2 loops at 10 fps give (9 + 8) / 10 = 1.7 s.
				return (float)(clipNumFrames - 1 + numFrames * numLoops) / frameRate;
			}
		}
	}
}
