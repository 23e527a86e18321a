/*
 * Drives the build or erase animation for a conveyor belt in stages. SetupEffect clears every
 * one-shot stage flag and seeds the property block. UpdateEffect is then called with raw progress,
 * remaps it through the data asset's optional curve, and writes the shader progress as a lerp
 * between startProgress and endProgress. Each particle or light stage fires once, the first time
 * curved progress crosses its threshold. IsAlive stays true until both the drop stage and the
 * final shutdown at full progress have happened, and ClearReferences resets the belt reference.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Rendering;

public class PoolableBeltBuildEffect : PoolableBuildEffect
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public PoolableBeltBuildEffect()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetupEffect(bool isErasing, in BuilderInfo info, in PooledBuildEffectData data)
	{
		// Each one-shot flag is reset so a reused instance replays every stage; otherwise stages
		// that fired in an earlier use would be skipped.
		startedCubeParticles = false;
		killedCubeParticles = false;
		turnedOffCubeParticles = false;
		startedBuildPlaneParticles = false;
		killedBuildPlaneParticles = false;
		turnedOffBuildPlaneParticles = false;
		playedComplete = false;
		turnedOffCompleteParticles = false;
		playedDrop = false;
		triggeredScreenshake = false;
		// Shader flags are held as 1f or 0f floats rather than bools.
		propBlockData.isErasing = isErasing ? 1f : 0f;
		propBlockData.uvBackwards = buildBackwards ? 1f : 0f;
		// This matches the value that UpdateEffect's lerp yields at zero curved progress.
		propBlockData.progress = startProgress;
		propBlockData.startPoint = data.localStartPos;
		propBlockData.endPoint = data.localEndPos;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdateEffect(in float uncurvedProgress, in BuilderInfo info, in PooledBuildEffectData data)
	{
		// When progressCurve is null, raw progress is used as is. Every threshold below is
		// compared against this curved value, not the lerped value written to the block.
		float progress = (data.progressCurve != null) ? data.progressCurve.Evaluate(uncurvedProgress) : uncurvedProgress;
		// Example: with startProgress 0.2, endProgress 0.8 and curved progress 0.5, the block gets
		// 0.5; at curved progress 1 it gets 0.8.
		propBlockData.progress = Mathf.Lerp(startProgress, endProgress, progress);
		if (data.useLight && buildPlaneLight != null)
		{
			buildPlaneLight.color = data.buildPlaneLightColor.Evaluate(progress);
			buildPlaneLight.range = data.buildPlaneLightRange.Evaluate(progress);
		}
		// The start stages run on the first update rather than in SetupEffect, so the light's
		// enabled state is only set here.
		if (!startedBuildPlaneParticles)
		{
			if (data.useParticleSystems && buildPlanePS != null)
			{
				buildPlanePS.Play();
			}
			if (buildPlaneLight != null)
			{
				buildPlaneLight.enabled = data.useLight;
			}
			startedBuildPlaneParticles = true;
		}
		if (!startedCubeParticles)
		{
			if (data.useParticleSystems && fallingCubesPS != null)
			{
				fallingCubesPS.Play();
			}
			startedCubeParticles = true;
		}
		// Each stage fires at most once. If one update jumps past several thresholds, they all
		// fire in this same call, in this order.
		if (!killedBuildPlaneParticles && progress >= data.buildPlaneParticleKillSwitchTiming)
		{
			if (buildPlanePS != null)
			{
				// StopEmitting lets particles already emitted live out their lifetime instead of
				// clearing them.
				buildPlanePS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
			if (buildPlaneLight != null)
			{
				buildPlaneLight.enabled = false;
			}
			killedBuildPlaneParticles = true;
		}
		if (!killedCubeParticles && progress >= data.cubeParticleKillSwitchTiming)
		{
			if (fallingCubesPS != null)
			{
				fallingCubesPS.Stop(true, ParticleSystemStopBehavior.StopEmitting);
			}
			killedCubeParticles = true;
		}
		if (!playedComplete && progress >= data.buildCompleteTiming)
		{
			if (data.useParticleSystems && buildCompletePS != null)
			{
				buildCompletePS.Play();
			}
			playedComplete = true;
		}
		if (!playedDrop && progress >= data.dropTiming)
		{
			if (data.useParticleSystems && cooloffPS != null)
			{
				cooloffPS.Play();
			}
			playedDrop = true;
		}
		// At full progress the particle systems' GameObjects are deactivated. The turned-off flags
		// make the SetActive calls happen only once, even though this branch is entered on every
		// later update.
		if (progress >= 1f)
		{
			if (!turnedOffCubeParticles && fallingCubesPS != null)
			{
				fallingCubesPS.gameObject.SetActive(false);
			}
			if (!turnedOffBuildPlaneParticles && buildPlanePS != null)
			{
				buildPlanePS.gameObject.SetActive(false);
			}
			if (!turnedOffCompleteParticles && buildCompletePS != null)
			{
				buildCompletePS.gameObject.SetActive(false);
			}
			turnedOffCubeParticles = true;
			turnedOffBuildPlaneParticles = true;
			turnedOffCompleteParticles = true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void ClearReferences()
	{
		// Resets the belt reference to the invalid sentinel value.
		instRef = MachineInstanceRef<ConveyorInstance>.INVALID_REFERENCE;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool IsAlive()
	{
		// This becomes false only after the drop has played and progress has reached 1. With
		// dropTiming inside 0..1, both conditions hold once progress reaches 1; if it never does,
		// the effect stays alive.
		return !playedDrop || !turnedOffCompleteParticles;
	}

	public bool startedCubeParticles;

	public bool killedCubeParticles;

	public bool turnedOffCubeParticles;

	public bool startedBuildPlaneParticles;

	public bool killedBuildPlaneParticles;

	public bool turnedOffBuildPlaneParticles;

	public bool playedComplete;

	public bool turnedOffCompleteParticles;

	public bool playedDrop;

	public bool triggeredScreenshake;

	/// <summary>
	/// Copied into uvBackwards as 1f or 0f on each setup.
	/// </summary>
	public bool buildBackwards;

	/// <summary>
	/// startProgress and endProgress are the range that UpdateEffect maps curved progress 0..1 onto
	/// for the shader.
	/// </summary>
	public float startProgress;

	public float endProgress;

	public MachineInstanceRef<ConveyorInstance> instRef;
}
