/*
 * Scene object for one cable drawn along a spline, with a plug and collider at each end.
 * VisualUpdate moves the spline's start and end points onto the first and last attach knots. When
 * the material override is active, it also gives both plugs that material.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;
using UnityEngine.Rendering;

public class StreamableHighVoltageCable : MonoBehaviour
{
	public MeshRenderer startPlug;
	public MeshRenderer endPlug;
	public Collider startPlugCollider;
	public Collider endPlugCollider;
	public CurvyGenerator curvyGenerator;
	public CreateMesh curvyCreateMesh;
	public CurvySpline curvySpline;
	public CurvySplineSegment startPt;
	public CurvySplineSegment controlPtA;
	public CurvySplineSegment controlPtB;
	public CurvySplineSegment endPt;
	public int poolSize;
	public const float BEZIER_CONSTANT_SMALL = 0.2f;
	public const float BEZIER_CONSTANT_BIG = 2f;
	/// <summary>
	/// Starts with two slots, one per end.
	/// </summary>
	public CableAttachPoint[] attachPositions = new CableAttachPoint[2];
	public VolumeParameter<Material> matOverride = new VolumeParameter<Material>();
	public VolumeParameter<Material> cableMaterial = new VolumeParameter<Material>();

	public void VisualUpdate()
	{
		// With no attach points there is nothing to follow; with one, both ends use the same knot.
		if (attachPositions.Length == 0)
		{
			return;
		}
		CableKnot startKnot = attachPositions[0].knot;
		CableKnot endKnot = attachPositions[attachPositions.Length - 1].knot;
		startPt.transform.SetPositionAndRotation(startKnot.Position, startKnot.Rotation);
		endPt.transform.SetPositionAndRotation(endKnot.Position, endKnot.Rotation);
		// When the override is off, the plugs keep their current materials.
		if (cableMaterial.overrideState)
		{
			startPlug.sharedMaterial = cableMaterial.value;
			endPlug.sharedMaterial = cableMaterial.value;
		}
	}
}
