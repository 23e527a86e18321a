using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000882 RID: 2178
public interface IMachineInstanceRef : IResourceContainer, IResourceTakeable, IEquatable<IMachineInstanceRef>
{
	// Token: 0x1700051F RID: 1311
	// (get) Token: 0x0600396E RID: 14702
	int index { get; }

	// Token: 0x17000520 RID: 1312
	// (get) Token: 0x0600396F RID: 14703
	uint instanceId { get; }

	// Token: 0x17000521 RID: 1313
	// (get) Token: 0x06003970 RID: 14704
	MachineTypeEnum typeIndex { get; }

	// Token: 0x06003971 RID: 14705
	MachineInstanceRef<T> Cast<T>() where T : struct, IMachineInstance<T>;

	// Token: 0x06003972 RID: 14706
	List<ResourceStack> GetAllResourcesOnDeconstruct();

	// Token: 0x06003973 RID: 14707
	void SetDebugInstance(ref DebugMachineInstance debugInstance);

	// Token: 0x06003974 RID: 14708
	void Deconstruct();

	// Token: 0x06003975 RID: 14709
	void Destroy();

	// Token: 0x06003976 RID: 14710
	bool IsValid();

	// Token: 0x06003977 RID: 14711
	bool Verify();

	// Token: 0x06003978 RID: 14712
	bool VerifyType<T>() where T : struct, IMachineInstance<T>;

	// Token: 0x06003979 RID: 14713
	IUntypedMachineInstance GetReadonlyUntyped();

	// Token: 0x0600397A RID: 14714
	ref T GetTyped<T>() where T : struct, IMachineInstance<T>;

	// Token: 0x0600397B RID: 14715
	ref CommonMachineInfo GetCommonInfo();

	// Token: 0x0600397C RID: 14716
	ref GridInfo GetGridInfo();

	// Token: 0x0600397D RID: 14717
	ref PowerInfo GetPowerInfo();

	// Token: 0x0600397E RID: 14718
	GenericMachineInstanceRef AsGeneric();

	// Token: 0x0600397F RID: 14719
	ref Inventory GetInventory(int inventoryNum);

	// Token: 0x06003980 RID: 14720
	ref Inventory[] GetInventoriesList();

	// Token: 0x17000522 RID: 1314
	// (get) Token: 0x06003981 RID: 14721
	ref GridInfo gridInfo { get; }

	// Token: 0x17000523 RID: 1315
	// (get) Token: 0x06003982 RID: 14722
	BuilderInfo builderInfo { get; }

	// Token: 0x1700052A RID: 1322
	// (get) Token: 0x06003993 RID: 14739
	bool IsDamaged { get; }

	// Token: 0x06003994 RID: 14740
	void Damage();

	// Token: 0x06003995 RID: 14741
	void Repair();

	// Token: 0x06003996 RID: 14742
	void SetBottomCenter(Vector3 bottomCenter);

	// Token: 0x06003997 RID: 14743
	void SetYawRotation(int newYaw);

	// Token: 0x06003998 RID: 14744
	bool CanRotate();

	// Token: 0x06003999 RID: 14745
	bool CanErase();

	// Token: 0x0600399A RID: 14746
	bool CanModifyInventory();

	// Token: 0x0600399B RID: 14747
	bool CanModifyRecipe();

	// Token: 0x0600399C RID: 14748
	void RefreshInventoryState();
}
