using System.Collections.Generic;

// Token: 0x02000881 RID: 2177
public interface IResourceTakeable
{
	// Token: 0x06003A92 RID: 14994
	List<ResourceStack> TakeAll();

	// Token: 0x06003A93 RID: 14995
	List<ResourceStack> PeekResourcesToTake();
}
