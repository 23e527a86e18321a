/*
 * Defines the shared per-type definition for struct-based machine instances and the extension
 * helpers those structs use. Register sets the machine id, creates the instance list, caches the
 * visual update delegates and fetches the function container, so it has to run before any instance
 * is read through GetInstance. Building goes through BuildGenericHelper: it sizes, places and
 * rotates a GridInfo, checks the world grid, initialises a new struct, adds it to MachineManager,
 * calls OnBuild and writes colliders. Streaming in wires update delegates onto StreamedMachineData
 * and refreshes transforms or queues a matrices update, while deconstruction clears neighbour
 * connections, event listeners and audio points. The extension class gives ref access to an
 * instance's common and grid info, keys event listeners and neighbour slots by instance id, and
 * finds neighbours by looking up occupied grid cells.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// T is the instance struct and V is the concrete definition type itself, so the (V)this casts
/// below succeed for any subclass declared as V.
/// </summary>
public abstract class MachineDefinition<T, V> : BuilderInfo, IMachineDefinition where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
	/// <summary>
	/// Created by GenerateMachineList during Register; null before that, so GetInstance cannot be
	/// used earlier.
	/// </summary>
	[NonSerialized]
	public MachineInstanceList<T, V> myMachineList;
	/// <summary>
	/// After Register this holds the container fetched from MachineManager's lookup, not the one
	/// returned by CreateResourceContainerImplementation.
	/// </summary>
	public FunctionContainerForMachineInstance<T> funcContainer;

	/// <summary>
	/// This and the two delegates below are filled by CacheUpdateDelegates and stay null when the
	/// matching visual flag is off.
	/// </summary>
	[NonSerialized]
	public UpdateAudioStateFunction<T, V> updateAudioStates;
	[NonSerialized]
	public UpdateStateFunction<T, V> updateStates;
	[NonSerialized]
	public UpdateTransformFunction<T, V> updateXfms;
	/// <summary>
	/// Assigned in Register from GetInstanceType, so it is only meaningful after registration.
	/// </summary>
	public uint MACHINE_ID { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
	public VisualInfo visualInfo;
	/// <summary>
	/// Array length that BindDefaultRecipeInventories guarantees for an instance's inventories.
	/// </summary>
	public int INTERNAL_NumInternalInventories;
	[NonSerialized]
	public Vector3 spacing = Vector3.one;
	public List<GameObject> visualsPrefabData;
	[NonSerialized]
	public StreamedMachineData<T, V>[] streamedVisDataArray = new StreamedMachineData<T, V>[16];
	[NonSerialized]
	public T myOriginalInstanceReference;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override IMachineList GetMachineList() {
		return myMachineList;
	}
	/// <summary>
	/// The base version reports no custom function, so InitStreamingDataFunctions falls back to the
	/// cached updateAudioStates; a subclass returns true after writing its own delegate.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<T, V> func) {
		func = null;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void InitStreamingDataFunctions(ref StreamedMachineData<T, V> streamedData, ref T inst) {
		if (visualInfo.hasAudioEvents == true) {
			// When the override returns true, its out argument has already been stored in
			// streamedData.updateAudioState.
			if (SetCustomAudioUpdateFunction(out streamedData.updateAudioState) == false)
				streamedData.updateAudioState = updateAudioStates;
		}

		// Only empty slots are filled, so delegates already present on the streamed data are kept.
		if (visualInfo.hasAnyStates == true) {
			// Make sure these don't get copied over with a incompatible type
			if (streamedData.updateXfms is null)
				streamedData.updateXfms = updateXfms;
			if (streamedData.updateState is null)
				streamedData.updateState = updateStates;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnStreamIn(ref StreamedMachineData<T, V> streamedData, ref T inst) {
		// Enable event listeners first, then add them:
		// if something changes the enabled bool, it's probably more desirable to just let that thing update the listeners
		// versus treating it as though the event listeners weren't enabled, and then do a full listener update manually
		if (visualInfo.usesEventListeners == true) {
			// Registers when the flag is true and deregisters when false; the call below then
			// writes the same listener entry again, keyed by instance id.
			inst.SetEventListenerEnableStateBool(visualInfo.registerEventsOnStreamIn);
			
			if (visualInfo.registerEventsOnStreamIn == true) {
				inst.RegisterGeneriEventListeners();
			}
		}

		// When we stream in, we have to update the matrices to make sure they're accurate
		// Upon first load, this is already handled by InitVisuals
		if (visualInfo.requestBlockedMatricesUpdate == false) {
			// Direct path: transforms are rebuilt from the current instance data right away.
			streamedData.UpdateTransforms(ref inst);
		}
		// If we're supposed to request the blocked matrices, then we have to do that from within the machine instance ref
		else {
			// The instance is wrapped in a ref so the queued callback can reach the stored machine
			// later instead of this copy.
			MachineInstanceRef<T> instRef = new MachineInstanceRef<T>(inst);
			WorldGrid.inst.AddToPendingBlockedMatricesUpdateListWithCustomFunc(instRef, BlockedMatricesUpdateDelegateWithStreamCheck);
		}

		// Registered on every stream-in, after the transform work above.
		MachineManager.instance.RegisterVisuals(streamedData.layers, streamedData.hideLayers);

		streamedData.UpdateStates();
	}

	/// <summary>
	/// The position is the streamed translation offset plus the Unity world position of the grid
	/// minimum; the rotation is passed through unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BaseUpdateTransformsHelper(ref GridInfo gridInfo, ref StreamedMachineData<T, V> streamedData, out Vector3 position, out Quaternion rotation) {
		position = streamedData.translation + WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin);
		rotation = streamedData.rotation;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BaseUpdateTransforms(ref T inst, ref StreamedMachineData<T, V> streamedData) {
		// Taken by ref, so the helper reads the instance's live grid info.
		ref GridInfo gridInfo = ref inst.GetGridInfo();

		BaseUpdateTransformsHelper(ref gridInfo, ref streamedData, out Vector3 position, out Quaternion rotation);
		streamedData.UpdateTransforms(position, rotation);
	}

	/// <summary>
	/// Recomputes the matrices from the grid coordinates the ref currently resolves to.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void BlockedMatricesUpdateDelegateWithStreamCheck(MachineInstanceRef<T> instRef) {
		instRef.GetGridInfo().InitMatricesFromCurrentCoords();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual FunctionContainerForMachineInstance<T> CreateResourceContainerImplementation() {
		return new FunctionContainerForMachineInstance<T>();
	}

	/// <summary>
	/// The container binds the default inventory binder, the first-available-recipe picker and the
	/// first-fuel picker defined further below.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public FunctionContainerForMachineInstance<T> CreateDefaultResourceContainerImplementation(int outputInventory = -1, int inputInventory = -1, int fuelInventory = -1) {
		return new FunctionContainerForMachineInstance<T>() {
			BindRecipeInventories = BindDefaultRecipeInventories,
			GetNextRecipeDelegate = GetNextBasicRecipe,
			GetNextBurnDelegate = GetNextBurnInfo,
		};
	}

	/// <summary>
	/// Casting the interface to T yields a separate struct value, so the grid info is copied over
	/// explicitly before the debug instance takes it.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ConvertCopyToDebugInstance(ref IUntypedMachineInstance inst, ref DebugMachineInstance debugInstance) {
		T copiedInst = (T)inst;
		copiedInst.SetMyGridInfo(inst.GetMyGridInfo());
		
		debugInstance.Set(ref copiedInst);
		debugInstance.machineId = MACHINE_ID;
		debugInstance.myDefinition = this;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public T CreateBaseInstance() {
		return new T();
	}

	/// <summary>
	/// Returns null when no hologram prefab is set, which leaves the unbuilt machine without a
	/// hologram.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override StreamedHologramData GenerateUnbuiltHologramData() {
		if (visualInfo.hologramPrefab == null) {
			return null;
		}

		Quaternion rotQuat = Quaternion.identity;
		// With identity rotation and unit spacing this is (dimensions - offsetFromBottomCenter) +
		// positionOffset; for example dimensions (2,1,2) and offset (1,0,1) give (1,1,1) plus the
		// visual offset.
		return new StreamedHologramData() {
			prefab = visualInfo.hologramPrefab,
			position = rotQuat * Vector3.Scale(dimensions - offsetFromBottomCenter, spacing) + Vector3.Scale(visualInfo.positionOffset, spacing),
			rotation = rotQuat,
			scale = visualInfo.scale,
			perfHandler = MachineManager.instance.transform,
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true) {
		// Size comes from the definition's dimensions; the coordinate setup then uses that size.
		gridInfo.size = dimensions;
		gridInfo.InitGridInfoWithCoords(initMatrices: initMatrices, ignoreVoxels: false, canBlockDefinition: true);
	}

	/// <summary>
	/// Rotation is reset to 0 here, so builders must write their rotation back after calling this.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void InitInstance(ref T newInstance) {
		newInstance.myDef = (V)this;
		ref var gridInfo = ref newInstance.GetGridInfo();
		gridInfo.rotationIndex = 0;

		visualInfo.InitBasicVisuals(ref newInstance);
	}

	/// <summary>
	/// Throws ArgumentException when the ref's type index is not this definition's instance type.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void RotateBy(GenericMachineInstanceRef instRef, int amount) {
		if (instRef.typeIndex != GetInstanceType())
			throw new ArgumentException(nameof(RotateBy) + ": MachineId mismatch! MachineId expecting " + GetInstanceType() + ", instRef has " + instRef.typeIndex);

		// Taken by ref so the rotation applies to the stored instance.
		ref T inst = ref GetInstance(instRef.index);
		RotateBy(ref inst, amount);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void RotateBy(ref T inst, int amount) {
		ref var gridInfo = ref inst.GetGridInfo();

		visualInfo.OnRotate(ref gridInfo, amount);
	}

	/// <summary>
	/// Builders call this with default save data, whose null inventories make LoadStateData do
	/// nothing.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnBuild(MachineInstanceRef<T> instRef, in SaveState.BuildableSaveData saveData) {
		ref var inst = ref instRef.Get();
		// A copy of the grid info is enough here, since it is only read for the audio bounds.
		var gridInfo = inst.GetGridInfo();

		if (visualInfo.hasAudioEvents) {
			// The audio point comes from the voxel min and max; OnDeconstruct builds it from the
			// same bounds so removal finds the same point.
			AudioPoint p = MachineManager.instance.VoxelPosToAudioPoint(gridInfo.gridMin, gridInfo.gridMax);
			instRef.RegisterAudioPoint(p);
		}

		if (visualInfo.usesEventListeners) {
			inst.RegisterGeneriEventListeners();
		}

		// Queued rather than run now; the world grid performs the matrices update later.
		WorldGrid.inst.AddToPendingBlockedMatricesUpdateList(instRef);

		LoadStateData(ref inst, saveData);
	}

	/// <summary>
	/// Called with a copy whose backing data is being erased; the grid info is read first because
	/// the copy is blanked below.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void OnDeconstruct(ref T erasedInstance) {
		// Kept so it can be written back onto the local copy after the connections have been
		// cleared.
		GridInfo gridInfo = erasedInstance.GetGridInfo();

		// Copying is required, despite erasing the data afterwards
		// This is due to the data being disposed of already, and passed-in machine being a copy

		// Reading directly from the instance list instead of GetCopyOfInstance, since GetCopyOfInstance would add those pending updates to the VoxelData, when they just need to be erased
		T inst = GetInstance(gridInfo.baseInstanceNum);
		
		// Erase and "copy" (copy is erasing the passed in data)
		erasedInstance.SetMyGridInfo(GridInfo.NullGridInfo());
		// With grid info nulled on both copies, the connection clearing below runs without a
		// position.
		inst.SetMyGridInfo(GridInfo.NullGridInfo());

		// The ref built from the erased copy is what the neighbours see when their reciprocal
		// slots are cleared.
		ClearAllConnections(ref inst, new MachineInstanceRef<T>(erasedInstance));

		// Deregistration is required here, as otherwise they'll just use the data that's erased to generate a 0,0,0 block position
		// Which will throw off the k-d tree
		if (visualInfo.usesEventListeners) {
			inst.DeregisterGeneriEventListeners();
		}

		// Restored only after the listener removal; the audio removal below uses the saved bounds.
		inst.SetMyGridInfo(gridInfo);

		if (visualInfo.hasAudioEvents) {
			AudioPoint p = MachineManager.instance.VoxelPosToAudioPoint(gridInfo.gridMin, gridInfo.gridMax);
			// Removes the point from the audio k-d tree that OnBuild registered it into.
			MachineManager.instance.curAudioPointTree.Remove(p);
		}
	}

	/// <summary>
	/// For each connection type the machine's own slot is zeroed first, then the neighbour's
	/// reciprocal slot, selected with ConnectionTo, is cleared.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void ClearAllConnections(ref T inst, MachineInstanceRef<T> myRef) {
		foreach (ConnectionType.Enum connection in Enum.GetValues(typeof(ConnectionType.Enum))) {
			uint neighborId = inst.GetConnectedNeighborIdByIndex(connection);
			inst.SetConnectedNeighborIdByIndex(connection, 0);

			// An id of 0 means no neighbour on that side.
			if (neighborId == 0) {
				continue;
			}

			// Taken by ref so ClearConnection changes the entry stored in the lookup.
			ref NeighborConnection neighborConnection = ref MachineManager.instance.machineConnectionsLookup[neighborId];
			neighborConnection.ClearConnection(myRef, myRef.ConnectionTo(connection));
		}
	}

	// This is required to prevent re-instantiating the MachineDefinition<T> class
	// If we were to instead have a function like 'InitInstanceData' in MachineDefinition, when we try to use that function
	// We would have to re-loaded the MachineDefinition<T>
	// This allows us to initialize a instance in a generic way
	// This method exists as a convenience method don't need to set up a type
	[MethodImpl(MethodImplOptions.NoInlining)]
	public IUntypedMachineInstance CreateGenericInstance() {
		// The new struct is initialised, added to MachineManager and then reached again through
		// its generic ref, which reads the stored entry.
		T inst = new T();
		InitInstance(ref inst);
		
		MachineInstanceRef<T> instRef = MachineManager.instance.Add<T, V>(inst);
		GenericMachineInstanceRef ret = instRef.AsGeneric();
		
		// Update our generic instance to be properly configured
		IUntypedMachineInstance newInstance = ret.GetReadonlyUntyped();
		IMachineDefinition _def = this;
		// The untyped overload forwards to the typed UpdateNeighborsList using the stored instance
		// at ret.index.
		_def.UpdateNeighborsList(ref newInstance, ret);

		return newInstance;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void UpdateNeighborsList(ref T instance, MachineInstanceRef<T> myRef) {
		// Only definitions whose visual info declares grid connections look up neighbours.
		if (visualInfo.hasAnyGridConnections) {
			instance.UpdateNeighborPorts(myRef);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IMachineInstanceRef BuildGenericInstance(ref IUntypedMachineInstance newInstance, uint instanceId) {
		// Only the grid minimum and rotation index of the passed instance are used; a fresh
		// instance is built with voxels ignored.
		GridInfo gridInfo = newInstance.GetMyGridInfo();
		Vector3Int gridMinInt = (Vector3Int)gridInfo.gridMin;

		int rotation = gridInfo.rotationIndex;
		uint machineId = MACHINE_ID;

		bool forceBuild = false;
		bool ignoreVoxels = true;

		MachineManager.instance.GetRefFromId(BuildGenericHelper(rotation, gridMinInt, machineId, forceBuild, ignoreVoxels).instanceId, out IMachineInstanceRef ret);
		return ret;
	}

	/// <summary>
	/// Build order: GridInfo from the definition, placement at gridMin, rotation, build check,
	/// InitInstance, add to the manager, OnBuild, then colliders.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1) {
		// Updating the grid placement variables
		GridInfo gridInfo = new GridInfo();
		// Matrices are skipped here and computed once after all rotations.
		InitGridInfo(ref gridInfo, variationIndex, initMatrices: false);
		gridInfo.InitWithSizeAndGridMin(gridInfo.size, (Vector3)gridMinInt);

		// Each step turns the placement a quarter turn clockwise; rotation 3 gives three turns,
		// and 0 or a negative value gives none.
		for (int i = 0; i < rotation; ++i) {
			gridInfo.RotateCoordinatesDiscreteCW();
		}
		gridInfo.InitMatricesFromCurrentCoords();

		ref GridInfo newGridInfo = ref gridInfo;

		// A failed check returns an empty ref unless forceBuild is set.
		if (WorldGrid.inst.CheckCanBuild(ref newGridInfo, true, ignoreVoxels) == false && forceBuild == false) {
			return new GenericMachineInstanceRef();
		}

		T inst = new T();
		// The grid info is set before InitInstance so initialisation can read the placement.
		inst.SetMyGridInfo(newGridInfo);
		
		InitInstance(ref inst);

		// Updating the internal values of the instance
		inst.GetGridInfo().rotationIndex = gridInfo.rotationIndex;
		// InitInstance resets rotationIndex to 0, so the rotated grid info is written back
		// afterwards.
		inst.SetMyGridInfo(gridInfo);

		ref VisualInfo visualInfo = ref this.visualInfo;
		// Written to the definition's shared visual info, so every build overwrites it with the
		// rotated grid-min position.
		visualInfo.quat = WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin).RotateAroundPivot(gridInfo.worldGridPosition, VectorUtils.AngleTimesQuaternion(gridInfo.rotationIndex));

		// The manager stores its own copy; the returned ref's index is the instance's position in
		// the list.
		MachineInstanceRef<T> instRef = MachineManager.instance.Add<T, V>(inst);
		// Set the generic to the machineRef after it's been added, as the index in instanceList might change
		gridInfo.baseInstanceNum = instRef.index;
		// Set on the local grid info and on the stored instance, so the collider write and later
		// GetInstance lookups by baseInstanceNum find this entry.
		instRef.GetGridInfo().baseInstanceNum = instRef.index;

		// Make sure build is called first in case mods need this function for init due to not knowing what subclass we're using
		OnBuild(instRef, saveData: default);
		// Colliders are written after OnBuild and carry the machine id and list index.
		WorldGrid.inst.SetCollidersInGrid(ref gridInfo, machineId, gridInfo.baseInstanceNum);

		return instRef.AsGeneric();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<T> BuildTypedInstance(ref T newInstance) {
		ref GridInfo gridInfo = ref newInstance.GetGridInfo();
		Vector3Int gridMinInt = (Vector3Int)gridInfo.gridMin;

		int rotation = gridInfo.rotationIndex;
		uint machineId = MACHINE_ID;

		bool forceBuild = false;
		bool ignoreVoxels = true;

		return BuildGenericHelper(rotation, gridMinInt, machineId, forceBuild, ignoreVoxels).Cast<T>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<T> BuildTypedInstance(ref T newInstance, bool useSaveData, in SaveState.BuildableSaveData saveData) {
		ref GridInfo gridInfo = ref newInstance.GetGridInfo();
		Vector3Int gridMinInt = (Vector3Int)gridInfo.gridMin;

		int rotation = gridInfo.rotationIndex;
		uint machineId = MACHINE_ID;

		bool forceBuild = false;
		bool ignoreVoxels = true;

		GenericMachineInstanceRef built = BuildGenericHelper(rotation, gridMinInt, machineId, forceBuild, ignoreVoxels);
		// An instance id of 0 means the build failed, so no save data is loaded.
		if (useSaveData && built.instanceId != 0) {
			// Loads into the stored instance, not into the caller's struct.
			LoadStateData(ref GetInstance(built.index), saveData);
		}
		return built.Cast<T>();
	}

	// Used to construct the loaded machine from a save
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData) {
		// The saved yaw is used directly as the number of clockwise quarter turns.
		int rotation = saveData.gridYaw;
		Vector3Int gridMinInt = saveData.gridMin;
		uint machineId = MACHINE_ID;
		
		// Uses the default flags, so save loading checks voxels and does not force the build.
		return BuildGenericHelper(rotation, gridMinInt, machineId);
	}

	/// <summary>
	/// Loads only when the machine has storage UIs and the save carries inventories.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void LoadStateData(ref T inst, in SaveState.BuildableSaveData saveData) {
		if (visualInfo.hasAnyStorageUIs && saveData.inventories != null) {
			// Doing this so that the instance is updated properly in MachineManager
			ref T def = ref GetInstance(inst.GetGridInfo().baseInstanceNum);
			saveData.LoadInventories(ref def.GetCommonInfoRef(ref def).inventories);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void SaveStateData(ref T inst, ref SaveState.BuildableSaveData saveData) {
		if (visualInfo.hasAnyStorageUIs) {
			// Doing this so that the instance is updated properly in MachineManager
			ref T def = ref GetInstance(inst.GetGridInfo().baseInstanceNum);
			saveData.SaveInventories(def.GetCommonInfoRef(ref def).inventories);
		}
	}

	/// <summary>
	/// Returns a ref into the list's backing storage, so writes through it change the stored
	/// machine.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref T GetInstance(int index) {
		return ref myMachineList.myInstances[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual MachineInstanceList<T, V> GenerateMachineList() {
		// The list starts with a capacity of 16 and points back to this definition as V.
		return new MachineInstanceList<T, V>(myDefType: this.GetType(), defaultCapacity: 16) {
			myDef = (V)this,
		};
	}

	/// <summary>
	/// Each delegate is null when its flag is off; the audio delegate depends on a non-zero visual
	/// id and type count.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void CacheUpdateDelegates() {
		updateXfms = visualInfo.hasAnyVisualTransforms ? (UpdateTransformFunction<T, V>)BaseUpdateTransforms : null;
		updateStates = visualInfo.hasAnyStates ? (UpdateStateFunction<T, V>)VisualInfo.UpdateHelper : null;
		updateAudioStates = visualInfo.visualIdAndTypeCount != 0 ? (UpdateAudioStateFunction<T, V>)VisualInfo.UpdateAudioHelper : null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void Register(MachineManager machineManager) {
		// Order matters: the id comes first because AddMachine and the lookup below are keyed by
		// it.
		MACHINE_ID = (uint)GetInstanceType();

		myMachineList = GenerateMachineList();

		CacheUpdateDelegates();

		var createResourceContainerImplementation = CreateResourceContainerImplementation();
		// The manager keeps the created container; funcContainer is then read back from the lookup
		// entry.
		machineManager.AddMachine(this, createResourceContainerImplementation);
		funcContainer = MachineManager.instance.machineDefinitionRefLookup[MACHINE_ID].GetFuncContainer<T>();
		// Copies exactly gotAnyResourceCategoryCount picker delegates, index for index.
		for (int i = 0; i < visualInfo.gotAnyResourceCategoryCount; i++) {
			// While the funcContainer is derived from MachineManager, it's only a reference
			// Therefore, modifications to it's contents will automatically be reflected in the original copy
			funcContainer.gotAnyResourcePickerDel[i] = createResourceContainerImplementation.gotAnyResourcePickerDel[i];
		}

		// The instance list is created last, after the definition is known to the manager.
		myMachineList.CreateNewMachineList();
	}

	/// <summary>
	/// Keeps an array of at least INTERNAL_NumInternalInventories; with a size of 3, an existing
	/// array of length 2 is replaced by three new inventories and its contents are dropped.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void BindDefaultRecipeInventories(ref T me) {
		ref Inventory[] inventories = ref me.GetInventories();
		if (inventories != null && inventories.Length >= INTERNAL_NumInternalInventories) {
			return;
		}

		inventories = new Inventory[INTERNAL_NumInternalInventories];
		for (int i = 0; i < inventories.Length; i++) {
			// Each new slot is initialised through InitData.
			inventories[i].InitData();
		}
	}

	/// <summary>
	/// Returns the first available recipe, in schematicsRecipeEntries order, whose every ingredient
	/// is covered by the summed counts of all input inventories.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public SchematicsRecipeData GetNextBasicRecipe(ref T me) {
		Inventory[] inventories = me.GetInventories();
		if (inventories == null) {
			return null;
		}

		foreach (SchematicsRecipeData recipe in GameDefines.instance.schematicsRecipeEntries) {
			if (!recipe.IsAvailable()) {
				continue;
			}

			bool hasAll = true;
			// The loop stops at the first short ingredient; a recipe with no ingredients passes.
			for (int i = 0; i < recipe.ingTypes.Length && hasAll; i++) {
				int count = 0;
				for (int j = 0; j < inventories.Length; j++) {
					if (inventories[j].isInputInventory) {
						count += inventories[j].GetResourceCount(recipe.ingTypes[i].uniqueId);
					}
				}
				// With quantity 5 and input inventories holding 3 and 2 of that item, the count is
				// 5 and the ingredient passes.
				hasAll = count >= recipe.ingQuantities[i];
			}

			if (hasAll) {
				return recipe;
			}
		}

		return null;
	}

	/// <summary>
	/// Scans inventories in array order, input or not, and returns the first resource type with a
	/// positive fuel amount, or null.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ResourceInfo GetNextBurnInfo(ref T me) {
		Inventory[] inventories = me.GetInventories();
		if (inventories == null) {
			return null;
		}

		for (int i = 0; i < inventories.Length; i++) {
			foreach (ResourceInfo info in inventories[i].GetAllResourceTypes()) {
				if (info.fuelAmount > 0f) {
					return info;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Works on the stored instance at myRef.index, not on the passed view.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateNeighborsList(ref IUntypedMachineInstance instance, GenericMachineInstanceRef myRef) {
		UpdateNeighborsList(ref GetInstance(myRef.index), myRef.Cast<T>());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref VisualInfo GetVisualInfo() {
		return ref visualInfo;
	}

	/// <summary>
	/// The cast through object throws InvalidCastException when U is not T.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public FunctionContainerForMachineInstance<U> GetFuncContainer<U>() where U : struct, IMachineInstance<U> {
		return (FunctionContainerForMachineInstance<U>)(object)funcContainer;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<U> AddInstance<U>(U instance) where U : struct, IMachineInstance<U> {
		return MachineManager.instance.Add<T, V>((T)(object)instance).Cast<U>();
	}

	/// <summary>
	/// Grows the array to the larger of index + 1 and double its length: length 16 with index 20
	/// gives 32, with index 40 gives 41.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ITypedStreamedMachineInstance<T, V> CreateStreamingInstance(int index, ref StreamedMachineData<T, V>[] dataArray) {
		if (index >= dataArray.Length) {
			Array.Resize(ref dataArray, Math.Max(index + 1, dataArray.Length * 2));
		}

		return DefaultStreamedMachineInstance<T, V>.Generate(index, ref dataArray, (V)this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public StreamedMachineData<T, V> GenerateStreamingData(int index, StreamedHologramData hologramData = null) {
		// hasMachineVisuals is true only when the prefab list exists and is non-empty.
		return new StreamedMachineData<T, V>() {
			myIndex = index,
			type = (V)this,
			hologramData = hologramData,
			hasMachineVisuals = visualsPrefabData != null && visualsPrefabData.Count > 0,
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual MachineBasedLogisticsObject GetLogisticsObject(ref T inst, IStreamedMachineInstance streamedInstance) {
		return builderPrefab;
	}

	/// <summary>
	/// Instantiates the first visuals prefab under parent; when it has no MachineVisuals component
	/// the streamed instance is left uninitialised.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitVisualsForMachine(ref T inst, ref ITypedStreamedMachineInstance<T, V> streamedInstance, Transform parent, out MachineVisuals<T, V> machineVisuals) {
		machineVisuals = UnityEngine.Object.Instantiate(visualsPrefabData[0], parent).GetComponent<MachineVisuals<T, V>>();
		if (machineVisuals != null) {
			streamedInstance.InitForMachineVisuals(machineVisuals, ref inst);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateMatricesForMachine(ref T inst, ref StreamedAnimStateForMachines animState, bool isBuildAnimation = false) {
		// Only recomputes matrices from the grid coordinates; the animation state and flag are not
		// read.
		inst.GetGridInfo().InitMatricesFromCurrentCoords();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateGlobalMatrix(ref T inst, ref Matrix4x4 worldMatrix) {
		ref GridInfo gridInfo = ref inst.GetGridInfo();
		// The matrix uses the grid-min world position, the rotation from rotationIndex and unit
		// scale.
		worldMatrix = Matrix4x4.TRS(WorldGrid.inst.WorldGridPosToUnityWorldPos(gridInfo.gridMin), VectorUtils.AngleTimesQuaternion(gridInfo.rotationIndex), Vector3.one);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitAnimState(in MachineInstanceRef<T> instRef, ref StreamedAnimStateForMachines animState) {
		// Copied to a local because an in parameter cannot be passed by ref.
		MachineInstanceRef<T> myRef = instRef;
		MachineVisuals<T, V>.InitAnimStateForMachine(ref animState, ref myRef);
	}

	/// <summary>
	/// Defaults: no override, no delay, and the builder's build duration.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual bool OverrideBuildAnimations(ref T inst) {
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual float OverrideDelayBeforeBuildAnims(ref T inst) {
		return 0f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual float OverrideBuildAnimationDuration(ref T inst) {
		return buildDuration;
	}

	/// <summary>
	/// A null audioSources array gives an empty instance array.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void InitializeAudioArray(ref StreamedMachineData<T, V> streamedData) {
		int count = audioSources == null ? 0 : audioSources.Length;
		streamedData.audioInstances = new MachineAudioInstance[count];
		for (int i = 0; i < count; i++) {
			streamedData.audioInstances[i].audioSource = audioSources[i];
			streamedData.audioInstances[i].timer = 9999999f;
		}
		// The range is stored squared; a range of 10 gives 100.
		streamedData.audioRangeSqr = audioRange * audioRange;
	}
}

/// <summary>
/// Extension methods on instance structs; ref this means the helpers act on the caller's variable
/// rather than on a copy.
/// </summary>
public static class MACHINE_INSTANCE_HELPER_EXTENSIONS {
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref CommonMachineInfo GetCommonInfo<T>(ref this T me) where T : struct, IMachineInstance<T> => ref me.GetCommonInfoRef(ref me);
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref GridInfo GetGridInfo<T>(ref this T me) where T : struct, IMachineInstance<T> => ref me.GetGridInfoRef(ref me);
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref Inventory[] GetInventories<T>(ref this T me) where T : struct, IMachineInstance<T> => ref me.GetCommonInfoRef(ref me).inventories;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceRef<T> CreateRef<T>(this T instance) where T : struct, IMachineInstance<T> {
		// The definition is found from the instance's type index, and AddInstance stores a copy in
		// the manager.
		var def = MachineManager.instance.machineDefinitionRefLookup[(uint)instance.GetCommonInfo().typeIndex];
		var instRef = def.AddInstance(instance);
		return instRef;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GenericMachineInstanceRef CreateGenericRef<T>(this T instance) where T : struct, IMachineInstance<T> {
		var def = MachineManager.instance.machineDefinitionRefLookup[(uint)instance.GetCommonInfo().typeIndex];
		var genericRef = def.AddInstance(instance);
		// Rebuilds a generic ref from the typed ref's index, type index and instance id.
		return new GenericMachineInstanceRef(genericRef.index, genericRef.typeIndex, genericRef.instanceId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetEventListenerEnableStateBool<T>(ref this T me, bool enabled) where T : struct, IMachineInstance<T> {
		if (enabled) {
			me.RegisterGeneriEventListeners();
		} else {
			me.DeregisterGeneriEventListeners();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void RegisterGeneriEventListeners<T>(ref this T me) where T : struct, IMachineInstance<T> {
		// The listener map is keyed by instance id with the grid minimum as value, so registering
		// again overwrites the same entry.
		MachineManager.instance.eventListeners[me.GetCommonInfo().instanceId] = me.GetGridInfo().gridMin;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void DeregisterGeneriEventListeners<T>(ref this T me) where T : struct, IMachineInstance<T> {
		MachineManager.instance.eventListeners.Remove(me.GetCommonInfo().instanceId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static uint GetConnectedNeighborIdByIndex<T>(ref this T me, ConnectionType.Enum connection) where T : struct, IMachineInstance<T> {
		// Neighbour slots are looked up by instance id, not by list index.
		return NeighborConnection.Of(me.GetCommonInfo().instanceId).Get(connection);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SetConnectedNeighborIdByIndex<T>(ref this T me, ConnectionType.Enum connection, uint neighborId) where T : struct, IMachineInstance<T> {
		NeighborConnection.Of(me.GetCommonInfo().instanceId).Set(connection, neighborId);
	}

	/// <summary>
	/// For each connection type, reads the cell just beyond the matching face, stores the
	/// occupant's instance id in its own slot and writes the reverse link into the neighbour's
	/// slot.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void UpdateNeighborPorts<T>(ref this T me, MachineInstanceRef<T> myRef) where T : struct, IMachineInstance<T> {
		ref GridInfo gridInfo = ref me.GetGridInfo();
		// Quarter turns about Y: rotationIndex 1 turns forward from +Z to +X.
		Vector3 forward = Quaternion.Euler(0f, 90f * gridInfo.rotationIndex, 0f) * Vector3.forward;
		foreach (ConnectionType.Enum connection in Enum.GetValues(typeof(ConnectionType.Enum))) {
			// Output looks forward; every other connection type looks backward.
			Vector3 dir = connection == ConnectionType.Enum.Output ? forward : -forward;
			// Centre plus half the size along dir plus half a cell: position (1,0.5,1), size
			// (2,1,2), rotation 0 give z = 2.5, which floors to cell (1,0,2).
			Vector3Int cell = Vector3Int.FloorToInt(gridInfo.worldGridPosition + Vector3.Scale(dir, (Vector3)gridInfo.size * 0.5f) + dir * 0.5f);
			uint neighborId = 0;
			if (WorldGrid.inst.occupiedCells.TryGetValue(cell, out var occupant)) {
				IMachineList list = MachineManager.instance.GetMachineList((MachineTypeEnum)occupant.machineId);
				// Stays 0 when the cell is empty, the list is missing or the index is invalid.
				neighborId = list != null && list.IsValidIndex(occupant.instanceNum) ? list.GetInstanceIdAtIndex(occupant.instanceNum) : 0;
			}

			// Writing 0 here also clears a link that no longer exists.
			me.SetConnectedNeighborIdByIndex(connection, neighborId);
			if (neighborId != 0) {
				NeighborConnection.Of(neighborId).Set(myRef.ConnectionTo(connection), myRef.instanceId);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Deconstruct(this IUntypedMachineInstance me) {
		// Does nothing when no machine is found at the grid minimum.
		if (MachineManager.instance.TryGetIndexAtLocation(me.GetMyGridInfo().gridMin, out IMachineList list, out int index)) {
			MachineManager.instance.Destroy(new GenericMachineInstanceRef(index, list.myType, list.GetInstanceIdAtIndex(index)));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static Type GetDefType<T, V>(this IMachineInstance<T, V> instance) where T : struct, IMachineInstance<T, V>, IMachineInstance<T> where V : MachineDefinition<T, V> {
		return typeof(V);
	}
}
