using UnityEngine;

public static class MachineMatrices
{
	public struct MachineMatrixData
	{
		public Matrix4x4[] matrices;
	}
}
