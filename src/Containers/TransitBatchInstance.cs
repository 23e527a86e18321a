/*
 * Holds the state of one transit batch, a cargo unit that moves along a transit cable between a
 * source depot and a target depot. It also holds the operations on that state: copying, advancing
 * distance each tick, unloading, saving and loading, stalling and clearing. A second group of
 * fields and methods works on pooled Inventory objects instead of the currentLoad array.
 * CreateFromOther allocates those inventories from FactoryManager, Init and InitializeFromDef fill
 * in references, and MigrateData and TakeInputResources move resources between batches. Because
 * this is a struct, a caller holding a copy must store it back for its changes to persist.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public struct TransitBatchInstance {
    public bool isActive;
    public bool isVisible;

    public int index;
    public int cableIndex;

    public GenericMachineInstanceRef targetDepot;
    public GenericMachineInstanceRef sourceDepot;

    public MachineInstanceRef<TransitCableInstance> currentCable;
    public float curDistance;
    public float curSpeed;
    public bool isMovingUpstream;
    public bool isDirectionFlipped;

    /// <summary>
    /// Reset allocates one slot per unit of maxCapacity. CopyFrom and plain struct copies share
    /// this array rather than duplicating it.
    /// </summary>
    public BatchInventoryData[] currentLoad;
    public MachineTypeEnum currentStationType;

    public TransitBatchVisuals visuals;

    //maxCapacity is the maximum size of the batch, capacity is the current fullness of the batch.
    public int capacity;
    public int maxCapacity;

    /// <summary>
    /// MakeSaveData writes a negative chunk id as 0.
    /// </summary>
    public int curChunkId;

    /// <summary>
    /// Copies the fields one by one. Reference fields such as currentLoad and visuals end up
    /// pointing at the same objects as src. The second group of fields, from batchPosition onward,
    /// is left unchanged.
    /// </summary>
    public void CopyFrom(in TransitBatchInstance src) {
        isActive = src.isActive;
        isVisible = src.isVisible;
        index = src.index;
        cableIndex = src.cableIndex;
        targetDepot = src.targetDepot;
        sourceDepot = src.sourceDepot;
        currentCable = src.currentCable;
        curDistance = src.curDistance;
        curSpeed = src.curSpeed;
        isMovingUpstream = src.isMovingUpstream;
        isDirectionFlipped = src.isDirectionFlipped;
        currentLoad = src.currentLoad;
        currentStationType = src.currentStationType;
        visuals = src.visuals;
        capacity = src.capacity;
        maxCapacity = src.maxCapacity;
        curChunkId = src.curChunkId;
    }

    /// <summary>
    /// Array.Resize allocates a new array when the lengths differ, which is why batchesList is
    /// passed by ref. Elements are then updated in place, because indexing an array reaches the
    /// stored element itself.
    /// </summary>
    public static void CopyFrom(ref TransitBatchInstance[] batchesList, in TransitBatchInstance[] src) {
        if(batchesList.Length != src.Length) {
            System.Array.Resize(ref batchesList, src.Length);
        }
        for(int i=0;i<src.Length;++i) {
            batchesList[i].CopyFrom(in src[i]);
        }
    }

    /// <summary>
    /// Trims the destination from its end, or pads it with default batches, until it has src.Count
    /// entries, and then copies each element.
    /// </summary>
    public static void CopyFrom(ref List<TransitBatchInstance> batchesList, in List<TransitBatchInstance> src) {
        if(batchesList.Count != src.Count) {
            while (batchesList.Count > src.Count) {
                batchesList.RemoveAt(batchesList.Count - 1);
            }
            while(batchesList.Count < src.Count) {
                batchesList.Add(new TransitBatchInstance());
            }
        }
        for(int i=0;i<src.Count;++i) {
            // The List indexer returns a copy of the struct, so the element is read out, updated
            // and stored back. Calling CopyFrom on batchesList[i] directly would change only a
            // temporary.
            TransitBatchInstance batch = batchesList[i];
            batch.CopyFrom(src[i]);
            batchesList[i] = batch;
        }
    }

    // Simulation

    public void SimUpdate(float dt) {
        // Linear advance: with curSpeed 2 and dt 0.5, curDistance grows by 1. A negative curSpeed
        // moves the batch back.
        curDistance += curSpeed * dt;
    }

    /// <summary>
    /// Appends one ResourceStack per currentLoad slot, including slots whose count is zero. It then
    /// empties every slot and turns the overlay off. currentLoad must be allocated.
    /// </summary>
    public void UnloadBatch(ref List<ResourceStack> output) {
        for(int i=0;i<currentLoad.Length;++i) {
            output.Add(new ResourceStack(currentLoad[i].typeId, currentLoad[i].count));
        }
        capacity = 0;
        for (int i = 0; i < currentLoad.Length; ++i) {
            currentLoad[i] = new BatchInventoryData();
        }
        if(visuals != null) {
            visuals.RefreshOverlayMode(false);
        }
    }

    /// <summary>
    /// The arrays are sized by capacity, not maxCapacity. The loop reads currentLoad[0] to
    /// currentLoad[capacity-1], so capacity must not exceed currentLoad.Length.
    /// </summary>
    public TransitDepotDefinition.BatchSaveData MakeSaveData(int index) {
        TransitDepotDefinition.BatchSaveData ret = new TransitDepotDefinition.BatchSaveData();
        ret.newIndex = index;
        ret.capacity = this.capacity;
        ret.maxCapacity = this.maxCapacity;
        ret.stackTypes = new int[ret.capacity];
        ret.stackAmounts = new int[ret.capacity];
        // A negative chunk id is saved as 0.
        ret.curChunkId = curChunkId < 0 ? 0 : curChunkId;

        for(int i=0;i<capacity;++i) {
            ret.stackTypes[i] = currentLoad[i].typeId;
            ret.stackAmounts[i] = currentLoad[i].count;
        }
        return ret;
    }

    /// <summary>
    /// Reset first reallocates and clears currentLoad to maxCapacity slots; the saved stacks are
    /// then copied back into it.
    /// </summary>
    public void LoadFromSaveData(in TransitDepotDefinition.BatchSaveData batchData) {
        Reset(batchData.maxCapacity);
        capacity = batchData.capacity;
        maxCapacity = batchData.maxCapacity;
        curChunkId = batchData.curChunkId;
        // Copies only as many stacks as both counts allow: capacity 5 with maxCapacity 3 copies
        // three slots. The saved arrays must have at least that many entries.
        int largestIndex = Mathf.Min(batchData.capacity, batchData.maxCapacity);
        for(int i=0;i<largestIndex;++i){
            currentLoad[i].typeId = batchData.stackTypes[i];
            currentLoad[i].count = batchData.stackAmounts[i];
        }
        if(visuals != null) {
            // An empty batch hides the overlay. Otherwise the overlay shows the resource in slot
            // 0, and it is left unchanged when that id is missing from resourceDict.
            if(capacity <= 0) {
                visuals.RefreshOverlayMode(false);
            } else {
                if(GameData.instance.resourceDict.TryGetValue(currentLoad[0].typeId, out ResourceInfo resDef)) {
                    visuals.RefreshOverlayMode(true, resDef);
                }
            }
        }
    }

    /// <summary>
    /// currentLoad is reallocated only when it is missing or its size changes. Otherwise the
    /// existing array is reused and every slot is overwritten with an empty entry.
    /// </summary>
    public void Reset(int newMaxCapacity) {
        if(currentLoad == null || newMaxCapacity != maxCapacity){
            currentLoad = new BatchInventoryData[newMaxCapacity];
            maxCapacity = newMaxCapacity;
        }

        maxCapacity = newMaxCapacity;
        capacity = 0;
        for(int i=0;i<newMaxCapacity;++i) {
            currentLoad[i] = new BatchInventoryData();
        }
        if(visuals != null) {
            visuals.RefreshOverlayMode(false);
        }
    }

    /// <summary>
    /// Parks the batch at distance 0.2 on cableRef with zero speed and marks its visuals as
    /// stalled. visuals is used here without a null check, so it must be assigned.
    /// </summary>
    public void SetAsStalled(MachineInstanceRef<TransitCableInstance> cableRef, ref TransitCableInstance curCable, int newIndex) {
        // If stalled on the edge of the cable but still downstream
        if(cableRef.index == sourceDepot.index) {
            // Currently, the 'normal upper handle' set as if outside is used for all a-depot connections
            curDistance = 0.2f;
            currentStationType = targetDepot.GetTyped<TransitDepotInstance>().commonInfo.typeIndex;
            isMovingUpstream = false;
        } else { // Else: stalled on the edge without reaching B-node
            curDistance = 0.2f;
            currentStationType = sourceDepot.GetTyped<TransitDepotInstance>().commonInfo.typeIndex;
            isMovingUpstream = true;
        }
        index = newIndex;
        TransitCableInstance cable = cableRef.Get();
        // Position and rotation are read from the cable at the new distance, so the visuals jump
        // straight to the stall point.
        Vector3 newPos = cable.GetPos(curDistance, true, out Quaternion newRot);
        visuals.transform.position = newPos;
        visuals.transform.rotation = newRot;
        curSpeed = 0f;
        // The caller's cable is overwritten with the value read from cableRef, which keeps it in
        // step with currentCable.
        curCable = cable;
        currentCable = cableRef;
        visuals.isStalledOnCable = true;
    }

    /// <summary>
    /// Resets distance to 0 and takes the station type and the new batch and cable indices from the
    /// depot. Speed, load and direction are left as they are.
    /// </summary>
    public void TransferBackToDepot(MachineInstanceRef<TransitDepotInstance> depotRef, int newBatchIndex, int newCableIndex) {
        currentStationType = depotRef.Get().commonInfo.typeIndex;
        index = newBatchIndex;
        curDistance = 0;
        cableIndex = newCableIndex;
    }

    /// <summary>
    /// Deactivates the batch, sets its capacity count to zero and hides the overlay; the contents
    /// of currentLoad are not cleared. visuals must be non-null.
    /// </summary>
    public void Clear() {
        isActive = false;
        capacity = 0;
        visuals.RefreshOverlayMode(false);
        // Turning an active object off and on runs TransitBatchVisuals.OnDisable, which releases
        // its audio and notifies its debug depot, and then OnEnable.
        if(visuals.isActiveAndEnabled) {
            visuals.gameObject.SetActive(false);
            visuals.gameObject.SetActive(true);
        }
    }

    [System.Serializable]
    public struct BatchInventoryData {
        public int typeId;
        public int count;
    }

    /// <summary>
    /// Sorts currentLoad in place by descending count, which changes the slot order for every later
    /// reader. It then collects the entries with a nonzero count.
    /// </summary>
    public List<BatchInventoryData> GetTopResources(int numTopPlaces)
    {
        List<BatchInventoryData> batchInventory = new List<BatchInventoryData>();

        
        if (currentLoad.Length == 0)
        {
            return batchInventory;
        }

        System.Array.Sort(currentLoad, (x, y) => y.count.CompareTo(x.count));
        
        for(int i = 0; i != currentLoad.Length; i++)
        {
            if (currentLoad[i].count != 0)
            {
                BatchInventoryData bid = new()
                {
                    typeId = currentLoad[i].typeId,
                    count = currentLoad[i].count
                };

                batchInventory.Add(bid);
            }

            // The limit is checked after the add, so indices 0 through numTopPlaces are examined.
            // With numTopPlaces 2, up to three entries can be returned.
            if (i >= numTopPlaces)
            {
                break;
            }

        }
        
        return batchInventory;
    }

    /// <summary>
    /// Fields from here on belong to the pooled-inventory path, and CopyFrom does not touch them.
    /// </summary>
    public float batchPosition;
    public uint pathPosition;
    public int movementState;
    public int inventoryPoolIndex;
    public Inventory inputInventory;
    public Inventory outputInventory;
    public TransitBatchLiftState liftState;
    public TransitBatchVisuals batchPrefab;
    public TransitBatchVisuals assignedVisuals;
    public bool assignedVisualsInitialized;

    /// <summary>
    /// Both properties count only outputInventory, so resources still waiting in inputInventory do
    /// not make a batch non-empty.
    /// </summary>
    public bool isEmpty => outputInventory.GetTotalResourceCount() == 0;

    public int numOutputAvailable => outputInventory.GetTotalResourceCount();

    /// <summary>
    /// movementState is stored as an int and cast to and from TransitBatchMovementState.
    /// </summary>
    public TransitBatchMovementState GetMovementType() {
        return (TransitBatchMovementState)movementState;
    }

    public void SetMovementType(TransitBatchMovementState newState) {
        movementState = (int)newState;
    }

    public void SetBatchPosition(float newPosition) {
        batchPosition = newPosition;
    }

    public void SetPathPosition(uint newPosition) {
        pathPosition = newPosition;
    }

    public const int ITEMS_PER_TYPE = 10;
    public LockedInventory myLockedInv;
    public List<TransitDepotInstance.SlotNumAmount> unlockedSlotAmountsForPacking;
    public InventoryLayout outputLayout;
    public bool isLargeCable;

    /// <summary>
    /// Builds a fresh batch with a new locked inventory and packing list. Its output inventory is
    /// an extra one requested from the factory's current pool, with the index kept in
    /// inventoryPoolIndex, and its input inventory is created separately. Visuals are instantiated
    /// only when a prefab is given.
    /// </summary>
    public static TransitBatchInstance CreateFromOther(TransitBatchVisuals prefab) {
        TransitBatchInstance batch = new TransitBatchInstance();
        batch.batchPrefab = prefab;
        batch.myLockedInv = new LockedInventory();
        batch.unlockedSlotAmountsForPacking = new List<TransitDepotInstance.SlotNumAmount>();
        batch.inventoryPoolIndex = FactoryManager.instance.RequestAdditionalInventoryForCurrentPool();
        batch.outputInventory = FactoryManager.instance.GetInventoryForPool(batch.inventoryPoolIndex);
        batch.inputInventory = FactoryManager.CreatePoolInventory();
        if(prefab != null) {
            batch.assignedVisuals = Object.Instantiate(prefab);
            batch.assignedVisualsInitialized = true;
        }
        return batch;
    }

    /// <summary>
    /// Replaces both inventories and initialises the input stacks if they do not exist yet.
    /// sourceDepot is resolved from the owner's instance id through MachineManager.
    /// </summary>
    public void Init(Inventory newOutputInventory, Inventory newInputInventory, bool largeCable, TransitDepotInstance owner) {
        outputInventory = newOutputInventory;
        inputInventory = newInputInventory;
        if(inputInventory.myStacks == null) {
            inputInventory.InitData();
        }
        isLargeCable = largeCable;
        MachineManager.instance.GetRefFromId(owner.commonInfo.instanceId, out MachineInstanceRef<TransitDepotInstance> depotRef);
        sourceDepot = depotRef;
    }

    /// <summary>
    /// Creates missing containers lazily and pushes outputLayout into the locked inventory, so
    /// outputLayout should be set before this runs.
    /// </summary>
    public void InitializeFromDef() {
        if(myLockedInv == null) {
            myLockedInv = new LockedInventory();
        }
        myLockedInv.outputLayout = outputLayout;
        if(unlockedSlotAmountsForPacking == null) {
            unlockedSlotAmountsForPacking = new List<TransitDepotInstance.SlotNumAmount>();
        }
    }

    /// <summary>
    /// Drains src's input inventory into dest's output inventory. dest then takes over src's pool
    /// index, positions and packing state. myLockedInv and the slot list end up shared by reference
    /// between the two batches, not duplicated.
    /// </summary>
    public static void MigrateData(ref TransitBatchInstance dest, ref TransitBatchInstance src) {
        foreach (ResourceStack stack in src.TakeInputResources()) {
            dest.outputInventory.AddResources(stack.id, out _, stack.count);
        }
        dest.inventoryPoolIndex = src.inventoryPoolIndex;
        dest.batchPosition = src.batchPosition;
        dest.pathPosition = src.pathPosition;
        dest.myLockedInv = src.myLockedInv;
        dest.unlockedSlotAmountsForPacking = src.unlockedSlotAmountsForPacking;
        dest.outputLayout = src.outputLayout;
    }

    public void MigrateData(ref Inventory newInputInventory) {
        inputInventory = newInputInventory;
    }

    /// <summary>
    /// Every slot number maps to the same pool index.
    /// </summary>
    public int ConvertIndex(int slotNum) {
        return inventoryPoolIndex;
    }

    /// <summary>
    /// Moves every stack with a positive count into the returned list and clears its slot. An
    /// uninitialised inventory yields an empty list.
    /// </summary>
    public List<ResourceStack> TakeInputResources() {
        List<ResourceStack> stacks = new List<ResourceStack>();
        if(inputInventory.myStacks == null) {
            return stacks;
        }
        for(int i=0;i<inputInventory.myStacks.Length;++i) {
            if(inputInventory.myStacks[i].count > 0) {
                stacks.Add(inputInventory.myStacks[i]);
                inputInventory.myStacks[i] = new ResourceStack();
            }
        }
        return stacks;
    }

    /// <summary>
    /// Only sets the movement state of an empty batch to None; nothing is destroyed here.
    /// </summary>
    public void CheckIfBatchShouldBeDestroyed() {
        if(isEmpty && GetMovementType() != TransitBatchMovementState.None) {
            SetMovementType(TransitBatchMovementState.None);
        }
    }

    /// <summary>
    /// A null obj hides the visuals. Otherwise the visuals are shown and parented to obj with
    /// worldPositionStays false, so they keep their local offset.
    /// </summary>
    public void SetGameObjReference(GameObject obj) {
        if(assignedVisuals != null) {
            assignedVisuals.gameObject.SetActive(obj != null);
            if(obj != null) {
                assignedVisuals.transform.SetParent(obj.transform, false);
            }
        }
    }

    /// <summary>
    /// No sound plays when visuals were never assigned.
    /// </summary>
    public void PlayAudioOnMyBatchVisual(string sfxName) {
        if(assignedVisuals != null) {
            AudioHelper.PlaySFXFromListAtPosition(sfxName, assignedVisuals.transform.position);
        }
    }
}
