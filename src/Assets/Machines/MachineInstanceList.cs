/*
 * Stores every machine of one definition as structs in a growable array, with a parallel id array
 * in which 0 marks a free slot. Destroy zeroes a slot and pushes its index on a stack that Add
 * reuses, so indices stay stable and curCount only rises. Callers address a machine by an (index,
 * id) pair, which VerifyIndex checks. Common, grid and power info are reached by ref through each
 * element's own accessors. The definition supplies deconstruct, save, load and resource delegates.
 * CopyTo and CloneToAsTarget clone whole arrays, while Init(count), CopyFrom and Advance fill a
 * target list slot by slot.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GPUInstancer;
using UnityEngine;

public class MachineInstanceList<T, V> : IMachineList where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
    public V myDef;
    public MachineTypeEnum myType { get; set; }
    /// <summary>
    /// Element storage. instanceIds and the side arrays that Add grows keep the same length, so one
    /// index addresses all of them.
    /// </summary>
    public T[] myInstances = new T[16];
    /// <summary>
    /// Machine id per slot. A 0 marks a free slot, so a machine added with id 0 would be skipped by
    /// every loop and would fail VerifyIndex.
    /// </summary>
    public uint[] instanceIds = new uint[16];
    /// <summary>
    /// High-water mark of used slots, freed ones included. Destroy never lowers it, so loops run up
    /// to it and skip zero ids.
    /// </summary>
    public int curCount;
    /// <summary>
    /// Machines currently present: Add raises it and Destroy lowers it, unlike curCount.
    /// </summary>
    public int liveMachineCount { get; set; }
    /// <summary>
    /// Slot written by the latest Add, or the write cursor that CopyFrom and Advance use after
    /// Init(count). LastRef reads it.
    /// </summary>
    public int lastIndex;
    public int _maxSize { get; set; } = int.MaxValue;
    public bool shouldUpdateInstances { get; set; }
    /// <summary>
    /// Count recorded through IncrementPreBuiltCount; GetPlayerBuiltCount subtracts it from
    /// liveMachineCount.
    /// </summary>
    public int preBuiltCount;
    /// <summary>
    /// Slots released by Destroy. Add pops the most recently freed one before it grows curCount.
    /// </summary>
    public Stack<int> freeIndices = new Stack<int>();
    public List<GenericMachineInstanceRef> instanceReferences = new List<GenericMachineInstanceRef>();
    /// <summary>
    /// Add stores each slot's own index here, so every entry maps a slot to itself.
    /// </summary>
    public uint[] machineIDToListIndex = new uint[16];
    public Matrix4x4[] _transformUpdateFlags = new Matrix4x4[16];
    public Vector4[] _colorUpdateFlags = new Vector4[16];
    public bool[] clearedInstanceFlags = new bool[16];
    /// <summary>
    /// The ref that Add returned for each slot; Add resizes this array together with the others.
    /// </summary>
    public MachineInstanceRef<T>[] machineRefs = new MachineInstanceRef<T>[16];
    public ColliderEntryInfo[] _colliderUpdateFlags = new ColliderEntryInfo[0];
    public Dictionary<uint, uint> machineIDToColliderListIndex = new Dictionary<uint, uint>();
    public List<int> _freeInstanceCollIds = new List<int>();
    public uint instancesUsedCollCount;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceList() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceList(V def, MachineTypeEnum type = MachineTypeEnum.NONE) {
        myType = type;
        Init(def);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceList(Type myDefType, int defaultCapacity) {
        myInstances = new T[defaultCapacity];
        instanceIds = new uint[defaultCapacity];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Init(V machineDef) {
        myDef = machineDef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateNewMachineList() {
        myInstances = new T[myInstances.Length];
        instanceIds = new uint[instanceIds.Length];
        curCount = 0;
        liveMachineCount = 0;
        freeIndices.Clear();
    }

    /// <summary>
    /// Yields copies of the live elements in slot order. Because T is a struct, changes to them
    /// never reach the list; use GetRefFromIndex to edit.
    /// </summary>
    public IEnumerable<T> elements {
        get {
            for (int i = 0; i < curCount; i++) {
                if (instanceIds[i] != 0) {
                    yield return myInstances[i];
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual MachineInstanceRef<T> Add(ref T newObj, uint newID) {
        int index;
        if (freeIndices.Count > 0) {
            index = freeIndices.Pop();
        } else {
            if (curCount >= myInstances.Length || curCount >= machineRefs.Length) {
                Array.Resize(ref myInstances, Math.Max(myInstances.Length, Math.Max(1, curCount * 2)));
                Array.Resize(ref instanceIds, myInstances.Length);
                Array.Resize(ref machineIDToListIndex, myInstances.Length);
                Array.Resize(ref _transformUpdateFlags, myInstances.Length);
                Array.Resize(ref _colorUpdateFlags, myInstances.Length);
                Array.Resize(ref clearedInstanceFlags, myInstances.Length);
                Array.Resize(ref machineRefs, myInstances.Length);
            }
            index = curCount++;
        }
        machineIDToListIndex[index] = (uint)index;
        clearedInstanceFlags[index] = false;

        myInstances[index] = newObj;
        instanceIds[index] = newID;
        lastIndex = index;
        // The stamp goes into the array element after the copy, so the caller's newObj keeps its
        // old index and id.
        ref CommonMachineInfo commonInfo = ref GetCommonInfo(index);
        commonInfo.isActive = true;
        commonInfo.index = index;
        commonInfo.instanceId = newID;
        commonInfo.typeIndex = myType;
        liveMachineCount++;
        MarkCountChange();
        machineRefs[index] = new MachineInstanceRef<T>(index, newID, myType);
        return machineRefs[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Destroy(int index, uint instance) {
        if (!VerifyIndex(index, instance)) {
            return;
        }
        T erased = myInstances[index];
        myDef.OnDeconstruct(ref erased);

        myInstances[index] = default;
        instanceIds[index] = 0;
        clearedInstanceFlags[index] = true;
        freeIndices.Push(index);
        liveMachineCount--;
        MarkCountChange(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAll(bool shouldElapseTime, bool isRefresh) {
        float dt = shouldElapseTime ? MachineManager.TICK_SIZE : 0f;
        for (int i = 0; i < curCount; i++) {
            if (instanceIds[i] != 0) {
                myInstances[i].SimUpdate(dt);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateAllVisuals(float dt) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateHologramAnims(in float dt) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T1 GetTyped<T1>(int index) where T1 : struct, IMachineInstance<T1> {
        if (typeof(T1) != typeof(T)) {
            throw new InvalidCastException($"{typeof(T1)} requested from list of {typeof(T)}");
        }
        return ref Unsafe.As<T, T1>(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void CopyTo(MachineInstanceList<T, V> newList, bool keepVisualsData) {
        newList.myDef = myDef;
        newList.myType = myType;
        newList.myInstances = (T[]) myInstances.Clone();
        newList.instanceIds = (uint[]) instanceIds.Clone();
        newList.clearedInstanceFlags = (bool[]) clearedInstanceFlags.Clone();
        newList.machineRefs = (MachineInstanceRef<T>[]) machineRefs.Clone();
        newList.machineIDToListIndex = (uint[]) machineIDToListIndex.Clone();
        newList.curCount = curCount;
        newList.liveMachineCount = liveMachineCount;
        newList.preBuiltCount = preBuiltCount;
        newList.freeIndices = new Stack<int>(freeIndices.ToArray());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyTo(IMachineList target, bool keepVisualsData) {
        CopyTo((MachineInstanceList<T, V>) target, keepVisualsData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped(int index) {
        return myInstances[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo(int index) {
        return myInstances[index].myDef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveAll(SaveState saveData) {
        if (saveData.buildings == null) {
            saveData.buildings = new List<SaveState.BuildableSaveData>();
        }

        for (int i = 0; i < curCount; i++) {
            if (instanceIds[i] == 0) {
                continue;
            }

            ref T inst = ref myInstances[i];
            ref GridInfo gridInfo = ref GetGridInfo(i);
            SaveState.BuildableSaveData buildingData = new SaveState.BuildableSaveData {
                buildType = SaveState.GetIdForResInfo(inst.myDef),
                gridMin = gridInfo.gridMin,
                gridDim = gridInfo.size,
                uid = instanceIds[i],
                _gridYaw = gridInfo.rotationIndex,
                damaged = GetCommonInfo(i).isDamaged,
            };
            // The definition writes its own state first. Inventories are saved from common info
            // only when the definition left them null.
            inst.myDef.SaveStateData(ref inst, ref buildingData);
            if (buildingData.inventories == null && GetCommonInfo(i).inventories != null) {
                buildingData.SaveInventories(GetCommonInfo(i).inventories);
            }
            if (buildingData.extraData != null) {
                buildingData.SetExtraData(buildingData.extraData);
            }
            saveData.buildings.Add(buildingData);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadAll(SaveState saveData) {
        if (saveData.buildings == null) {
            return;
        }

        foreach (SaveState.BuildableSaveData buildingData in saveData.buildings) {
            GenericMachineInstanceRef machineRef = buildingData.machineRef;
            if (machineRef.typeIndex != myType || !VerifyIndex(machineRef.index, machineRef.instanceId)) {
                continue;
            }

            ref T inst = ref myInstances[machineRef.index];
            SaveState.BuildableSaveData written = default, loaded = buildingData;
            // The runtime type of extraData is found by having the definition save the current
            // machine into a blank record. JsonUtility then parses stateJson into that type.
            if (!string.IsNullOrEmpty(loaded.stateJson)) {
                inst.myDef.SaveStateData(ref inst, ref written);
                loaded.extraData = JsonUtility.FromJson(loaded.stateJson, written.extraData.GetType());
            }
            if (loaded.inventories != null) {
                loaded.LoadInventories(ref GetCommonInfo(machineRef.index).inventories);
            }
            // Damage is taken from the record before LoadStateData, which receives the record with
            // the parsed extraData.
            GetCommonInfo(machineRef.index).isDamaged = buildingData.damaged;
            inst.myDef.LoadStateData(ref inst, loaded);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyIndex(int index, uint instanceID) {
        return IsValidIndex(index) && instanceIds[index] == instanceID;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValidIndex(in int index) {
        // Checks the range against curCount, not the array length, and requires a live id.
        return index >= 0 && index < curCount && instanceIds[index] != 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance(int index, out IStreamedMachineInstance outlineable) {
        outlineable = null;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo(int index) {
        return ref myInstances[index].GetCommonInfoRef(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo(int index) {
        return ref myInstances[index].GetGridInfoRef(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo(int index) {
        return ref myInstances[index].GetPowerInfoRef(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(int index, int inventoryNum) {
        return ref GetCommonInfo(index).inventories[inventoryNum];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory[] GetInventoriesList(int index) {
        return ref GetCommonInfo(index).inventories;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState(int index) {
        // Runs the definition's delegate on the stored element by ref; nothing happens if no
        // delegate is set.
        myDef.funcContainer.refreshInventoryState?.Invoke(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int index, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) {
        slotNum = -1;
        Inventory[] inventories = GetCommonInfo(index).inventories;
        return inventories != null && inventoryIndex >= 0 && inventoryIndex < inventories.Length && inventories[inventoryIndex].CanAddResources(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineDefinition GetSourceDef() {
        return myDef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount() {
        return liveMachineCount - preBuiltCount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetPlayerBuiltCount(BuilderInfo info) {
        return info == myDef ? GetPlayerBuiltCount() : 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAmountGreaterThanOrEqualTo(BuilderInfo info, int amount) {
        return GetPlayerBuiltCount(info) >= amount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPlayerBuiltAreaGreaterThanOrEqualTo(BuilderInfo.SnapObjectType objectType, int voxelArea) {
        if (myDef == null || myDef.objectType != objectType) {
            return false;
        }

        int area = 0;
        for (int i = 0; i < curCount; i++) {
            if (instanceIds[i] != 0) {
                ref GridInfo gridInfo = ref GetGridInfo(i);
                area += gridInfo.size.x * gridInfo.size.z;
            }
        }
        return area >= voxelArea;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentArrayCount() {
        return curCount;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncrementPreBuiltCount() {
        preBuiltCount++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsAnyPowered() {
        for (int i = 0; i < curCount; i++) {
            if (instanceIds[i] != 0 && GetPowerInfo(i).hasConnection) {
                return true;
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshListRefs() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkRotation(in GenericMachineInstanceRef instRef, in int newYaw) {
        // In an unchecked context the byte cast keeps only the low 8 bits, so yaw values must fit
        // in 0 to 255.
        GetCommonInfo(instRef.index).yawValue = (byte) newYaw;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCollisionForRebuild(in int itemIndex) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkCountChange(bool isErase = false) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkHologramChange(in GenericMachineInstanceRef machineRef) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CheckIfMapNeedsRefresh(ref IMachineList[] typedMachineList) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshProximityLists(bool forceRebuildMaps, bool forceRebuildOcclusion) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetListOfNonOccludedMachines() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetFlagForMapRefresh() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool UpdateSharedMapMarkerList(HashSet<GPUInstancerPrefabPrototype> curSet, List<int> list) {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HasPorts(PortType type) {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool NeedsToUpdatePorts() {
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkPortsForRebuild(PortType type) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitSharedLists(ref List<int> tmpList1, ref List<int> tmpList2, ref List<int> tmpList3) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PrepoolVisuals(int indexAmongMyType, int maxToPreAllocate, int maxStepSize = -1) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllVisuals() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResyncVisualsLists(IMachineList src) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetCurrentMachinesPlayingAudioCount() {
        return 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetGpuiUpdateFunction() {
    }

    public delegate void GpuiUpdateFunc(ref T curInst, ref StreamedMachineData<T, V> visData, GPUI_Manager gpuiMan, float dt, GPUI_Manager.MachineGpuiUpdateType updateMode);
    public GpuiUpdateFunc onGPUIUpdate;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void UpdateMachineColliderChanges() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetWorldspaceBaseOrigin() {
        return WorldGrid.inst.WorldGridPosToUnityWorldPos(Vector3Int.zero);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GrowFlagArray<TFlag>(ref TFlag[] flags, int growBy) {
        // Grows by growBy elements and keeps the existing entries.
        Array.Resize(ref flags, flags.Length + growBy);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void GrowColliderListIndexCache(ref Dictionary<uint, uint> cache, int growBy) {
        // Only reserves capacity; no keys are added.
        cache.EnsureCapacity(cache.Count + growBy);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void InitResourcesAndMeshes() {
    }

    public GPUInstancerPrefabPrototype[] GPUIPrototypes {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => Array.Empty<GPUInstancerPrefabPrototype>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef LastRef() {
        return new GenericMachineInstanceRef(lastIndex, myType, instanceIds[lastIndex]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineList CloneToAsTarget(bool keepVisualsData) {
        MachineInstanceList<T, V> newList = myDef.GenerateMachineList();
        CopyTo(newList, keepVisualsData);
        return newList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResolveOcclusionOverrides() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public uint GetInstanceIdAtIndex(int index) {
        return instanceIds[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FlagDebugMachines() {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakeAvailableRes(int index, out ResourceStack stack, int filterType = -1, int maxCount = 1) {
        Inventory[] inventories = GetCommonInfo(index).inventories;
        if (inventories != null) {
            for (int i = 0; i < inventories.Length; i++) {
                if (inventories[i].TakeAvailableRes(out stack, filterType, maxCount)) {
                    return true;
                }
            }
        }
        stack = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int index, int resId, out int remainder, int count = 1) {
        var addResources = myDef.funcContainer.addResources;
        if (addResources != null) {
            return addResources(ref myInstances[index], resId, out remainder, count);
        }
        return GetCommonInfo(index).AddResources(resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> PeekResourcesToTake(int index) {
        List<ResourceStack> ret = new List<ResourceStack>();
        Inventory[] inventories = GetCommonInfo(index).inventories;
        if (inventories != null) {
            for (int i = 0; i < inventories.Length; i++) {
                foreach (int resId in inventories[i].GetAllResourceTypeIds()) {
                    ret.AddRange(inventories[i].GetResourceStacks(resId));
                }
            }
        }
        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> TakeAll(int index) {
        List<ResourceStack> ret = new List<ResourceStack>();
        Inventory[] inventories = GetCommonInfo(index).inventories;
        if (inventories != null) {
            for (int i = 0; i < inventories.Length; i++) {
                foreach (int resId in inventories[i].GetAllResourceTypeIds()) {
                    int count = inventories[i].TryRemoveResources(resId, inventories[i].GetResourceCount(resId));
                    if (count > 0) {
                        ret.Add(new ResourceStack { id = resId, count = count });
                    }
                }
            }
        }
        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct(int index) {
        // The ?? also falls back to PeekResourcesToTake when the delegate exists but returns null.
        return myDef.funcContainer.getAllResourcesOnDeconstruct?.Invoke(ref myInstances[index]) ?? PeekResourcesToTake(index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(int count) {
        if (myInstances.Length < count) {
            Array.Resize(ref myInstances, count);
            Array.Resize(ref instanceIds, count);
        }
        if (machineRefs.Length < count) {
            Array.Resize(ref machineIDToListIndex, count);
            Array.Resize(ref _transformUpdateFlags, count);
            Array.Resize(ref _colorUpdateFlags, count);
            Array.Resize(ref clearedInstanceFlags, count);
            Array.Resize(ref machineRefs, count);
        }
        curCount = count;
        lastIndex = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CopyFrom(IMachineList srcList, int index) {
        // Writes source slot index into slot lastIndex without moving the cursor. GetTyped throws
        // if the source holds another type.
        myInstances[lastIndex] = srcList.GetTyped<T>(index);
        instanceIds[lastIndex] = srcList.GetInstanceIdAtIndex(index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Advance() {
        lastIndex++;
    }

    public bool Contains(ref T inst, out int id) {
        // Uses the index and id stored in the element; id receives that index even when the result
        // is false.
        ref CommonMachineInfo commonInfo = ref inst.GetCommonInfoRef(ref inst);
        id = commonInfo.index;
        return VerifyIndex(id, commonInfo.instanceId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetRefFromIndex(int index) {
        // Direct ref into storage, valid until Add next grows the arrays.
        return ref myInstances[index];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyRefFromIndex(int index, FunctionContainerForMachineInstance<T>.RefreshInventoryStateDel action) {
        // Runs action on the stored element by ref, so its changes persist.
        action(ref myInstances[index]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetIdFromEntry(ref T inst, out MachineInstanceList<T, V> container) {
        // Reads the slot index from the element's common info, which Add filled in.
        container = this;
        return inst.GetCommonInfoRef(ref inst).index;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual ITypedStreamedMachineInstance<T, V> GenerateData(int instIndex) {
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual GPUI_Manager.MachineGpuiUpdateType DetermineUpdateMode() {
        return GPUI_Manager.MachineGpuiUpdateType.None;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void RunVisualUpdates(GPUI_Manager.MachineGpuiUpdateType updateMode, GPUI_Manager.MachineGpuiUpdateType clearMode, float dt) {
        // Forwards to UpdateAllVisuals, which subclasses can override.
        UpdateAllVisuals(dt);
    }
}
