/*
 * Visuals for one cable: transforms for both end points and plugs, renderers and material sets for
 * default and erase looks, connector cubes, the Bezier mesh and its prefab, and an audio source
 * for the end point. The splitter matrices are marked non-serialized, so Unity does not save them.
 */
using UnityEngine;

public class HighVoltageCableVisuals : MachineVisuals<HighVoltageCableInstance, HighVoltageCableDefinition>
{
	public Transform startPtXfm;
	public Transform endPtXfm;
	public Transform startPlugXfm;
	public Transform endPlugXfm;
	[Space(10f)]
	public MeshRenderer startPlugRenderer;
	public MeshRenderer endPlugRenderer;
	public MeshRenderer startConnectorCubeRenderer;
	public MeshRenderer endConnectorCubeRenderer;
	public Material[] defaultPlugMaterials;
	public Material[] erasePlugMaterials;
	public Material[] defaultCableMaterials;
	public Material[] eraseCableMaterials;
	[Space(10f)]
	public GameObject startConnectorCube;
	public GameObject endConnectorCube;
	public BezierCableMesh cableMesh;
	public BezierCableMesh cableMeshPrefab;
	[System.NonSerialized]
	public Matrix4x4 startSplitterTRSMatrix;
	[System.NonSerialized]
	public Matrix4x4 endSplitterTRSMatrix;
	/// <summary>
	/// Holds end point positions for debugging.
	/// </summary>
	public Vector3 _debugLastStartPtPos;
	public Vector3 _debugLastEndPtPos;
	[Header("Audio")]
	[SerializeField]
	public FMODAudioSource endPtActiveAudio;
	public int startConnIndex;
	public int endConnIndex;
}
