using System;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

// Token: 0x0200087A RID: 2170
[Serializable]
public struct BakedAudioData
{
	// Token: 0x04003638 RID: 13880
	public EventReference eventReference;

	// Token: 0x04003639 RID: 13881
	public bool isStatic;

	// Token: 0x0400363A RID: 13882
	public int matrixIndex;

	// Token: 0x0400363B RID: 13883
	public float range;

	// Token: 0x0400363C RID: 13884
	public bool randomizePitch;

	// Token: 0x0400363D RID: 13885
	[AllowNesting]
	[ShowIf("randomizePitch")]
	public float pitchRandomRange;

	// Token: 0x0400363E RID: 13886
	[AllowNesting]
	[ShowIf("randomizePitch")]
	public float playDelay;
}
