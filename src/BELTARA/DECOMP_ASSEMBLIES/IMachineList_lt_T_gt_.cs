using System.Collections.Generic;
using GPUInstancer;
using UnityEngine;

// Token: 0x02000889 RID: 2185
public interface IMachineList
{
	// Token: 0x060039C9 RID: 14793
	void UpdateAll(bool shouldElapseTime, bool isRefresh);

	// Token: 0x060039CA RID: 14794
	void UpdateAllVisuals(float dt);

	// Token: 0x060039CB RID: 14795
	void UpdateHologramAnims(in float dt);

	// Token: 0x060039CC RID: 14796
	ref T GetTyped<T>(int index) where T : struct, IMachineInstance<T>;

	// Token: 0x060039CD RID: 14797
	void CopyTo(IMachineList target, bool keepVisualsData);

	// Token: 0x060039CE RID: 14798
	IUntypedMachineInstance GetReadonlyUntyped(int index);

	// Token: 0x060039CF RID: 14799
	BuilderInfo GetBuilderInfo(int index);

	// Token: 0x060039D0 RID: 14800
	void SaveAll(SaveState saveData);

	/// <summary>
	/// LoadAll takes the same SaveState type that SaveAll writes to.
	/// </summary>
	void LoadAll(SaveState saveData);

	// Token: 0x060039D1 RID: 14801
	bool VerifyIndex(int index, uint instanceID);

	// Token: 0x060039D2 RID: 14802
	bool IsValidIndex(in int index);

	// Token: 0x060039D3 RID: 14803
	bool GetStreamedInstance(int index, out IStreamedMachineInstance outlineable);

	// Token: 0x060039D4 RID: 14804
	ref CommonMachineInfo GetCommonInfo(int index);

	// Token: 0x060039D5 RID: 14805
	ref GridInfo GetGridInfo(int index);

	// Token: 0x060039D6 RID: 14806
	ref PowerInfo GetPowerInfo(int index);

	// Token: 0x060039D7 RID: 14807
	ref Inventory GetInventory(int index, int inventoryNum);

	// Token: 0x060039D8 RID: 14808
	ref Inventory[] GetInventoriesList(int index);

	// Token: 0x060039D9 RID: 14809
	void RefreshInventoryState(int index);

	// Token: 0x060039DA RID: 14810
	bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType);

	// Token: 0x060039DB RID: 14811
	IMachineDefinition GetSourceDef();

	// Token: 0x060039DC RID: 14812
	void Destroy(int index, uint instance);

	// Token: 0x060039DD RID: 14813
	int GetPlayerBuiltCount();

	// Token: 0x060039DE RID: 14814
	int GetPlayerBuiltCount(BuilderInfo info);

	// Token: 0x060039DF RID: 14815
	bool IsPlayerBuiltAmountGreaterThanOrEqualTo(BuilderInfo info, int amount);

	// Token: 0x060039E0 RID: 14816
	bool IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType objectType, int voxelArea);

	// Token: 0x060039E1 RID: 14817
	int GetCurrentArrayCount();

	// Token: 0x060039E2 RID: 14818
	void IncrementPreBuiltCount();

	// Token: 0x060039E3 RID: 14819
	bool IsAnyPowered();

	// Token: 0x060039E4 RID: 14820
	void RefreshListRefs();

	// Token: 0x060039E5 RID: 14821
	void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw);

	// Token: 0x060039E6 RID: 14822
	void MarkCollisionForRebuild(in int itemIndex);

	// Token: 0x060039E7 RID: 14823
	void MarkCountChange(bool isErase = false);

	// Token: 0x060039E8 RID: 14824
	void MarkHologramChange(in GenericMachineInstanceRef machineRef);

	// Token: 0x060039E9 RID: 14825
	void CheckIfMapNeedsRefresh(ref IMachineList[] typedMachineList);

	// Token: 0x060039EA RID: 14826
	void RefreshProximityLists(bool forceRebuildMaps, bool forceRebuildOcclusion);

	// Token: 0x060039EB RID: 14827
	void ResetListOfNonOccludedMachines();

	// Token: 0x060039EC RID: 14828
	void SetFlagForMapRefresh();

	// Token: 0x060039ED RID: 14829
	bool UpdateSharedMapMarkerList(HashSet<GPUInstancerPrefabPrototype> curSet, List<int> list);

	// Token: 0x060039EE RID: 14830
	bool HasPorts(PortType type);

	// Token: 0x060039EF RID: 14831
	bool NeedsToUpdatePorts();

	// Token: 0x060039F0 RID: 14832
	void MarkPortsForRebuild(PortType type);

	// Token: 0x060039F1 RID: 14833
	void InitSharedLists(ref List<int> tmpList1, ref List<int> tmpList2, ref List<int> tmpList3);

	// Token: 0x060039F2 RID: 14834
	void PrepoolVisuals(int indexAmongMyType, int maxToPreAllocate, int maxStepSize = -1);

	// Token: 0x060039F3 RID: 14835
	void ClearAllVisuals();

	// Token: 0x060039F4 RID: 14836
	void ResyncVisualsLists(IMachineList src);

	// Token: 0x060039F5 RID: 14837
	int GetCurrentMachinesPlayingAudioCount();

	/// <summary>
	/// _maxSize has a setter, unlike liveMachineCount, which is read-only.
	/// </summary>
	int _maxSize { get; set; }

	/// <summary>
	/// This is a read-only count; callers cannot set it through this interface.
	/// </summary>
	int liveMachineCount { get; }

	MachineTypeEnum myType { get; }

	/// <summary>
	/// Prototypes are exposed as an array through a getter only.
	/// </summary>
	GPUInstancerPrefabPrototype[] GPUIPrototypes { get; }

	bool shouldUpdateInstances { get; set; }

	/// <summary>
	/// CreateNewMachineList takes no size; Init below takes an explicit count.
	/// </summary>
	void CreateNewMachineList();

	/// <summary>
	/// keepVisualsData matches the flag of the same name on CopyTo.
	/// </summary>
	IMachineList CloneToAsTarget(bool keepVisualsData);

	void ResolveOcclusionOverrides();

	/// <summary>
	/// Pairs with VerifyIndex, which takes the same index plus an instance id.
	/// </summary>
	uint GetInstanceIdAtIndex(int index);

	void FlagDebugMachines();

	/// <summary>
	/// Same defaults as IResourceContainer.TakeAvailableRes, with the machine's index added first.
	/// </summary>
	bool TakeAvailableRes(int index, out ResourceStack stack, int filterType = -1, int maxCount = 1);

	/// <summary>
	/// Mirrors IResourceContainer.AddResources with an index added; count defaults to 1.
	/// </summary>
	bool AddResources(int index, int resId, out int remainder, int count = 1);

	/// <summary>
	/// Peek and TakeAll mirror IResourceTakeable, addressed by index.
	/// </summary>
	List<ResourceStack> PeekResourcesToTake(int index);

	List<ResourceStack> TakeAll(int index);

	/// <summary>
	/// Index form of IMachineInstanceRef.GetAllResourcesOnDeconstruct, returning a list.
	/// </summary>
	List<ResourceStack> GetAllResourcesOnDeconstruct(int index);

	void Init(int count);

	/// <summary>
	/// Takes a source list and an index, whereas CopyTo above takes a target instead.
	/// </summary>
	void CopyFrom(IMachineList srcList, int index);

	void Advance();
}
