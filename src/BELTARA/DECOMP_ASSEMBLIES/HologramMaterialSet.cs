using NaughtyAttributes;
using UnityEngine;

// Token: 0x0200089A RID: 2202
[CreateAssetMenu(fileName = "Hologram Material Set", menuName = "Holograms/Material Set")]
public class HologramMaterialSet : ScriptableObject
{
	// Token: 0x040036BC RID: 14012
	public bool useDepthMasks;

	// Token: 0x040036BD RID: 14013
	public bool hideOnDefault;

	// Token: 0x040036BE RID: 14014
	[HideIf("hideOnDefault")]
	public Material defaultHologram;

	// Token: 0x040036BF RID: 14015
	[HideIf("hideOnDefault")]
	public Material defaultHologramDepthMask;

	// Token: 0x040036C0 RID: 14016
	[Space(10f)]
	public bool hideOnInvalid;

	// Token: 0x040036C1 RID: 14017
	[HideIf("hideOnInvalid")]
	public Material invalidHologram;

	// Token: 0x040036C2 RID: 14018
	[HideIf("hideOnInvalid")]
	public Material invalidHologramDepthMask;

	// Token: 0x040036C3 RID: 14019
	[Space(10f)]
	public bool hideOnDeconstruct;

	// Token: 0x040036C4 RID: 14020
	[HideIf("hideOnDeconstruct")]
	public Material deconstructHologram;

	// Token: 0x040036C5 RID: 14021
	[HideIf("hideOnDeconstruct")]
	public Material deconstructHologramDepthMask;

	// Token: 0x040036C6 RID: 14022
	[Space(10f)]
	public bool hideOnOutOfInventory;

	// Token: 0x040036C7 RID: 14023
	[HideIf("hideOnOutOfInventory")]
	public Material outOfInventoryHologram;

	// Token: 0x040036C8 RID: 14024
	[HideIf("hideOnOutOfInventory")]
	public Material outOfInventoryHologramDepthMask;

	// Token: 0x040036C9 RID: 14025
	[Space(10f)]
	public bool hideOnBuildEffect;

	// Token: 0x040036CA RID: 14026
	[HideIf("hideOnBuildEffect")]
	public Material buildEffectHologram;

	// Token: 0x040036CB RID: 14027
	[HideIf("hideOnBuildEffect")]
	public Material buildEffectHologramDepthMask;

	// Token: 0x040036CC RID: 14028
	[HideIf("hideOnBuildEffect")]
	public Material buildEffect;

	// Token: 0x040036CD RID: 14029
	[Space(10f)]
	public bool useDynamicEmission;
}
