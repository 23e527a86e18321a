using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

// Token: 0x0200089C RID: 2204
public class HologramPreview : MonoBehaviour
{
	// Token: 0x040036DE RID: 14046
	[Header("General")]
	public BuilderInfo buildInfo;

	// Token: 0x040036DF RID: 14047
	public HologramPreview.BuilderInfoMaterialVariation[] builderVariations;

	// Token: 0x040036E0 RID: 14048
	public bool isSubComponent;

	// Token: 0x040036E1 RID: 14049
	[ShowIf("isSubComponent")]
	public string subComponentName;

	// Token: 0x040036E2 RID: 14050
	[Space(10f)]
	public List<HologramPreview.MaterialSetToRenderers> materialRendererSets;

	// Token: 0x040036E3 RID: 14051
	[Space(10f)]
	public bool usePointLight;

	// Token: 0x040036E4 RID: 14052
	[ShowIf("usePointLight")]
	public Light pointLight;

	// Token: 0x040036E5 RID: 14053
	[Space(10f)]
	public BuildEffect buildEffect;

	// Token: 0x040036E6 RID: 14054
	[Header("Mesh Variations")]
	public bool useVariations;

	// Token: 0x040036E7 RID: 14055
	[ShowIf("useVariations")]
	public HologramPreview.MeshVariationSet[] meshVariationSets;

	// Token: 0x040036E8 RID: 14056
	[Header("Axle Connector")]
	public bool useAxleConnectors;

	// Token: 0x040036E9 RID: 14057
	[ShowIf("useAxleConnectors")]
	public List<Transform> axles;

	// Token: 0x040036EA RID: 14058
	[Header("HVC")]
	public bool useHVC;

	// Token: 0x040036EB RID: 14059
	[ShowIf("useHVC")]
	public List<Transform> startHvcConnectors;

	// Token: 0x040036EC RID: 14060
	[ShowIf("useHVC")]
	public List<Transform> endHvcConnectors;

	// Token: 0x0200089D RID: 2205
	[System.Serializable]
	public class AxleConnectorData
	{
		// Token: 0x040036ED RID: 14061
		public Vector3 position;

		// Token: 0x040036EE RID: 14062
		public Quaternion rotation;

		// Token: 0x040036EF RID: 14063
		public Vector3 localScale;

		// Token: 0x040036F0 RID: 14064
		public List<HologramPreview.MaterialSetToRenderers> materialRendererSets;
	}

	// Token: 0x0200089E RID: 2206
	[System.Serializable]
	public class BuilderInfoMaterialVariation
	{
		// Token: 0x040036F1 RID: 14065
		public BuilderInfo builderInfo;

		// Token: 0x040036F2 RID: 14066
		public List<HologramMaterialSet> originalMaterialSet;

		// Token: 0x040036F3 RID: 14067
		public List<HologramMaterialSet> alternateMaterialSet;
	}

	// Token: 0x0200089F RID: 2207
	[System.Serializable]
	public class MaterialSetToRenderers
	{
		// Token: 0x040036F4 RID: 14068
		[Expandable]
		public HologramMaterialSet material;

		// Token: 0x040036F5 RID: 14069
		public List<Renderer> renderers;

		// Token: 0x040036F6 RID: 14070
		public List<HologramPreview.RendererWithInt> renderersWithIndex;
	}

	// Token: 0x020008A0 RID: 2208
	public enum MaterialType
	{
		// Token: 0x040036F8 RID: 14072
		None,
		// Token: 0x040036F9 RID: 14073
		Default,
		// Token: 0x040036FA RID: 14074
		Invalid,
		// Token: 0x040036FB RID: 14075
		Deconstruct,
		// Token: 0x040036FC RID: 14076
		OutOfInventory,
		// Token: 0x040036FD RID: 14077
		BuildEffect
	}

	// Token: 0x020008A1 RID: 2209
	[System.Serializable]
	public struct MeshVariationSet
	{
		// Token: 0x040036FE RID: 14078
		public List<Transform> renderers;
	}

	// Token: 0x020008A2 RID: 2210
	[System.Serializable]
	public class RendererList
	{
		// Token: 0x040036FF RID: 14079
		public List<Renderer> renderers;
	}

	// Token: 0x020008A3 RID: 2211
	[System.Serializable]
	public class RendererWithInt
	{
		// Token: 0x04003700 RID: 14080
		public Renderer renderer;

		// Token: 0x04003701 RID: 14081
		public int materialIndex;
	}
}
