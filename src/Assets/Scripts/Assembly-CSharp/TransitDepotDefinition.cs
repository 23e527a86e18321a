/*
 * Holds a depot's tuning values and connects it to the machine framework. InitInstance copies the
 * timing, speed and capacity settings into each new instance and builds its queues, inventories
 * and first batch. The resource container routes inventory calls to static TransitDepotInstance
 * methods, and UpdateAudioState turns the instance's packing, transition and lift state into audio
 * playback. The nested serializable classes carry depot and batch save data plus visual and
 * animation settings, and BatchSaveData takes its ids from the shared static batchIDCounter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransitDepotDefinition : MachineDefinition<TransitDepotInstance, TransitDepotDefinition>
{
    [Tooltip("Amount of time to switch between batches, also switching between packing/unpacking when low tier")]
    public float batchTransitionTime;
    [Tooltip("Amount of time to pack/unpack a single resource of a new type")]
    public float initialPackingTime;
    [Tooltip("How fast to change the time for larger batches. If set to 3, you pack the first, the next 3, the next 9, and the next 27 of a resource type all in the same time")]
    public float packingTimeExponent;
    [Tooltip("Move speed for batches packed by this depot")]
    public float batchMovementSpeed;
    [Tooltip("Max number of resources you can fit into a single batch")]
    public int maxBatchCapacity;
    [Tooltip("Stored energy required to finish packing a batch")]
    public float packingEnergyCost;
    public InventoryDef[] myInventories;
    public DepotVisuals visuals;
    public ConveyorOffsets[] conveyorOffsetsInput;
    public Matrix4x4 renderGPUIMatrix = Matrix4x4.identity;
    public Vector4 machineColorVec;
    public Vector4 machineGreyVec;

    /// <summary>
    /// Static, so it is shared by every definition; each BatchSaveData.Serialize call takes the
    /// current value and advances it.
    /// </summary>
    public static int batchIDCounter;

    public static List<BatchSaveData> LoadTransitBatchData()
    {
        // Returns a new list, so adding or removing entries does not change
        // TransitManager.loadedBatches, though the BatchSaveData objects themselves are shared.
        return new List<BatchSaveData>(TransitManager.loadedBatches);
    }

    public override MachineTypeEnum GetInstanceType() => MachineTypeEnum.TransitDepot;

    public override MachineInstanceList<TransitDepotInstance, TransitDepotDefinition> GenerateMachineList() => new MachineInstanceList<TransitDepotInstance, TransitDepotDefinition>(this);

    public static bool UpdateAudioState(ref TransitDepotInstance inst, ref StreamedMachineData<TransitDepotInstance, TransitDepotDefinition> streamedData)
    {
        // Without audio instances nothing is toggled and the method returns false.
        if (streamedData.audioInstances == null)
        {
            return false;
        }
        // Indices follow DepotAudioSrcs: remaining packing time drives Loading, a transition after
        // packing drives Sending, and a transition after unpacking drives Receiving. Remaining
        // unpacking time drives Unloading, and either lift raising or lowering drives
        // CartMovement.
        bool[] playing = new bool[]
        {
            inst.packingTimeLeftForCurType > 0f,
            inst.lastActionWasPack && inst.transitionTimeLeft > 0f,
            !inst.lastActionWasPack && inst.transitionTimeLeft > 0f,
            inst.unpackingTimeLeftForCurType > 0f,
            inst.liftStateLeft == TransitDepotInstance.LiftState.Lowering || inst.liftStateLeft == TransitDepotInstance.LiftState.Raising || inst.liftStateRight == TransitDepotInstance.LiftState.Lowering || inst.liftStateRight == TransitDepotInstance.LiftState.Raising
        };
        // Stops at the shorter of the two arrays, and a source plays only while audioInRange is
        // set, so out-of-range depots switch playback off.
        for (int i = 0; i < playing.Length && i < streamedData.audioInstances.Length; i++)
        {
            streamedData.audioInstances[i].audioSource.fmod.ToggleSourcePlayback(playing[i] && streamedData.audioInRange);
        }
        return true;
    }

    public static void UpdateStreamedVisuals(ref TransitDepotInstance inst, ref StreamedMachineData<TransitDepotInstance, TransitDepotDefinition> streamedData, float dt) {}

    public override bool SetCustomAudioUpdateFunction(out UpdateAudioStateFunction<TransitDepotInstance, TransitDepotDefinition> func)
    {
        // Hands UpdateAudioState out as the depot's custom audio callback.
        func = UpdateAudioState;
        return true;
    }

    public override void CacheUpdateDelegates() {}

    public override void InitStreamingDataFunctions(ref StreamedMachineData<TransitDepotInstance, TransitDepotDefinition> streamedData, ref TransitDepotInstance inst) {}

    public override FunctionContainerForMachineInstance<TransitDepotInstance> CreateResourceContainerImplementation()
    {
        // TakeAll serves both taking everything and deconstruction, so deconstructing a depot
        // yields the same resources as emptying it.
        return new FunctionContainerForMachineInstance<TransitDepotInstance>
        {
            addResources = TransitDepotInstance.AddResources,
            validateAddResources = TransitDepotInstance.ValidateAddResources,
            takeAll = TransitDepotInstance.TakeAll,
            getAllResourcesOnDeconstruct = TransitDepotInstance.TakeAll
        };
    }

    public override void InitInstance(ref TransitDepotInstance newInstance)
    {
        // Base setup runs first, then the definition's values are copied so each instance carries
        // its own timing fields.
        base.InitInstance(ref newInstance);
        newInstance.myDef = this;
        newInstance.batchTransitionTime = batchTransitionTime;
        newInstance.initialPackingTime = initialPackingTime;
        newInstance.packingTimeExponent = packingTimeExponent;
        newInstance.batchMovementSpeed = batchMovementSpeed;
        // maxBatchCapacity becomes the instance's base capacity.
        newInstance.baseMaxCapacity = maxBatchCapacity;
        // visuals may be null, which leaves batchPrefab null.
        newInstance.batchPrefab = visuals?.batchPrefab;
        newInstance.queuedBatches = new Queue<int>();
        newInstance.queuedUnpackingTypeDurations = new Queue<float>();
        newInstance.queuedPackingTypeDurations = new Queue<float>();
        newInstance.packedTypes = new HashSet<int>();
        newInstance.lockedSlotAmountsForPacking = new List<TransitDepotInstance.SlotNumAmount>();
        // -1 lies outside any index, so no batch is selected for unpacking at the start.
        newInstance.curBatchUnpackIndex = -1;
        // Sized by the instance's numInventories, and the batch built below reads slots 0 and 1,
        // so at least two inventories are needed.
        newInstance.commonInfo.inventories = new Inventory[newInstance.numInventories];
        for (int i = 0; i < newInstance.commonInfo.inventories.Length; i++)
            newInstance.commonInfo.inventories[i].InitData();
        // The single starting batch uses inventory 0 as its input and inventory 1 as its output.
        newInstance.myBatches = new TransitBatchInstance[] { new TransitBatchInstance { inputInventory = newInstance.commonInfo.inventories[0], outputInventory = newInstance.commonInfo.inventories[1], movementState = 3, myLockedInv = new LockedInventory() } };
        newInstance.gridGameObjectRefs = new GameObject[] { new GameObject() };
        // Called only after every collection and the starting batch exist.
        newInstance.CreateNewPackingBatch();
    }

    public override void SaveStateData(ref TransitDepotInstance inst, ref SaveState.BuildableSaveData saveData) {}

    public override void LoadStateData(ref TransitDepotInstance inst, in SaveState.BuildableSaveData saveData) {}

    public enum DepotAudioSrcs
    {
        Loading = 0,
        Sending = 1,
        Receiving = 2,
        Unloading = 3,
        CartMovement = 4
    }

    [Serializable]
    public class ExtraDepotSaveData
    {
        public float transitionTime;
        public bool lastActionWasPack;
        public bool hasPair;
        public string playerSetName;
        public int closestIncomingBatchIndex;
        public int curBatchUnpackIndex;
        public float unpackingTimeLeftForCurType;
        public float unpackingDurationForCurType;
        public List<int> queuedBatches;
        public float totalUnpackingDuration;
        public List<float> queuedUnpackingTypeDurations;
        public float currentUnpackingSpeed;
        public int totalNumUnpacked;
        public float packingDurationForCurType;
        public float packingTimeLeftForCurType;
        public List<int> packedTypes;
        public List<TransitDepotInstance.SlotNumAmount> lockedSlotAmountsForPacking;
        public TransitDepotDefinition.BatchSaveData packingBatch;
        public List<float> queuedPackingTypeDurations;
        public float currentPackingSpeed;
        public float totalPackingDuration;
        public float totalNumPacked;
        public List<TransitDepotDefinition.BatchSaveData> activeBatches;
        public float animStateLeft;
        public float animStateRight;
        public TransitDepotInstance.LiftState liftStateLeft;
        public TransitDepotInstance.LiftState liftStateRight;
    }

    [Serializable]
    public class BatchSaveData
    {
        public int newIndex;
        public int cableIndex;
        public MachineInstanceRef<TransitDepotInstance> targetDepot;
        public MachineInstanceRef<TransitDepotInstance> sourceDepot;
        public MachineInstanceRef<TransitCableInstance> currentCable;
        public float curDistance;
        public float curSpeed;
        public bool isLeftSide;
        public bool isDirectionFlipped;
        public TransitBatchInstance.BatchInventoryData[] currentLoad;
        public MachineTypeEnum currentStationType;
        public int capacity;
        public int maxCapacity;
        public int[] stackTypes;
        public int[] stackAmounts;
        public int curChunkId;

        /// <summary>
        /// Post-increment, so with the counter at 5 the batch gets newIndex 5 and the counter moves
        /// to 6.
        /// </summary>
        public static void Serialize(BatchSaveData batch)
        {
            batch.newIndex = batchIDCounter++;
        }

        public void Build()
        {
            // Passes the data to the source depot, so sourceDepot must be a valid reference.
            sourceDepot.Get().LoadBatchSaveData(this);
        }
        public BatchPositionData batch1;
        public BatchPositionData batch2;
        public int input1;
        public int output1;
        public int output2;
        public Dictionary<int, int> packingLocks;
    }

    [Serializable]
    public class BatchPositionData
    {
        public int movementState;
        public float pos;
        public float batchPosition;
        public uint pathPosition;
        public int inventoryPoolIndex;
    }

    [Serializable]
    public class DepotVisuals
    {
        public LiftAnimData leftAnimData;
        public LiftAnimData rightAnimData;
        public TransitBatchVisuals batchPrefab;
        public GameObject packingLocksPrefab;
        public bool isLargeCable;
        public float batchOffset;
    }

    [Serializable]
    public class LiftAnimData
    {
        public AnimClipData[] animationData;

        /// <summary>
        /// Inclusive: a time equal to endTime already counts as over.
        /// </summary>
        public bool animIsOverTime(float time, float endTime) => time >= endTime;
    }

    [Serializable]
    public struct AnimClipData
    {
        public float startTime;
        public float endTime;
    }

    [Serializable]
    public class ConveyorOffsets
    {
        public Vector3Int[] conveyorConnectionPointOffsets;
    }

    [Serializable]
    public struct DepotVisStateData
    {
        public TransitDepotInstance.LiftState prevLiftStateLeft;
        public TransitDepotInstance.LiftState prevLiftStateRight;
    }
}
