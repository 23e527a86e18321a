/*
 * Settings for a staged build effect: a lit particle plane rising between two local points,
 * falling cube particles, a spark burst on completion, a drop-and-smoke burst and a screen shake.
 * Most timing fields are 0 to 1 values on the same scale as the effect's progress, and
 * progressCurve reshapes that progress. The bools at the end hold runtime state, one flag per
 * timed event.
 */
using UnityEngine;

public partial class DefaultBuildEffect : BuildEffect
{
	[Tooltip("Point Light that emits from the rising build effect plane")]
	public Light buildPlaneLight;

	[Tooltip("Color Gradient over lifetime of the Point Light that emits from the rising build effect plane")]
	public Gradient buildPlaneLightColor;

	[Tooltip("Range over lifetime of the Point Light that emits from the rising build effect plane")]
	public AnimationCurve buildPlaneLightRange;

	public bool useLight;

	[Space(10f)]
	public bool useParticleSystems;

	[Tooltip("Rising build effect plane's particle system")]
	public ParticleSystem buildPlanePS;

	public ParticleSystem fallingCubesPS;

	/// <summary>
	/// Kept between 0 and 1 by the inspector slider, like buildCompleteTiming, dropTiming and
	/// screenshakeTiming.
	/// </summary>
	[Range(0f, 1f)]
	public float cubeParticleKillSwitchTiming;

	[Tooltip("Spark burst effect that plays in stage 5")]
	public ParticleSystem buildCompletePS;

	[Tooltip("Timing of Spark burst effect that plays in stage 5")]
	[Range(0f, 1f)]
	public float buildCompleteTiming;

	[Tooltip("Drop and Smoke effect that plays in stage 6")]
	public ParticleSystem dropPS;

	[Tooltip("Timing of Drop and Smoke effect that plays in stage 6")]
	[Range(0f, 1f)]
	public float dropTiming;

	[Space(10f)]
	public float screenshakeStrength;

	[Range(0f, 1f)]
	public float screenshakeTiming;

	[Space(10f)]
	[Tooltip("Progress Curve for the effect. Linear line means play as normal, but tweak the curve to say prolong the ending of the effect")]
	public AnimationCurve progressCurve;

	/// <summary>
	/// The Range attribute also caps this duration at 1 in the inspector, even though the tooltip
	/// describes it as a time.
	/// </summary>
	[Space(10f)]
	[Tooltip("Time it takes for the rising build plane effect to go from bottom to top")]
	[Range(0f, 1f)]
	public float positionLerpDuration;

	[Tooltip("Start point for the rising build plane effect")]
	public Vector3 localStartPos;

	[Tooltip("End point for the rising build plane effect")]
	public Vector3 localEndPos;

	[Space(10f)]
	public ParticleSystem[] maskedParticleSystems;

	/// <summary>
	/// Unity does not serialize a MaterialPropertyBlock, so the inspector cannot set this field.
	/// </summary>
	public MaterialPropertyBlock propBlock;

	/// <summary>
	/// Flags for the cube kill switch, the completion burst, its shutdown, the drop and the screen
	/// shake.
	/// </summary>
	public bool killedCubeParticles;

	public bool playedComplete;

	public bool turnedOffComplete;

	public bool playedDrop;

	public bool triggeredScreenshake;
}
