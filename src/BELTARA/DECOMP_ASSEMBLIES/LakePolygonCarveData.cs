using UnityEngine;

// Token: 0x020007D1 RID: 2001
public class LakePolygonCarveData
{
	// Token: 0x0400341B RID: 13339
	public float distSmooth;

	// Token: 0x0400341C RID: 13340
	public float minX;

	// Token: 0x0400341D RID: 13341
	public float maxX;

	// Token: 0x0400341E RID: 13342
	public float minZ;

	// Token: 0x0400341F RID: 13343
	public float maxZ;

	// Token: 0x04003420 RID: 13344
	public Vector4[,] distances;
}
