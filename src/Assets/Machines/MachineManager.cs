/*
 * Central registry for every placed machine. It keeps one list per MachineTypeEnum value in
 * typeBasedLists and an idLookup from instance id to reference, and every machine handle resolves
 * through it. The singleton is built lazily on first access by running Init and then RegisterAll.
 * Add assigns or forces an id and records the new reference in idLookup. Destroy runs the instance
 * and inventory callbacks before it drops the id and frees the slot. Each SimUpdate updates all
 * lists, resolves power for the next tick and then advances curTick, while QueueUpActions and
 * ProcessClientActionsForTick keep network actions ordered by tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Linq;
using GPUInstancer;
using Mirror;
using UnityEngine.Assertions;
using UnityEngine.Profiling;

[System.Serializable]
public partial class MachineManager
{
    /// <summary>
    /// Public, so assigning null makes the next access to instance build and register a fresh
    /// manager.
    /// </summary>
    public static MachineManager _instance;
    public static MachineManager instance {
        // The first access creates the manager and runs Init before RegisterAll, so the profiler
        // strings and port tables exist before any list is registered.
        [MethodImpl(MethodImplOptions.NoInlining)] get {
            if (_instance == null) {
                _instance = new MachineManager();
                _instance.Init();
                _instance.RegisterAll();
            }
            return _instance;
        }
    }
    public HologramPreview buildingHologram;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool InBlueprintMaxSpace(Vector3Int place, bool inclusive) {
        Vector3Int max = VoxelManager.instance.worldSizeInChunks * VoxelManager.VoxelChunkSize;
        for (int axis = 0; axis < 3; axis++) {
            if (place[axis] < 0 || (inclusive ? place[axis] > max[axis] : place[axis] >= max[axis])) {
                return false;
            }
        }
        return true;
    }
    public Color defaultOutputSlotColor;
    public int _lastActionQueued;
    public int lastActionQueued {
        [MethodImpl(MethodImplOptions.NoInlining)] get => _lastActionQueued;
    }

    /// <summary>
    /// One slot per enum value, indexed by the value cast to int. A slot stays null until Register
    /// or AddMachine fills it, so every loop over this array skips nulls.
    /// </summary>
    public IMachineList[] typeBasedLists  = new IMachineList[Enum.GetValues(typeof(MachineTypeEnum)).Length];
    /// <summary>
    /// Maps instance id to a boxed reference. Add writes entries, Destroy removes them, and CloneTo
    /// copies the dictionary.
    /// </summary>
    public Dictionary<uint, IMachineInstanceRef> idLookup = new();
    public static readonly IMachineInstanceRef INVALID_REFERENCE;

    /// <summary>
    /// One simulation tick is 1/64 s, that is 0.015625 s.
    /// </summary>
    public const float TICK_SIZE = 1.0f / 64.0f;

    /// <summary>
    /// Advanced by exactly one on each SimUpdate, after all lists have updated.
    /// </summary>
    public int curTick;
    public int myIndex;

    public PowerState powerState = new (); //All of the data maintained about the current connection state of power networks

    public TechTreeState techTreeState = new();

    public PendingVoxelChanges pendingVoxelChanges = new PendingVoxelChanges();

    #region Instance Data
    #region Basic Info
    public List<DebugMachineInstance> debugActiveMachines = new List<DebugMachineInstance>(); 
    #endregion
    #endregion

    /// <summary>
    /// Starts at 1 so the first handed-out id is 1. Add treats an id of 0 as "not assigned yet".
    /// </summary>
    public uint _nextIdToUse = 1;
    public uint nextIdToUse {
        [MethodImpl(MethodImplOptions.NoInlining)] get => _nextIdToUse;
        [MethodImpl(MethodImplOptions.NoInlining)] set => _nextIdToUse = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public uint CreateNewInstanceId() {
        uint ret = nextIdToUse;
        nextIdToUse++;
        return ret;
    }

    /// <summary>
    /// Filled once in Init, so the per-frame profiler samples reuse stored strings instead of
    /// formatting new ones.
    /// </summary>
    public string[] _profilerVisualStrings = new string[Enum.GetValues(typeof(MachineTypeEnum)).Length];
    public string[] _profilerStrings = new string[Enum.GetValues(typeof(MachineTypeEnum)).Length];

    public int[][] _portTypeUpdates;
    
    public Vector3 _lastPlayerPos = new (ushort.MaxValue, ushort.MaxValue, ushort.MaxValue);
    public int playerChunkColIndex = -1;

    public HashSet<int> modifiedGridChunks = new ();
    public bool forceAxlesToRebuild = false;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init() {
        for (int i = 0; i < Enum.GetValues(typeof(MachineTypeEnum)).Length; i++) {
            _profilerStrings[i] = $"Machine {((MachineTypeEnum) i).ToString()} Tick";
            _profilerVisualStrings[i] = $"Machine {((MachineTypeEnum) i).ToString()} Visuals";
        }
        
        _portTypeUpdates = new int[Enum.GetValues(typeof(PortType)).Length][];

        _portTypeUpdates[(int)PortType.None] = new int[] {(int)MachineTypeEnum.NONE};

        _portTypeUpdates[(int)PortType.FACE_DIRECTION] = new int[] {
            (int) MachineTypeEnum.Drill,
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static MachineManager() {
        // Index, id and type are all derived from INVALID_TYPE, so the reference fails IsValid.
        INVALID_REFERENCE = new MachineInstanceRef<ConveyorInstance>(
            (int) MachineTypeEnum.INVALID_TYPE, (uint) MachineTypeEnum.INVALID_TYPE, MachineTypeEnum.INVALID_TYPE);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterAll() {
        foreach (BuilderInfo info in GameDefines.instance.buildableResources) ((IMachineDefinition)info).Register(this);
        Register<AssemblerInstance, AssemblerDefinition>(new AssemblerDefinition());
        Register<BeaconInstance, BeaconDefinition>(new BeaconDefinition());
        Register<ChestInstance, ChestDefinition>(new ChestDefinition());
        Register<ConveyorInstance, ConveyorDefinition>(new ConveyorDefinition());
        Register<DrillInstance, DrillDefinition>(new DrillDefinition());
        Register<FloorInstance, FloorDefinition>(new FloorDefinition());
        Register<InserterInstance, InserterDefinition>(new InserterDefinition());
        Register<LightStickInstance, LightStickDefinition>(new LightStickDefinition());
        Register<LightningRodInstance, LightningRodDefinition>(new LightningRodDefinition());
        Register<PlanterInstance, PlanterDefinition>(new PlanterDefinition());
        Register<PowerGeneratorInstance, PowerGeneratorDefinition>(new PowerGeneratorDefinition());
        Register<ResearchCoreInstance, ResearchCoreDefinition>(new ResearchCoreDefinition());
        Register<ProductionTerminalInstance, ProductionTerminalDefinition>(new ProductionTerminalDefinition());
        Register<SolarPanelInstance, SolarPanelDefinition>(new SolarPanelDefinition());
        Register<SonarScannerInstance, SonarScannerDefinition>(new SonarScannerDefinition());
        Register<SmelterInstance, SmelterDefinition>(new SmelterDefinition());
        Register<StairsInstance, StairsDefinition>(new StairsDefinition());
        Register<TeleporterPadInstance, TeleporterPadDefinition>(new TeleporterPadDefinition());
        Register<ThresherInstance, ThresherDefinition>(new ThresherDefinition());
        Register<TransitCableInstance, TransitCableDefinition>(new TransitCableDefinition());
        Register<TransitDepotInstance, TransitDepotDefinition>(new TransitDepotDefinition());
        Register<TransitPoleInstance, TransitPoleDefinition>(new TransitPoleDefinition());
        Register<WaterWheelInstance, WaterWheelDefinition>(new WaterWheelDefinition());
        Register<AccumulatorInstance, AccumulatorDefinition>(new AccumulatorDefinition());
        Register<HighVoltageCableInstance, HighVoltageCableDefinition>(new HighVoltageCableDefinition());
        Register<VoltageStepperInstance, VoltageStepperDefinition>(new VoltageStepperDefinition());
        Register<ExplosiveInstance, ExplosiveDefinition>(new ExplosiveDefinition());
        Register<ResourceGateInstance, ResourceGateDefinition>(new ResourceGateDefinition());
        Register<RepairableElevatorInstance, RepairableElevatorDefinition>(new RepairableElevatorDefinition());
        Register<MemoryTreeInstance, MemoryTreeDefinition>(new MemoryTreeDefinition());
        Register<StructureInstance, StructureDefinition>(new StructureDefinition());
        Register<BlastSmelterInstance, BlastSmelterDefinition>(new BlastSmelterDefinition());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MapMarkerOverlapHelper(HashSet<GPUInstancerPrefabPrototype> curSet, List<int> overlaps, List<int> toCheck) {
        for (int i = 0; i < toCheck.Count; i++) {
            // The id is uint.MaxValue because inventory lookups here go only by index and type.
            MachineInstanceRef<GenericEntityMachineData> entRef = new(toCheck[i], uint.MaxValue, MachineTypeEnum.GENERIC_ENTITY_DATA);

            if (!entRef.GetInventory((int) GenericEntityMachineData.InventoryType.Marker)
                .GetSlotOfType((int) BaseResourceEnum.FLUROCA_CORE_ID, out int targetSlot)) {
                continue;
            }
            
            overlaps.Add(toCheck[i]);

            // Writes to the singleton's tech tree state, not this object's.
            MachineManager.instance.techTreeState.AddMSToUpstreamSet(toCheck[i], MachineTypeEnum.MARKER_STABILIZER, curSet);
            
            for (int j = 0; j < toCheck.Count; j++) {
                if (i != j &&
                    new MachineInstanceRef<GenericEntityMachineData>(toCheck[j], uint.MaxValue,
                            MachineTypeEnum.GENERIC_ENTITY_DATA)
                        .GetInventory((int) GenericEntityMachineData.InventoryType.Marker)
                        .GetSlotOfType((int) BaseResourceEnum.FLUROCA_CORE_ID, out int otherSlot) &&
                    otherSlot == targetSlot) {
                    
                    overlaps.Add(toCheck[j]);
                }
            }
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Register<T, V>(V newThing) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        int i = (int) newThing.GetInstanceType();
        if (typeBasedLists[i] == null) {
            typeBasedLists[i] = new MachineInstanceList<T, V>(newThing, (MachineTypeEnum) i);

            // A type that sets OverrideMachLimit replaces the list's default maximum with its own
            // limit.
            if (default(T).OverrideMachLimit) {
                typeBasedLists[i]._maxSize = default(T).OverridenLimit;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetMachineListRefs() {
        debugActiveMachines.Clear();
        for (int i = 0; i < typeBasedLists.Length; i++) {
            typeBasedLists[i] = null;
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Add<T, V>(T newInstance, uint newId) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        //Force the id for this new instance - caller is responsible for ensuring the id isn't already in use!
        if (idLookup.ContainsKey(newId)) {
            // Only logged: the call continues, and the idLookup entry for this id is overwritten
            // with the new reference.
            Debug.LogError("Forcing the id of a new instance to one that is already in use, the old instance is likely to have invalid references from now on - IMPLEMENTATION ERROR");
        }
        
        newInstance.GetCommonInfoRef(ref newInstance).instanceId = newId;
        return Add<T, V>(newInstance);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceRef<T> Add<T, V>(T newInstance) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        //Fetch our list, handles verifying the type matches too
        MachineInstanceList<T, V> myList = GetMachineList<T, V>(newInstance.myDef.GetInstanceType());

        //If we don't have an id yet create one
        if (newInstance.GetCommonInfoRef(ref newInstance).instanceId == uint.MinValue) {
            //Create a new id that isn't in use
            newInstance.GetCommonInfoRef(ref newInstance).instanceId = CreateNewInstanceId();
        }

        //Add our new instance to our internal list and push the reference to our id lookup table
        myList.Add(ref newInstance, newInstance.GetCommonInfoRef(ref newInstance).instanceId);
        // The handle's index, id and type are read back from the instance the list returns from
        // LastRef.
        MachineInstanceRef<T> myRef = new MachineInstanceRef<T>(myList.LastRef());
        // Stored boxed as IMachineInstanceRef; an existing entry with the same id is replaced.
        idLookup[myRef.instanceId] = myRef;

        //Return our new reference to our caller
        return myRef;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetRefFromId(uint index, out IMachineInstanceRef ret) {
        return idLookup.TryGetValue(index, out ret);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetGenericRefFromId(uint index, out GenericMachineInstanceRef ret) {
        if (idLookup.TryGetValue(index, out IMachineInstanceRef innerRet)) {
            ret = new GenericMachineInstanceRef(innerRet);
            return true;
        }

        ret = new GenericMachineInstanceRef();
        return false;
    }

    //Returns true if the index is valid in our lookup table
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetRefFromId<T>(uint index, out MachineInstanceRef<T> ret) where T : struct, IMachineInstance<T> {
        if (idLookup.TryGetValue(index, out IMachineInstanceRef innerRet)) {
            // Copies the stored fields under T without checking that the machine actually is a T.
            ret = new MachineInstanceRef<T>(innerRet.index, innerRet.instanceId, innerRet.typeIndex);
            return true;
        }

        // new with no arguments gives the zeroed struct, not the index -1 form built by the
        // optional-argument constructor.
        ret = new MachineInstanceRef<T>();
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGet(out IMachineList list, out IUntypedMachineInstance instance, in GenericMachineInstanceRef miRef) {
        list = null;
        instance = null;
        if (miRef.typeIndex is MachineTypeEnum.INVALID_TYPE or MachineTypeEnum.NONE || (int) miRef.typeIndex >= typeBasedLists.Length) {
            return false;
        }

        list = typeBasedLists[(int) miRef.typeIndex];
        if (list == null || !list.IsValidIndex(miRef.index)) {
            return false;
        }

        instance = list.GetReadonlyUntyped(miRef.index);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyRef(in GenericMachineInstanceRef miRef) {
        return TryGet(out IMachineList list, out IUntypedMachineInstance _, miRef) && list.VerifyIndex(miRef.index, miRef.instanceId);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyRef<T>(in MachineInstanceRef<T> miRef) where T : struct, IMachineInstance<T> {
        if (TryGet(out IMachineList list, out IUntypedMachineInstance anyInstanceBase, miRef.AsGeneric())) {
            return list.VerifyIndex(miRef.index, miRef.instanceId);
        } else {
            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]

    public ref T Get<T, V>(int index, MachineTypeEnum typeVal) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        // The id is uint.MaxValue because Get looks up by index alone.
        var castRef = new MachineInstanceRef<T>(index, uint.MaxValue, typeVal);

        return ref Get(castRef);
    }

    /// <summary>
    /// GetMachineList throws for NONE or INVALID_TYPE. The returned ref points into the list's
    /// backing storage, so writes through it persist.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T Get<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        //Fetch our list - this handles verify type
        IMachineList myList = GetMachineList(miref.typeIndex);
        
        //Pass back a reference to the underlying array value to the caller
        return ref myList.GetTyped<T>(miref._index);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T Get<T>(GenericMachineInstanceRef miref) where T : struct, IMachineInstance<T> {
        //Fetch our list - this handles verify type
        IMachineList myList = GetMachineList(miref.typeIndex);
        
        //Pass back a reference to the underlying array value to the caller
        return ref myList.GetTyped<T>(miref._index);
    }

    /// <summary>
    /// The order matters: the instance's OnDestroy and each inventory's destroy service run while
    /// the slot and the id still resolve, and only afterwards is the id removed and the slot freed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        IUntypedMachineInstance val = GetReadonlyUntyped(miref);
        val.OnDestroy(miref.AsGeneric());
        // The inventory array is fetched again on each pass. A null array skips the loop, so a
        // machine without inventories goes straight to id removal.
        for (int i = 0; miref.GetInventoriesList() != null && i < miref.GetInventoriesList().Length; i++) {
            miref.GetInventoriesList()[i].OnInventoryDestroyService(miref);
        }
        
        // Removing the id first means a lookup by id made during the list's own Destroy already
        // misses.
        idLookup.Remove(miref.instanceId);

        //Fetch our type based list, handles verify type for us
        GetMachineList(miref.typeIndex).Destroy(miref.index, miref.instanceId);
    }

    /// <summary>
    /// Same sequence as the typed overload, starting from an untyped handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Destroy(GenericMachineInstanceRef miref) {
        IUntypedMachineInstance val = miref.GetReadonlyUntyped();
        val.OnDestroy(miref.AsGeneric());
        for (int i = 0; miref.GetInventoriesList() != null && i < miref.GetInventoriesList().Length; i++) {
            miref.GetInventoriesList()[i].OnInventoryDestroyService(miref);
        }
        
        idLookup.Remove(miref.instanceId);

        //Fetch our type based list, handles verify type for us
        GetMachineList(miref.typeIndex).Destroy(miref._index, miref.instanceId);
    }
    
    /// <summary>
    /// The assertion compares the boxed stored instance's runtime type with T1.
    /// UnityEngine.Assertions calls compile only when UNITY_ASSERTIONS is defined, so without it a
    /// mismatched T1 is not caught here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T1 GetTyped<T1, T>(MachineInstanceRef<T> miref) where T1 : struct, IMachineInstance<T1> where T : struct, IMachineInstance<T> {
        Assert.AreEqual(typeof(T1), GetMachineList(miref.typeIndex).GetReadonlyUntyped(miref.index).GetType());
        return ref Get(new MachineInstanceRef<T1>(miref.index, miref.instanceId, miref.typeIndex));
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref T GetTyped<T>(GenericMachineInstanceRef miref) where T : struct, IMachineInstance<T> {
        // Same runtime-type assertion as the overload above, applied to an untyped handle.
        Assert.AreEqual(typeof(T), GetMachineList(miref.typeIndex).GetReadonlyUntyped(miref.index).GetType());
        return ref Get<T>(miref);
    }
    
    /// <summary>
    /// Returns the stored machine boxed as an interface, so changes made through it do not reach
    /// the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetReadonlyUntyped<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        return GetMachineList(miref.typeIndex).GetReadonlyUntyped(miref.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        return GetMachineList(miref.typeIndex).GetBuilderInfo(miref.index);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetBuilderInfo(GenericMachineInstanceRef miref) {
        return GetMachineList(miref.typeIndex).GetBuilderInfo(miref.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        return ref GetMachineList(miref.typeIndex).GetCommonInfo(miref.index);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref CommonMachineInfo GetCommonInfo(GenericMachineInstanceRef miref) {
        return ref GetMachineList(miref.typeIndex).GetCommonInfo(miref.index);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        return ref GetMachineList(miref.typeIndex).GetGridInfo(miref.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref GridInfo GetGridInfo(GenericMachineInstanceRef miref) {
        return ref GetMachineList(miref.typeIndex).GetGridInfo(miref.index);
    }
    
    /// <summary>
    /// Screens out NONE and INVALID_TYPE itself, so those return false instead of reaching
    /// GetMachineList, which would throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance(in GenericMachineInstanceRef miref, out IStreamedMachineInstance outlineable) {
        if (miref.typeIndex is MachineTypeEnum.INVALID_TYPE or MachineTypeEnum.NONE) {
            outlineable = default;
            return false;
        }
        
        return GetMachineList(miref.typeIndex).GetStreamedInstance(miref.index, out outlineable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetStreamedInstance<T>(in MachineInstanceRef<T> miref, out IStreamedMachineInstance outlineable) where T : struct, IMachineInstance<T> {
        if (miref.typeIndex is MachineTypeEnum.INVALID_TYPE or MachineTypeEnum.NONE) {
            outlineable = default;
            return false;
        }
        
        return GetMachineList(miref.typeIndex).GetStreamedInstance(miref.index, out outlineable);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo<T>(MachineInstanceRef<T> miref) where T : struct, IMachineInstance<T> {
        return ref GetMachineList(miref.typeIndex).GetPowerInfo(miref.index);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref PowerInfo GetPowerInfo(GenericMachineInstanceRef miref) {
        return ref GetMachineList(miref.typeIndex).GetPowerInfo(miref.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory<T>(MachineInstanceRef<T> miref, int inventoryNum) where T : struct, IMachineInstance<T> {
        return ref GetMachineList(miref.typeIndex).GetInventory(miref.index, inventoryNum);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ref Inventory GetInventory(GenericMachineInstanceRef miref, int inventoryNum) {
        return ref GetMachineList(miref.typeIndex).GetInventory(miref.index, inventoryNum);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshInventoryState(GenericMachineInstanceRef miref) {
        GetMachineList(miref.typeIndex).RefreshInventoryState(miref.index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ValidateAddResources(GenericMachineInstanceRef miref, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType) {
        return GetMachineList(miref.typeIndex).ValidateAddResources(miref.index, resId, inventoryIndex, out slotNum, validationType);
    }

    /// <summary>
    /// NONE and INVALID_TYPE throw. An empty slot casts to null, and a list of a different T or V
    /// throws InvalidCastException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public MachineInstanceList<T, V> GetMachineList<T, V>(MachineTypeEnum type) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        switch (type) {
            case MachineTypeEnum.NONE:
            case MachineTypeEnum.INVALID_TYPE:
                throw new ArgumentOutOfRangeException(nameof(type) + "=" + type + " in MachineManager.GetMachineList<T,V>(" + type + ")");
            default: {
                return (MachineInstanceList<T, V>) typeBasedLists[(int) type];
            }
        }
    }
    
    /// <summary>
    /// Throws only for NONE and INVALID_TYPE; an unregistered type returns null, which callers have
    /// to handle.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IMachineList GetMachineList(MachineTypeEnum type) {
        switch (type) {
            case MachineTypeEnum.NONE:
            case MachineTypeEnum.INVALID_TYPE:
                throw new ArgumentOutOfRangeException(nameof(type) + "=" + type + " in MachineManager.GetMachineList(" + type + ")");
            default: {
                return typeBasedLists[(int) type];
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetTotalMachineCount() {
        int ret = 0;

        for (int i = 0; i < typeBasedLists.Length; i++) {
            if (typeBasedLists[i] != null) {
                ret += typeBasedLists[i].liveMachineCount;
            }
        }

        return ret;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetPersistentData() {
        for (int i = 0; i < MachineManager.instance.typeBasedLists.Length; i++) {
            IMachineList l = MachineManager.instance.typeBasedLists[i];
            if (l!=null) {
                l.CreateNewMachineList();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CloneTo(ref MachineManager target, bool keepVisualsData = false) {
        target.myIndex = myIndex;
        powerState.CopyTo(ref target.powerState);
        techTreeState.CopyTo(ref target.techTreeState);

        target._nextIdToUse = _nextIdToUse;
        target.idLookup = new Dictionary<uint, IMachineInstanceRef> (idLookup);

        //Initialize our DebugMachineInstance to start with a reference to the correct mm right away [debug feature]
        target.debugActiveMachines = new List<DebugMachineInstance> (debugActiveMachines);
        // Each copied debug entry is rebound to target, so it reads from the clone rather than
        // from this manager.
        for (int i = 0; i < target.debugActiveMachines.Count; i++) {
            target.debugActiveMachines[i].BindMMRef(target);
        }

        for (int i = 0; i < typeBasedLists.Length; i++) {
            if (typeBasedLists[i] != null) {
                target.typeBasedLists[i] = typeBasedLists[i].CloneToAsTarget(keepVisualsData);
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void QueueUpActions(
        Queue<NetworkActionInfo> actionsToQueue, 
        Queue<NetworkActionInfo> _actionsToProcess,
        ref int _nextActionTick
    ) {
        while (actionsToQueue.Count > 0) {
            NetworkActionInfo nextAction = actionsToQueue.Dequeue();
            int insertAt = 0;

            // Stops at the first action whose tick is not smaller, so a new action is placed ahead
            // of queued actions with an equal tick.
            while (
                insertAt < _actionsToProcess.Count && 
                nextAction.tick > _actionsToProcess.Peek().tick
            ) {
                insertAt++;
                _actionsToProcess.Enqueue(_actionsToProcess.Dequeue());
            }

            // Number of queued actions still ahead of the insertion point; rotating them to the
            // back restores the sorted order.
            int remaining = _actionsToProcess.Count - insertAt;
            _actionsToProcess.Enqueue(nextAction);

            while (remaining > 0) {
                _actionsToProcess.Enqueue(_actionsToProcess.Dequeue());
                remaining--;
            }
        }

        // With an empty queue _nextActionTick keeps its old value.
        if (_actionsToProcess.Count > 0) {
            _nextActionTick = _actionsToProcess.Peek().tick;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ProcessClientActionsForTick(int tickNum, Queue<NetworkActionInfo> _actionsToProcess) {
        // Only actions at the front whose tick equals tickNum are taken. A front action with any
        // other tick stops the loop, so later matching actions wait.
        while (_actionsToProcess.Count > 0 && _actionsToProcess.Peek().tick == tickNum) {
            NetworkActionInfo nextAction = _actionsToProcess.Dequeue();

            // Actions are dequeued in all cases, but they only run on a pure client; on a host or
            // server they are dropped here.
            if (NetworkClient.active && !NetworkServer.active) {
                nextAction.ProcessOnClient();
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateAll(bool isRefresh = true, bool isIncrement = true) {
        if (isRefresh) {
            Profiler.BeginSample("TMP_Redraw");
            for (int i = 0; i < typeBasedLists.Length; i++) {
                var l = typeBasedLists[i];
                if (l != null && l.liveMachineCount > 0) {
                    l.UpdateAll(isIncrement, isRefresh);
                }
            }
            Profiler.EndSample();
        }

        Profiler.BeginSample("Power Redundancy Logic");
        // Resolves for the singleton's next tick: with curTick 10, power is resolved for tick 11,
        // which SimUpdate then makes current.
        powerState.ResolvePowerRedundancyForTick(instance.curTick + 1);
        Profiler.EndSample();
        HandleOcclusionChanges();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void HandleOcclusionChanges() {
        Profiler.BeginSample("Occlusion Overrides Handling");
        for (int i = 0; i < typeBasedLists.Length; i++) {
            if (typeBasedLists[i] != null && typeBasedLists[i].myType.CanRotate()) {
                typeBasedLists[i].ResolveOcclusionOverrides();
            }
        }
        Profiler.EndSample();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateVisuals(float dt) {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            // The sample is opened and closed for every slot, even an empty one, so the profiler's
            // begin and end calls stay paired.
            Profiler.BeginSample(_profilerVisualStrings[i]);
            if (typeBasedLists[i] != null) {
                typeBasedLists[i].UpdateAllVisuals(dt);
            }
            Profiler.EndSample();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FlagAllStaticMeshesForRebuild() {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            if (typeBasedLists[i] != null && 
                typeBasedLists[i].GPUIPrototypes.Length > 0 && 
                (
                    typeBasedLists[i].GPUIPrototypes[0].isShadowCaster ||
                    typeBasedLists[i].GPUIPrototypes[0].isRaytracingAccelStruct
                )
            ) {
                typeBasedLists[i].shouldUpdateInstances = true;
            }
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAllMachineGPUI() {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            typeBasedLists[i]?.ClearAllVisuals();
        }
    }

    //Use this function, or a similar one, whenever wanting to remove everything from the scene, this should
    //only ever be invoked by server - call this function whenever deconstructing a voxeland on the server
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DestroyAllMachines() {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            IMachineList list = typeBasedLists[i];
            if (list!=null) {
                // Walks from the last array slot down to 0 and reads each slot's current instance
                // id, so every Destroy call receives a handle matching its slot.
                for (int j = list.GetCurrentArrayCount() - 1; j >= 0; j--) {
                    Destroy(new GenericMachineInstanceRef(j, list.myType, list.GetInstanceIdAtIndex(j)));
                }
                // Called once per list after all its slots have been destroyed.
                list.FlagDebugMachines();
            }
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkAxlesForRebuild() {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            if (typeBasedLists[i] != null && typeBasedLists[i].HasPorts(PortType.Axle)) {
                typeBasedLists[i].MarkPortsForRebuild(PortType.Axle);
            }
        }
    }

    public List<AudioPoint> curAudioPointTree = new List<AudioPoint>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public AudioPoint VoxelPosToAudioPoint(Vector3Int gridMin, Vector3Int gridMax) {
        return new AudioPoint { position = ((Vector3)gridMin + (Vector3)gridMax) * 0.5f };
    }

    public Inventory inventory;
    public int _inventoryEnabledState = 1;
    public FactoryManager.SimUpdateList constructionZones = new FactoryManager.SimUpdateList();
    public FactoryManager.SimUpdateList deconstructZones = new FactoryManager.SimUpdateList();

    public static bool isClient {
        // True only on a client that is not also the server, so a host counts as not a client.
        [MethodImpl(MethodImplOptions.NoInlining)] get => NetworkClient.active && !NetworkServer.active;
    }
    public static int framesSinceLoad;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ClearFramesSinceLoad() {
        framesSinceLoad = 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SimUpdate(float dt) {
        UpdateAll(true, dt > 0f);
        curTick++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetIndexAtLocation(Vector3Int position, out IMachineList list, out int index) {
        for (int i = 0; i < typeBasedLists.Length; i++) {
            list = typeBasedLists[i];
            if (list == null) {
                continue;
            }
            for (index = 0; index < list.GetCurrentArrayCount(); index++) {
                // Freed slots are skipped, so stale grid bounds left in them never match.
                if (!list.IsValidIndex(index)) {
                    continue;
                }
                ref GridInfo grid = ref list.GetGridInfo(index);
                if (position.x >= grid.xMin && position.x <= grid.xMax && position.y >= grid.yMin && position.y <= grid.yMax && position.z >= grid.zMin && position.z <= grid.zMax) {
                    return true;
                }
            }
        }
        // On a miss both outputs are reset, so callers never see the last list that was scanned.
        list = null;
        index = -1;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IUntypedMachineInstance GetMachineAtLocation(Vector3Int position) {
        // Returns null when no machine covers the position.
        return TryGetIndexAtLocation(position, out IMachineList list, out int index) ? list.GetReadonlyUntyped(index) : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetResourceUniqueIdByPosition(Vector3Int position) {
        // Returns 0 when no machine covers the position.
        return TryGetIndexAtLocation(position, out IMachineList list, out int index) ? list.GetBuilderInfo(index).uniqueId : 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Quaternion OctopusRotationCache(Quaternion rotation) {
        return Quaternion.Euler(0f, Mathf.Round(rotation.eulerAngles.y / 90f) * 90f, 0f);
    }

    public Dictionary<uint, IMachineDefinition> machineDefinitionRefLookup = new();
    public NeighborConnection[] machineConnectionsLookup = new NeighborConnection[16];
    public Dictionary<uint, Vector3Int> eventListeners = new();
    public int visualLayers;
    public Transform transform;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddMachine<T, V>(MachineDefinition<T, V> def, FunctionContainerForMachineInstance<T> funcs) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
        def.funcContainer = funcs;
        if (typeBasedLists[(int) def.GetInstanceType()] is MachineInstanceList<T, V> shared && shared.myDef != null) {
            def.myMachineList = shared;
            return;
        }
        def.myMachineList.myType = def.GetInstanceType();
        def.myMachineList.Init((V)def);
        typeBasedLists[(int) def.GetInstanceType()] = def.myMachineList;
        machineDefinitionRefLookup[def.MACHINE_ID] = def;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RegisterVisuals(int layers, int hideLayers) {
        visualLayers = (visualLayers | layers) & ~hideLayers;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenericMachineInstanceRef clientBuildInstance(uint machineId, Vector3 quat, Quaternion rotation, Vector3 worldGridPosition, Vector3 gridMin, NetworkedPlayer builder, int variationIndex) {
        // Yaw 270 gives index 3. Yaw 359 rounds to 4, and the modulo wraps it to 0.
        int rotationIndex = Mathf.RoundToInt(rotation.eulerAngles.y / 90f) % 4;
        return machineDefinitionRefLookup[machineId].BuildGenericHelper(rotationIndex, Vector3Int.RoundToInt(gridMin), machineId, variationIndex: variationIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ResourceInfo FindBestFuelSource(CommonMachineInfo machineInfo, string machineName) {
        ResourceInfo best = null;
        foreach (ResourceStack stack in inventory.GetAllResourcesInInv()) {
            ResourceInfo res = stack.info;
            if (res != null && res.fuelAmount > 0f && (best == null || res.fuelAmount > best.fuelAmount)) {
                best = res;
            }
        }
        return best;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RemoveDeconMachine(uint instanceId) {
        if (GetGenericRefFromId(instanceId, out GenericMachineInstanceRef miRef)) {
            Destroy(miRef);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public T GetVisualsInstanceAs<T>(uint instanceId) where T : Component {
        if (!GetGenericRefFromId(instanceId, out GenericMachineInstanceRef miRef)) {
            return null;
        }
        GameObject obj = GetCommonInfo(miRef).refGameObj;
        return obj != null ? obj.GetComponent<T>() : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuilderInfo GetDefinition(MachineTypeEnum type) {
        return (BuilderInfo) GetMachineList(type)?.GetSourceDef();
    }

    public Dictionary<uint, InstanceSwapInfo> instanceSwapInfos = new Dictionary<uint, InstanceSwapInfo>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool TryGetMachineAtCoord(Vector3Int position, out GenericMachineInstanceRef machineRef) {
        if (TryGetIndexAtLocation(position, out IMachineList list, out int index)) {
            ref CommonMachineInfo info = ref list.GetCommonInfo(index);
            machineRef = new GenericMachineInstanceRef(index, list.myType, info.instanceId);
            return true;
        }
        machineRef = default;
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpgradeProcessor(ResourceProcessor processor) {
        processor.upgradeStage++;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public InstanceSwapInfo GetInstanceSwapInfo(uint id) {
        if (!instanceSwapInfos.TryGetValue(id, out InstanceSwapInfo info)) {
            info = new InstanceSwapInfo { id = id };
            instanceSwapInfos[id] = info;
        }
        return info;
    }
}
