/*
 * Groups matrix-related structs. Only MachineMatrixData carries data: an array of matrices.
 */
using UnityEngine;

public static class MachineMatrices
{
	public struct MachineMatrixData
	{
		public Matrix4x4[] matrices;
	}

	public struct MatrixInstData
	{
	}

	public struct OutlineRenderingInfo
	{
	}
}
