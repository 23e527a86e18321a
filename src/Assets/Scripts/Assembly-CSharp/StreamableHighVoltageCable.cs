using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using UnityEngine;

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
}
