/*
 * Asset of tuning values shared by every effect built from it. It holds the prefab and pool
 * references, the light's colour gradient and range curve, and the 0..1 progress thresholds the
 * effects compare curved progress against. It also holds the optional progress curve, the rising
 * plane's start and end positions copied into each effect's property block, and size overrides for
 * the individual particle systems.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[CreateAssetMenu(fileName = "PooledBuildEffect_", menuName = "Pooled Build Effect/Default Build Effect")]
public class PooledBuildEffectData : ScriptableObject
{
	public PoolableBuildEffect buildEffectPrefab;

	public ObjectPool pool;

	public List<PoolableBuildEffect> effectsToKill;

	public bool useLight;

	[Header("Build Effect Params")]
	[Tooltip("Color Gradient over lifetime of the Point Light that emits from the rising build effect plane")]
	public Gradient buildPlaneLightColor;

	[Tooltip("Range over lifetime of the Point Light that emits from the rising build effect plane")]
	public AnimationCurve buildPlaneLightRange;

	[Space(10f)]
	public bool useParticleSystems;

	/// <summary>
	/// Read by the belt effect only; the default effect stops its build plane at
	/// cubeParticleKillSwitchTiming instead.
	/// </summary>
	[Tooltip("Timing for turning off build plane effect")]
	[Range(0f, 1f)]
	public float buildPlaneParticleKillSwitchTiming;

	[Tooltip("Timing for turning off falling cubes effect")]
	[Range(0f, 1f)]
	public float cubeParticleKillSwitchTiming;

	/// <summary>
	/// Thresholds are checked with &gt;= against curved progress, so 0 fires on the first update
	/// and 1 fires only at completion.
	/// </summary>
	[Tooltip("Timing of Spark burst effect that plays when building is finished")]
	[Range(0f, 1f)]
	public float buildCompleteTiming;

	[Tooltip("Timing of Drop and Smoke effect that plays when building is finished")]
	[Range(0f, 1f)]
	public float dropTiming;

	[Space(10f)]
	public float screenshakeStrength;

	[Range(0f, 1f)]
	public float screenshakeTiming;

	[Space(10f)]
	[Tooltip("Progress Curve for the effect. Linear line means play as normal, but tweak the curve to say prolong the ending of the effect")]
	public AnimationCurve progressCurve;

	[Space(10f)]
	[Tooltip("Time it takes for the rising build plane effect to go from bottom to top")]
	[Range(0f, 1f)]
	public float positionLerpDuration;

	/// <summary>
	/// Copied into the property block's startPoint on each setup, and localEndPos into endPoint.
	/// </summary>
	[Tooltip("Start point for the rising build plane effect")]
	public Vector3 localStartPos;

	[Tooltip("End point for the rising build plane effect")]
	public Vector3 localEndPos;

	[Header("Custom Modifications")]
	public Vector3 buildEffectSize;

	public bool useBuildEffectWindElement;

	public ParticleSystem.MinMaxCurve fallingCubesStartSize;

	[Space(10f)]
	public Vector3 completePosition;

	public Vector3 completeSize;

	public bool useCompleteWindElement;

	[Space(10f)]
	public Vector3 cooloffPosition;

	public Vector3 cooloffSize;

	public ParticleSystem.MinMaxCurve cooloffSmokeStartSize;

	public ParticleSystem.MinMaxCurve bottomSmokeBurstStartSize;

	public ParticleSystem.MinMaxCurve bottomSmokeEdgesStartSize;
}
