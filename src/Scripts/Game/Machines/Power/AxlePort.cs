/*
 * Describes an axle connection on a grid. Its anchor is the grid centre's offset from a given grid
 * position.
 */
using UnityEngine;

public struct AxlePort
{
	public Vector3 gridCenter;
	public Vector2Int gridDims;
	public Vector3 direction;
	public bool isEndPort;
	public Vector3 offsetFromPivot;

	public Vector3 GetGridRelativeAnchor(Vector3 gridPos)
	{
		return gridCenter - gridPos;
	}
}
