using System;
using PropStreaming;
using UnityEngine;

// Token: 0x0200087B RID: 2171
[Serializable]
public struct BakedColliderData
{
	// Token: 0x0400363F RID: 13887
	public bool isStatic;

	// Token: 0x04003640 RID: 13888
	public int matrixIndex;

	// Token: 0x04003641 RID: 13889
	public string colliderTag;

	// Token: 0x04003642 RID: 13890
	public int colliderLayer;

	// Token: 0x04003643 RID: 13891
	public MachineColliderManager.ColliderType colliderType;

	// Token: 0x04003644 RID: 13892
	public Vector3 colliderOffset;

	// Token: 0x04003645 RID: 13893
	public Vector3 colliderSize;

	// Token: 0x04003646 RID: 13894
	public float colliderRadius;

	// Token: 0x04003647 RID: 13895
	public float colliderHeight;

	// Token: 0x04003648 RID: 13896
	public int colliderDirection;

	// Token: 0x04003649 RID: 13897
	public Mesh mesh;

	// Token: 0x0400364A RID: 13898
	public bool hasSound;

	// Token: 0x0400364B RID: 13899
	public SoundType soundType;

	// Token: 0x0400364C RID: 13900
	public bool hasMenuInteractable;

	// Token: 0x0400364D RID: 13901
	public bool hasInventoryInteractable;

	// Token: 0x0400364E RID: 13902
	public bool hasExplosiveInteractable;

	// Token: 0x0400364F RID: 13903
	public bool hasGenericInteractable;
}
