using UnityEngine;

// Token: 0x02000630 RID: 1584
public class ContextualSound : MonoBehaviour
{
	// Token: 0x04001FE2 RID: 8162
	public SoundType soundType;
}
