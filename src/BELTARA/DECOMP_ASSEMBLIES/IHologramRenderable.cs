using UnityEngine;

// Token: 0x0200087F RID: 2175
public interface IHologramRenderable
{
	// Token: 0x06003A8B RID: 14987
	void GetHologramTRSMatrix(out Matrix4x4 matrix);

	// Token: 0x06003A8C RID: 14988
	void GetHologramMaterial(out StreamedHologramData.MaterialType material);

	// Token: 0x06003A8D RID: 14989
	void GetBuildEffectPropBlockData(out PoolableBuildEffect.BuildEffectPropBlockData data);
}
