using System;
using UnityEngine;

// Token: 0x0200087D RID: 2173
[Serializable]
public struct BakedMachineLightData
{
	// Token: 0x0400365E RID: 13918
	public bool isStatic;

	// Token: 0x0400365F RID: 13919
	public bool isParamsStatic;

	// Token: 0x04003660 RID: 13920
	public int matrixIndex;

	// Token: 0x04003661 RID: 13921
	public bool useUnityLight;

	// Token: 0x04003662 RID: 13922
	public bool isSpotLight;

	// Token: 0x04003663 RID: 13923
	public float angle;

	// Token: 0x04003664 RID: 13924
	public bool useCookie;

	// Token: 0x04003665 RID: 13925
	public Texture cookie;

	// Token: 0x04003666 RID: 13926
	public Color color;

	// Token: 0x04003667 RID: 13927
	public float intensity;

	// Token: 0x04003668 RID: 13928
	public float range;

	// Token: 0x04003669 RID: 13929
	public bool useFastLight;

	// Token: 0x0400366A RID: 13930
	public float rangeMultiplier;

	// Token: 0x0400366B RID: 13931
	public float intensityMultiplier;

	// Token: 0x0400366C RID: 13932
	public float minRange;

	// Token: 0x0400366D RID: 13933
	public float maxRange;

	// Token: 0x0400366E RID: 13934
	[NonSerialized]
	public int cookieID;
}
