/*
 * A small, read-only handle to one machine: its slot index in the per-type list, its instance id
 * and its machine type. It holds no machine data itself. Every property and method resolves
 * through the MachineManager.instance singleton, so a handle only means something while that
 * manager's lists are live. Many accessors return by ref, so writes through them land directly in
 * the list's stored data. IsValid checks only the handle's own fields, while Verify also asks the
 * owning list whether the slot still carries the same instance id. The handle converts to
 * GenericMachineInstanceRef for APIs that take untyped references.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public readonly struct MachineInstanceRef<T> : IMachineInstanceRef, IResourceContainer, IResourceTakeable, IEquatable<IMachineInstanceRef>, IEquatable<GenericMachineInstanceRef>, IEquatable<MachineInstanceRef<T>> where T : struct, IMachineInstance<T> {
    /// <summary>
    /// Slot position inside typeBasedLists[_typeIndex]. The empty-handle constructor sets it to -1,
    /// which is what makes IsValid fail.
    /// </summary>
    public readonly int _index; 
    /// <summary>
    /// Id that the manager's idLookup is keyed by. Index-based accessors ignore it; only Verify
    /// compares it against the list, so a handle to a freed and reused slot still reads whatever
    /// now occupies that slot.
    /// </summary>
    public readonly uint _instanceId;
    public readonly MachineTypeEnum _typeIndex;

    /// <summary>
    /// Filled by the static constructor: index -1, id uint.MaxValue and type INVALID_TYPE, so
    /// IsValid returns false for it. Each closed generic type gets its own copy.
    /// </summary>
    public static readonly MachineInstanceRef<T> INVALID_REFERENCE;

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
    /// Re-reads the common info on every access rather than caching the value, so it follows later
    /// changes to the stored machine.
    /// </summary>
    public int resId {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetCommonInfo().resId;
    }

    /// <summary>
    /// Indexes typeBasedLists directly instead of going through GetMachineList, so NONE and
    /// INVALID_TYPE are not turned into the ArgumentOutOfRangeException that method throws. The ref
    /// lets callers edit the stored grid bounds in place.
    /// </summary>
    public ref GridInfo gridInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => ref MachineManager.instance.typeBasedLists[(int) _typeIndex].GetGridInfo(_index);
    }

    public BuilderInfo builderInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => MachineManager.instance.typeBasedLists[(int) _typeIndex].GetBuilderInfo(_index);
    }

    /// <summary>
    /// True when either condition holds. For example, maxConsumptionKw 0 with hasConnection true
    /// still counts as using power, and maxConsumptionKw 5 with no connection also does.
    /// </summary>
    public bool UsesPowerSystem {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => MachineManager.instance.typeBasedLists[(int) _typeIndex].GetPowerInfo(_index).maxConsumptionKw > 0f ||
            MachineManager.instance.typeBasedLists[(int) _typeIndex].GetPowerInfo(_index).hasConnection;
    }

    public bool HasPowerConnection {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => MachineManager.instance.typeBasedLists[(int) _typeIndex].GetPowerInfo(_index).hasConnection;
    }

    /// <summary>
    /// The setter writes into the list's stored power info, not into a copy, so the new
    /// satisfaction is seen by every other handle to the same slot.
    /// </summary>
    public float PowerSatisfaction {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => MachineManager.instance.typeBasedLists[(int) _typeIndex].GetPowerInfo(_index).powerSatisfaction;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => MachineManager.instance.typeBasedLists[(int) _typeIndex].GetPowerInfo(_index).powerSatisfaction = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBottomCenter(Vector3 bottomCenter) {
        // Writes straight into the stored common info of the slot at _index, without checking the
        // instance id.
        MachineManager.instance.typeBasedLists[(int) _typeIndex].GetCommonInfo(_index).bottomCenter = bottomCenter;
    }
    
    /// <summary>
    /// Rebuilds an untyped handle from the same three fields. The manager returns false for NONE or
    /// INVALID_TYPE without touching any list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedMachineInstance(out IStreamedMachineInstance streamedInstance) {
        return MachineManager.instance.GetStreamedInstance(new GenericMachineInstanceRef(index, typeIndex, instanceId), out streamedInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetYawRotation(int newYaw) {
        // The byte cast wraps values outside 0 to 255 in the default unchecked context: 256
        // becomes 0 and -1 becomes 255.
        MachineManager.instance.typeBasedLists[(int) _typeIndex].GetCommonInfo(_index).yawValue = (byte) newYaw;
    }

    public bool IsDamaged {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetCommonInfo().isDamaged;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Damage() {
        // Sets the flag through the ref returned by GetCommonInfo, so the change persists in the
        // list.
        GetCommonInfo().isDamaged = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Repair() {
        GetCommonInfo().isDamaged = false;
    }

    #region Constructors
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef(T instance) {
       // Reads index, id and type from the instance's own common info, so the handle is only as
       // correct as the data already stored in that instance.
       _index = instance.GetCommonInfoRef(ref instance).index;
       _instanceId = instance.GetCommonInfoRef(ref instance).instanceId;
       _typeIndex = instance.GetCommonInfoRef(ref instance).typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef(in GenericMachineInstanceRef instance) {
        _index = instance.index;
        _instanceId = instance.instanceId;
        _typeIndex = instance.typeIndex;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef(int newIndex, uint newInstanceId, MachineTypeEnum newTypeIndex) {
        _index = newIndex;
        _instanceId = newInstanceId;
        _typeIndex = newTypeIndex;
    }

    /// <summary>
    /// Builds an empty handle of the given type, with index -1 and id uint.MaxValue. Writing new
    /// MachineInstanceRef&lt;T&gt;() with no arguments still yields the zeroed struct default, not
    /// this constructor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef(MachineTypeEnum type = MachineTypeEnum.NONE) {
        _index=-1;
        _instanceId = uint.MaxValue;
        _typeIndex=type;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static MachineInstanceRef() {
        INVALID_REFERENCE = new MachineInstanceRef<T>(MachineTypeEnum.INVALID_TYPE);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static implicit operator GenericMachineInstanceRef(MachineInstanceRef<T> typedRef) {
        return typedRef.AsGeneric();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef AsGeneric() {
        return new GenericMachineInstanceRef(_index, _typeIndex, _instanceId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TryAssign(ref MachineInstanceRef<T> myRef, IMachineInstanceRef newVal) {
        if (newVal != null && newVal.IsValid()) {
            myRef = new MachineInstanceRef<T>(newVal.index, newVal.instanceId, newVal.typeIndex);
        } else {
            myRef = INVALID_REFERENCE;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TryAssign(ref MachineInstanceRef<T> myRef, GenericMachineInstanceRef newVal) {
        // Same rule as the interface overload, minus the null check, which a struct argument
        // cannot need.
        if (newVal.IsValid()) {
            myRef = new MachineInstanceRef<T>(newVal.index, newVal.instanceId, newVal.typeIndex);
        } else {
            myRef = INVALID_REFERENCE;
        }
    }
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)] 
    public ref T Get() {
        return ref MachineManager.instance.Get(this);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetDebugInstance( ref DebugMachineInstance debugInstance) {
        // Position of the given debug instance in the shared debug list, or -1 when it is absent.
        int targetListIndx = MachineManager.instance.debugActiveMachines.IndexOf(debugInstance);
        // Position where this machine's debug entry is expected, found through T's own lookup by
        // slot index.
        int sourceListIndx = default(T).FindInDebugMachineList(_index);

        // Without a source position there is nothing to align, so the call logs and stops before
        // any list change.
        if (sourceListIndx < 0) {
            Debug.LogError("trying to assign debug view to invalid machine! check this!");
            return;
        }
        if (targetListIndx < 0) {
            Debug.LogError("Trying to assign a debug instance with invalid change count lol");
            // An absent debug instance is appended, and its new last position becomes the target
            // for the swap below.
            targetListIndx = MachineManager.instance.debugActiveMachines.Count;
            MachineManager.instance.debugActiveMachines.Add(debugInstance);
        }

        //The same instance is at different positions - swap them
        if (sourceListIndx != targetListIndx) {
            (MachineManager.instance.debugActiveMachines[targetListIndx], MachineManager.instance.debugActiveMachines[sourceListIndx]) = (MachineManager.instance.debugActiveMachines[sourceListIndx], MachineManager.instance.debugActiveMachines[targetListIndx]);
        }

        //Apply new velocity target
        debugInstance.velocity = (default(T).ScreenPos(this) - debugInstance.position) * 5.0f;
    }

    

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyType<U>() where U : struct, IMachineInstance<U> {
        return GetReadonlyUntyped() is U;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Verify() {
        return MachineManager.instance.VerifyRef(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGet(out T inst) {
        if (IsValid() && Verify()) {
            inst = Get();
            return true;
        }
        inst = default;
        return false;
    }

    public Transform transform {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => GetCommonInfo().transform;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy() {
        MachineManager.instance.Destroy(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Deconstruct() {
        ref var thing = ref Get();
        thing.GetSpawnInfo(this, out var spawnType, out var spawnPosition, out var spawnRotation, out var spawnInventories);

        switch (spawnType) {
            case ResourceSpawnType.DEFAULT: {
                var spatialResources = ioUtils.SpawnInventoriesLog(spawnInventories, spawnRotation, spawnPosition);

                foreach (GameObject resource in spatialResources) {
                    // Each spawned object gets a random push in the machine's frame: up to 100
                    // sideways on x and z but only up to 10 on y. The object must carry a
                    // Rigidbody, or GetComponent returns null and AddForce throws.
                    resource.GetComponent<Rigidbody>().AddForce(spawnRotation * new Vector3(
                        UnityEngine.Random.Range(-100f, 100f),
                        UnityEngine.Random.Range(-10f, 10f),
                        UnityEngine.Random.Range(-100f, 100f)
                    ));
                }
                break;
            }
            case ResourceSpawnType.TABLE_SPREADING: {
                var spatialResources = ioUtils.SpawnInventoriesLog(spawnInventories, spawnRotation, spawnPosition);

                ItemInjection.SpreadItemsNearDeconstructedMachine(spatialResources, spawnPosition);
                break;
            }
            case ResourceSpawnType.DIRECT_TO_MOO_PORTAL: {
                // In this mode nothing is spawned in the world; every stack from every inventory
                // is handed to the transmission buffer instead.
                foreach (Inventory inv in spawnInventories) {
                    MachineStorageTransmission.BufferResourceStacks(
                        inv.myStacks, MachineStorageTransmission.TransmissionDestination.MOO_PORTAL
                    );
                }
                break;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool Equals(object obj) {
        switch (obj) {
            case MachineInstanceRef<T> typedRef:
                return Equals(typedRef);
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
        return otherRef != null &&
            _index == otherRef.index &&
            _instanceId == otherRef.instanceId &&
            _typeIndex == otherRef.typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(GenericMachineInstanceRef otherRef) {
        return _index == otherRef.index &&
            _instanceId == otherRef.instanceId &&
            _typeIndex == otherRef.typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(MachineInstanceRef<T> otherRef) {
        return _index == otherRef._index &&
            _instanceId == otherRef._instanceId &&
            _typeIndex == otherRef._typeIndex;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override int GetHashCode() {
        return HashCode.Combine(_index, _instanceId, (int) _typeIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ToString() {
        // For example, a Drill in slot 4 with id 17 prints as "Drill[4] id:17".
        return $"{_typeIndex}[{_index}] id:{_instanceId}";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPowerNetwork(int newNetwork) {
        GetPowerInfo().powerNetwork = newNetwork;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T1> Cast<T1>() where T1 : struct, IMachineInstance<T1> {
        return new MachineInstanceRef<T1>(_index, _instanceId, _typeIndex);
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
        // The returned array may be null; the manager's Destroy checks for that before walking it.
        return ref MachineManager.instance.GetMachineList(_typeIndex).GetInventoriesList(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped() {
        return MachineManager.instance.GetReadonlyUntyped(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsValid() {
        return _index >= 0 && _typeIndex != MachineTypeEnum.INVALID_TYPE && _typeIndex != MachineTypeEnum.NONE;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T1 GetTyped<T1>() where T1 : struct, IMachineInstance<T1> {
        return ref MachineManager.instance.GetTyped<T1, T>(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanRotate() {
        return GetCommonInfo().canRotate;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanErase() {
        return GetCommonInfo().canErase;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanModifyInventory() {
        return GetCommonInfo().canModifyInventory;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanModifyRecipe() {
        return GetCommonInfo().canModifyRecipe;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool CanAcceptResourceFromInserter(int resId) {
        // Goes through the boxed untyped instance, so the answer comes from the stored machine's
        // own implementation.
        return GetReadonlyUntyped().CanAcceptResourceFromInserter(resId);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, int filterType = -1, int maxCount = 1) {
        // Defaults are forwarded unchanged: filterType -1 and maxCount 1.
        return MachineManager.instance.GetMachineList(_typeIndex).TakeAvailableRes(_index, out stack, filterType, maxCount);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool AddResources(int resId, out int remainder, int count = 1) {
        return MachineManager.instance.GetMachineList(_typeIndex).AddResources(_index, resId, out remainder, count);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) {
        return MachineManager.instance.ValidateAddResources(AsGeneric(), resId, inventoryIndex, out slotNum, validationType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState() {
        MachineManager.instance.RefreshInventoryState(AsGeneric());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> PeekResourcesToTake() {
        return MachineManager.instance.GetMachineList(_typeIndex).PeekResourcesToTake(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> TakeAll() {
        return MachineManager.instance.GetMachineList(_typeIndex).TakeAll(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResourceStack> GetAllResourcesOnDeconstruct() {
        return MachineManager.instance.GetMachineList(_typeIndex).GetAllResourcesOnDeconstruct(_index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAudioPoint(AudioPoint point) {
        // Appends to the manager-wide audio list; nothing ties the point to this machine.
        MachineManager.instance.curAudioPointTree.Add(point);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ConnectionType.Enum ConnectionTo(ConnectionType.Enum connection) {
        // Returns the opposite direction: Input gives Output, and any other value, including
        // Output, gives Input.
        return connection == ConnectionType.Enum.Input ? ConnectionType.Enum.Output : ConnectionType.Enum.Input;
    }
}
