using System;
using UnityEngine;

// Token: 0x02000879 RID: 2169
[Serializable]
public struct BakedPortData
{
	// Token: 0x04003634 RID: 13876
	public bool isStatic;

	// Token: 0x04003635 RID: 13877
	public int matrixIndex;

	// Token: 0x04003636 RID: 13878
	public int indexAmongSubType;

	// Token: 0x04003637 RID: 13879
	public PortType portType;

	// Token: 0x04003638 RID: 13880
	public Matrix4x4 offsetMat;
}
