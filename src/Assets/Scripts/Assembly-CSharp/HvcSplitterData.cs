/*
 * Serializable splitter record: minimum grid corner and port connections.
 */
using UnityEngine;

[System.Serializable]
public struct HvcSplitterData
{
	public Vector3Int minGridPos;
	public HVCPortConnection[] portConns;
}
