using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Rendering;

// Token: 0x02000777 RID: 1911
public class CrossSectionCreator : MonoBehaviour
{
	// Token: 0x04003111 RID: 12561
	[Range(2f, 12f)]
	[SerializeField]
	public int numSections;

	// Token: 0x04003112 RID: 12562
	[SerializeField]
	public bool flipCamera;

	// Token: 0x04003113 RID: 12563
	[SerializeField]
	public Vector2Int perVoxelDimensions;

	// Token: 0x04003114 RID: 12564
	[SerializeField]
	public BuilderInfo info;

	// Token: 0x04003115 RID: 12565
	[Space(10f)]
	[SerializeField]
	public Material crossSectionMaterial;

	// Token: 0x04003116 RID: 12566
	[SerializeField]
	public Camera cam;

	// Token: 0x04003117 RID: 12567
	public RenderTexture rt;

	// Token: 0x04003118 RID: 12568
	public Texture2D tex;
}
