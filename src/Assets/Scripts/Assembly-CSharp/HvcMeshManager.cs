/*
 * Maps Bezier meshes to cables by Unity instance ID and queues released meshes for reuse.
 */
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

	public BezierCableMesh GetInfo(StreamableHighVoltageCable cable)
	{
		// Returns null when the map is unset or has no entry for the cable.
		return meshes != null && meshes.TryGetValue((uint)cable.GetInstanceID(), out BezierCableMesh mesh) ? mesh : null;
	}

	public void Recycle(StreamableHighVoltageCable cable, BezierCableMesh mesh)
	{
		// Does not check that the mesh belongs to the cable.
		meshes.Remove((uint)cable.GetInstanceID());
		unused.Enqueue(mesh);
	}
}
