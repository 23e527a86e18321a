/*
 * Abstract base for build effects. It declares the lifecycle that subclasses implement: a setup
 * call, repeated progress updates, a reference reset and an aliveness check. It also holds the
 * light and particle-system references those subclasses start and stop, plus the property-block
 * values they write and GetPropBlockData copies out.
 */
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

public abstract class PoolableBuildEffect : MonoBehaviour
{
	/// <summary>
	/// Subclasses reset their stage flags here, so this must run before each use's UpdateEffect
	/// calls.
	/// </summary>
	public abstract void SetupEffect(bool isErasing, in BuilderInfo info, in PooledBuildEffectData data);

	public abstract void UpdateEffect(in float uncurvedProgress, in BuilderInfo info, in PooledBuildEffectData data);

	public abstract void ClearReferences();

	/// <summary>
	/// Subclasses return false only once their last stages have run.
	/// </summary>
	public abstract bool IsAlive();

	[Tooltip("Point Light that emits from the rising build effect plane")]
	public Light buildPlaneLight;

	[Tooltip("Rising build effect plane's particle system")]
	public ParticleSystem buildPlanePS;

	public ParticleSystem fallingCubesPS;

	public bool hasBuildEffectWindElement;

	/// <summary>
	/// ShowIf only hides the field in the inspector when the flag is false; the reference itself is
	/// kept.
	/// </summary>
	[ShowIf("hasBuildEffectWindElement")]
	public ParticleSystem buildEffectWindElementPS;

	[Tooltip("Spark burst effect that plays in stage 5")]
	public ParticleSystem buildCompletePS;

	public bool hasCompleteWindElement;

	[ShowIf("hasCompleteWindElement")]
	public ParticleSystem completeWindElementPS;

	[Space(10f)]
	[Tooltip("Drop and Smoke effect that plays in stage 6")]
	public ParticleSystem cooloffPS;

	public ParticleSystem cooloffSmokePS;

	public ParticleSystem cooloffBottomSmokeBurstPS;

	public ParticleSystem cooloffBottomSmokeEdgesPS;

	public ParticleSystem[] maskedParticleSystems;

	public PoolableBuildEffect.BuildEffectPropBlockData propBlockData;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void GetPropBlockData(out PoolableBuildEffect.BuildEffectPropBlockData data)
	{
		// The struct is copied, so the caller gets a snapshot that later updates do not change.
		data = propBlockData;
	}

	/// <summary>
	/// isErasing and uvBackwards are stored as 0f or 1f floats.
	/// </summary>
	public struct BuildEffectPropBlockData
	{
		public float isErasing;

		public float progress;

		public float uvRescale;

		public float uvOffset;

		public float uvBackwards;

		public Vector3 startPoint;

		public Vector3 endPoint;
	}
}
