using UnityEngine;

// Token: 0x02000979 RID: 2425
public class InteriorIDTag : MonoBehaviour
{
	// Token: 0x04003C8F RID: 15503
	public int ID;
}
