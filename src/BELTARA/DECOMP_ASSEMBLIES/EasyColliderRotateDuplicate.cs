using System;
using UnityEngine;

// Token: 0x02000678 RID: 1656
[Serializable]
public class EasyColliderRotateDuplicate
{
	// Token: 0x04002235 RID: 8757
	public bool enabled;

	// Token: 0x04002236 RID: 8758
	public EasyColliderRotateDuplicate.ROTATE_AXIS axis;

	// Token: 0x04002237 RID: 8759
	public int NumberOfDuplications;

	// Token: 0x04002238 RID: 8760
	public float StartRotation;

	// Token: 0x04002239 RID: 8761
	public float EndRotation;

	// Token: 0x0400223A RID: 8762
	public GameObject pivot;

	// Token: 0x0400223B RID: 8763
	public GameObject attachTo;

	// Token: 0x02000679 RID: 1657
	public enum ROTATE_AXIS
	{
		// Token: 0x0400223D RID: 8765
		X,
		// Token: 0x0400223E RID: 8766
		Y,
		// Token: 0x0400223F RID: 8767
		Z
	}
}
