/*
 * Lightweight handle to one machine, made of an index within its type's list, the machine type and
 * an instance id, whose data accessors all go through MachineManager.instance with this handle.
 * Equality and hashing use exactly those three fields, while the mutable completion flag is left
 * out. IsValid inspects only the handle itself, and Verify asks the manager about it. Grid helpers
 * find face-adjacent neighbor machines and the machine directly below. The parent lookup goes from
 * the common info's game object to its IndustryMachine component.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public struct GenericMachineInstanceRef : IEquatable<IMachineInstanceRef>, IEquatable<GenericMachineInstanceRef> {
    /// <summary>
    /// Position in the type's machine list; negative values make IsValid return false.
    /// </summary>
    public readonly int _index;
    /// <summary>
    /// Compared together with index and type in equality and hashing.
    /// </summary>
    public readonly uint _instanceId;
    public readonly MachineTypeEnum _typeIndex;
    /// <summary>
    /// Mutable flag that both constructors clear and that Equals and GetHashCode ignore, so refs
    /// that compare equal can still differ here.
    /// </summary>
    public bool previouslyCompletedCondition;

    public const int INVALID_ID = -1;

    /// <summary>
    /// Index -1 and INVALID_TYPE make IsValid return false for this ref; its instance id is 0.
    /// </summary>
    public static readonly GenericMachineInstanceRef INVALID_REFERENCE = new GenericMachineInstanceRef(INVALID_ID, MachineTypeEnum.INVALID_TYPE, 0);

    public int index {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _index;
    }

    public uint instanceId {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _instanceId;
    }

    public MachineTypeEnum typeIndex {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _typeIndex;
    }

    /// <summary>
    /// Resolved by the manager on every read rather than stored in the handle.
    /// </summary>
    public BuilderInfo builderInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => MachineManager.instance.GetBuilderInfo(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef(int newIndex, MachineTypeEnum newTypeIndex, uint newInstanceId) {
        _index = newIndex;
        _typeIndex = newTypeIndex;
        _instanceId = newInstanceId;
        previouslyCompletedCondition = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef(IMachineInstanceRef instance) {
        _index = instance.index;
        _typeIndex = instance.typeIndex;
        _instanceId = instance.instanceId;
        previouslyCompletedCondition = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValid() {
        // Uses only the handle's own fields and does not consult the manager; Verify does that.
        return _index >= 0 && _typeIndex != MachineTypeEnum.INVALID_TYPE && _typeIndex != MachineTypeEnum.NONE;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef AsGeneric() {
        // Returns a copy of the struct, including the completion flag.
        return this;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Cast<T>() where T : struct, IMachineInstance<T> {
        // Builds a typed ref with the same index, id and type; T is not compared with the stored
        // type here.
        return new MachineInstanceRef<T>(_index, _instanceId, _typeIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Verify() {
        return MachineManager.instance.VerifyRef(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy() {
        MachineManager.instance.Destroy(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetTyped<T>() where T : struct, IMachineInstance<T> {
        // Returns a reference into the manager's storage, so writes through it change the
        // machine's data itself.
        return ref MachineManager.instance.GetTyped<T>(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped() {
        // Indexes the type's machine list directly by index instead of passing the whole handle,
        // so the instance id plays no part here.
        return MachineManager.instance.GetMachineList(_typeIndex).GetReadonlyUntyped(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo() {
        return ref MachineManager.instance.GetCommonInfo(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo() {
        return ref MachineManager.instance.GetGridInfo(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo() {
        return ref MachineManager.instance.GetPowerInfo(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(int inventoryNum) {
        return ref MachineManager.instance.GetInventory(this, inventoryNum);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory[] GetInventoriesList() {
        // Returns the inventories array by reference from the type's list, so assigning through it
        // replaces the stored array.
        return ref MachineManager.instance.GetMachineList(_typeIndex).GetInventoriesList(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object obj) {
        // Boxed refs of this struct use the field comparison, other IMachineInstanceRef objects
        // use the interface comparison, and anything else, including null, gives false.
        switch (obj) {
            case GenericMachineInstanceRef genericRef:
                return Equals(genericRef);
            case IMachineInstanceRef anyRef:
                return Equals(anyRef);
            default:
                return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(IMachineInstanceRef otherRef) {
        // Compares through the interface properties, and a null ref is never equal.
        return otherRef != null &&
            _index == otherRef.index &&
            _instanceId == otherRef.instanceId &&
            _typeIndex == otherRef.typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(GenericMachineInstanceRef otherRef) {
        // The completion flag is not compared.
        return _index == otherRef._index &&
            _instanceId == otherRef._instanceId &&
            _typeIndex == otherRef._typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator ==(GenericMachineInstanceRef a, GenericMachineInstanceRef b) {
        return a.Equals(b);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool operator !=(GenericMachineInstanceRef a, GenericMachineInstanceRef b) {
        return !a.Equals(b);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode() {
        // Hashes exactly the fields that Equals compares, so equal refs hash alike.
        return HashCode.Combine(_index, _instanceId, (int) _typeIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsConveyor() {
        return _typeIndex == MachineTypeEnum.Conveyor;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsPort() {
        return _typeIndex == MachineTypeEnum.Assembler;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() {
        // For example, a Conveyor at index 4 with id 17 prints as Conveyor[4] id:17.
        return $"{_typeIndex}[{_index}] id:{_instanceId}";
    }

    /// <summary>
    /// Shared by every caller that gets no parent, so it has to stay empty.
    /// </summary>
    public static readonly List<int> noIndicesLookup = new List<int>();

    public IndustryMachine parent {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            // Invalid handles return null before any manager storage is read.
            if (!IsValid()) {
                return null;
            }
            GameObject obj = GetCommonInfo().refGameObj;
            // Both a missing game object and a missing IndustryMachine component yield null.
            return obj != null ? obj.GetComponent<IndustryMachine>() : null;
        }
    }

    public List<int> inputIndicesLookup {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            IndustryMachine machine = parent;
            // Falls back to the shared empty list, so callers can iterate without a null check.
            return machine != null ? machine.inputIndicesLookup : noIndicesLookup;
        }
    }

    public List<int> outputIndicesLookup {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            IndustryMachine machine = parent;
            return machine != null ? machine.outputIndicesLookup : noIndicesLookup;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<GenericMachineInstanceRef> GetImmediateNeighborsUnsafe(WorldGrid world) {
        // A new list is allocated on every call.
        List<GenericMachineInstanceRef> neighbors = new List<GenericMachineInstanceRef>();
        GridInfo gridInfo = GetGridInfo();
        // Scans the box formed by growing the machine's grid bounds by one cell on every side.
        for (int x = gridInfo.gridMin.x - 1; x <= gridInfo.gridMax.x + 1; x++) {
            for (int y = gridInfo.gridMin.y - 1; y <= gridInfo.gridMax.y + 1; y++) {
                for (int z = gridInfo.gridMin.z - 1; z <= gridInfo.gridMax.z + 1; z++) {
                    // Counts how many axes put the cell outside the bounds. Exactly one means a
                    // face-adjacent cell; interior cells (0) and edge or corner cells (2 or 3) are
                    // skipped. For example, with bounds x 0..1, y 0, z 0, cell (2,0,0) counts 1
                    // and is checked, while (2,1,0) counts 2 and is skipped.
                    int outside = (x < gridInfo.gridMin.x || x > gridInfo.gridMax.x ? 1 : 0) + (y < gridInfo.gridMin.y || y > gridInfo.gridMax.y ? 1 : 0) + (z < gridInfo.gridMin.z || z > gridInfo.gridMax.z ? 1 : 0);
                    if (outside != 1) {
                        continue;
                    }
                    GenericMachineInstanceRef neighbor = world.GetMachineInstanceRefAt(new Vector3Int(x, y, z));
                    // A large neighbor covers several adjacent cells, so Contains keeps one entry
                    // per machine, and cells that belong to this machine are excluded.
                    if (neighbor.IsValid() && neighbor != this && !neighbors.Contains(neighbor)) {
                        neighbors.Add(neighbor);
                    }
                }
            }
        }
        return neighbors;
    }

    public void SendMachineUpdateEvent() {
        InventoryGridUI machineUI = Player.instance != null ? Player.instance.base_UI : null;
        // Refreshes the panel only when a player exists and the panel shows this machine;
        // otherwise nothing happens.
        if (machineUI != null && machineUI.curMachine == this) {
            machineUI.RefreshWithDefaultSettings();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsStockInfo(int resourceId) {
        // Resource id 0 never matches, and invalid handles return false.
        if (!IsValid() || resourceId == 0) {
            return false;
        }
        Inventory[] inventories = GetInventoriesList();
        // A null inventory array ends the loop at once and yields false.
        for (int i = 0; inventories != null && i < inventories.Length; i++) {
            for (int j = 0; j < inventories[i].numSlots; j++) {
                // A stack counts only when it holds the resource and has a locked size above zero;
                // the first match returns.
                if (inventories[i].myStacks[j].id == resourceId && inventories[i].myStacks[j].lockedSize > 0) {
                    return true;
                }
            }
        }
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef GetNextMachine() {
        // Looks one cell below the machine's minimum corner and returns whatever
        // TryGetMachineAtCoord writes to next; the success flag is not checked.
        MachineManager.instance.TryGetMachineAtCoord(GetGridInfo().gridMin + Vector3Int.down, out GenericMachineInstanceRef next);
        return next;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearRenderingDescComponents() {
    }
}
