using System;
using UnityEngine;

// Token: 0x0200087E RID: 2174
[Serializable]
public struct BakedMachineParticleData
{
	// Token: 0x0400366F RID: 13935
	public bool isStatic;

	// Token: 0x04003670 RID: 13936
	public int matrixIndex;

	// Token: 0x04003671 RID: 13937
	public bool[] instanceStatics;

	// Token: 0x04003672 RID: 13938
	public int[] instanceMatrixIndices;

	// Token: 0x04003673 RID: 13939
	public BakedMachineParticleData.BakedChildParticleData[] childParticleData;

	// Token: 0x04003674 RID: 13940
	public NestedParticleSystem nestedParticleSystemPrefab;

	// Token: 0x04003675 RID: 13941
	public GameObject particleSystemPrefab;

	// Token: 0x0200087F RID: 2175
	[Serializable]
	public struct BakedChildParticleData
	{
		// Token: 0x04003676 RID: 13942
		public ParticleSystem ps;

		// Token: 0x04003677 RID: 13943
		public Vector3 localPos;

		// Token: 0x04003678 RID: 13944
		public Quaternion localRot;

		// Token: 0x04003679 RID: 13945
		public Vector3 localScale;

		// Token: 0x0400367A RID: 13946
		public int parentIndex;

		// Token: 0x0400367B RID: 13947
		public bool useSubEmitters;

		// Token: 0x0400367C RID: 13948
		public int[] subEmitterIndices;

		// Token: 0x0400367D RID: 13949
		public bool useCrossRefCollision;

		// Token: 0x0400367E RID: 13950
		public int collisionSystemIndex;

		// Token: 0x0400367F RID: 13951
		public int collisionChildIndex;
	}
}
