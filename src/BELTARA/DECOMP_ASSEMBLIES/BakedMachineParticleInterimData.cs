using UnityEngine;

// Token: 0x0200087C RID: 2172
public struct BakedMachineParticleInterimData
{
	// Token: 0x04003650 RID: 13904
	public bool isStatic;

	// Token: 0x04003651 RID: 13905
	public int matrixIndex;

	// Token: 0x04003652 RID: 13906
	public ParticleSystem ps;
}
