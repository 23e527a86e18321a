using UnityEngine;

// Token: 0x02000B3E RID: 2878
[RequireComponent(typeof(Camera))]
public class CameraEventHandler : MonoBehaviour
{
	// Token: 0x0400469E RID: 18078
	public CameraEventHandler.PreRenderEvent OnPreRenderEvent;

	// Token: 0x02000B3F RID: 2879
	// (Invoke) Token: 0x06005ECC RID: 24268
	public delegate void PreRenderEvent();
}
