// Token: 0x02000880 RID: 2176
public interface IResourceContainer
{
	// Token: 0x06003A8E RID: 14990
	bool CanAcceptResourceFromInserter(int resId);

	// Token: 0x06003A8F RID: 14991
	bool TakeAvailableRes(out ResourceStack stack, int filterType = -1, int maxCount = 1);

	// Token: 0x06003A90 RID: 14992
	bool AddResources(int resId, out int remainder, int count = 1);

	// Token: 0x06003A91 RID: 14993
	bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType);
}
