/*
 * Plays the generic build or erase effect. SetupEffect resets the stage flags, latches whether
 * particles are used, sets the light's enabled state and starts the build-plane and falling-cube
 * systems immediately. UpdateEffect writes curved progress straight into the property block, and
 * fires the stop, spark and drop stages once each as their thresholds are crossed. At progress 1
 * it stops the sparks. IsAlive turns false only once that has happened and the drop has played.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public class PoolableDefaultBuildEffect : PoolableBuildEffect
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PoolableDefaultBuildEffect()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetupEffect(bool isErasing, in BuilderInfo info, in PooledBuildEffectData data)
	{
		killedCubeParticles = false;
		playedComplete = false;
		turnedOffComplete = false;
		playedDrop = false;
		triggeredScreenshake = false;
		// This is latched at setup, so every play and stop call during this use follows the same
		// setting even if the asset's flag changes mid-effect.
		useParticles = data.useParticleSystems;
		propBlockData.isErasing = isErasing ? 1f : 0f;
		// Block progress starts at 0 and later equals curved progress; this effect has no start or
		// end range.
		propBlockData.progress = 0f;
		propBlockData.startPoint = data.localStartPos;
		propBlockData.endPoint = data.localEndPos;
		if (buildPlaneLight != null)
		{
			buildPlaneLight.enabled = data.useLight;
		}
		if (useParticles)
		{
			if (buildPlanePS != null)
			{
				buildPlanePS.Play();
			}
			if (fallingCubesPS != null)
			{
				fallingCubesPS.Play();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEffect(in float uncurvedProgress, in BuilderInfo info, in PooledBuildEffectData data)
	{
		float progress = (data.progressCurve != null) ? data.progressCurve.Evaluate(uncurvedProgress) : uncurvedProgress;
		propBlockData.progress = progress;
		if (data.useLight && buildPlaneLight != null)
		{
			buildPlaneLight.color = data.buildPlaneLightColor.Evaluate(progress);
			buildPlaneLight.range = data.buildPlaneLightRange.Evaluate(progress);
		}
		// The cube kill timing also stops the build-plane system and light.
		// buildPlaneParticleKillSwitchTiming is not read in this class.
		if (!killedCubeParticles && progress >= data.cubeParticleKillSwitchTiming)
		{
			if (useParticles && fallingCubesPS != null)
			{
				fallingCubesPS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
			if (useParticles && buildPlanePS != null)
			{
				buildPlanePS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
			if (buildPlaneLight != null)
			{
				buildPlaneLight.enabled = false;
			}
			killedCubeParticles = true;
		}
		if (!playedComplete && progress >= data.buildCompleteTiming)
		{
			if (useParticles && buildCompletePS != null)
			{
				buildCompletePS.Play();
			}
			playedComplete = true;
		}
		if (!playedDrop && progress >= data.dropTiming)
		{
			if (useParticles && cooloffPS != null)
			{
				cooloffPS.Play();
			}
			playedDrop = true;
		}
		// The sparks can only be stopped after they have played. Because buildCompleteTiming lies
		// within 0..1, at progress 1 both happen in the same call if needed.
		if (playedComplete && !turnedOffComplete && progress >= 1f)
		{
			if (useParticles && buildCompletePS != null)
			{
				buildCompletePS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
			turnedOffComplete = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ClearReferences()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool IsAlive()
	{
		// This stays true until the drop has played and the sparks have been stopped; if curved
		// progress never reaches 1, it stays true.
		return !playedDrop || !turnedOffComplete;
	}

	public bool killedCubeParticles;

	public bool playedComplete;

	public bool turnedOffComplete;

	public bool playedDrop;

	public bool triggeredScreenshake;

	public bool useParticles;
}
