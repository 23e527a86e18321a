using System.Collections.Generic;
using UnityEngine;

public class HvcMeshManager
{
	public Dictionary<uint, BezierCableMesh> meshes;
	public Queue<BezierCableMesh> unused;
	public BezierCableMesh prefab;
	public Material[] defaultCableMaterials;
	public Material[] eraseCableMaterials;
	public static HvcMeshManager instance;
}
