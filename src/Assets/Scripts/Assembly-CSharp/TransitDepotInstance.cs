/*
 * Simulates one transit depot. The depot packs resources from its input inventory into batches,
 * sends those batches along a cable to a paired depot, and unpacks incoming batches into output
 * inventories or an attached production terminal. Of a pair, the depot with the larger instance id
 * becomes primary; only the primary moves batches and packs, and only the other unpacks. Both
 * sides drive left and right lift animations through state machines. Many methods reach through
 * pairedDepot.Get() and rewrite the partner's lift states, queues and batch indices directly, so a
 * pair's state is effectively shared. The unpacking schedule mirrors the partner's packing
 * timeline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public partial struct TransitDepotInstance : IMachineInstance<TransitDepotInstance, TransitDepotDefinition>, IMachineInstance<TransitDepotInstance>, IUntypedMachineInstance
{
	/// <summary>
	/// UpdateLeftLiftState and UpdateRightLiftState each switch on their own field of this type.
	/// Neither handles every phase; a phase without a case leaves the state unchanged until another
	/// method sets it.
	/// </summary>
	public enum LiftState
	{
		RemovingCartsTop,
		WaitingTop,
		Lowering,
		AddingCartsBottom,
		RemovingCartsBottom,
		WaitingBottomWithCarts,
		WaitingBottomWithoutCarts,
		Raising
	}

	[Serializable]
	public struct CableSummary
	{
		public MachineInstanceRef<TransitCableInstance> cableRef;

		public float distance;

		/// <summary>
		/// The cast is unconditional, so a null or non-CableSummary argument throws. Two summaries
		/// are equal only when both the cable ref and the distance match exactly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			CableSummary cableSummary = (CableSummary)obj;
			if (cableSummary.cableRef.Equals(cableRef))
			{
				return cableSummary.distance == distance;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// XOR of the two field hashes; it agrees with Equals because both fields feed it.
			return cableRef.GetHashCode() ^ distance.GetHashCode();
		}
	}

	/// <summary>
	/// Display state for one conveyor connector, indexed like myDef.conveyorOffsetsInput. Being a
	/// struct, callers copy it out of the array, edit it and write it back.
	/// </summary>
	[Serializable]
	public struct DepotConveyorState
	{
		public int displayedResType;

		public float displayedResPos;

		public int curResCount;

		/// <summary>
		/// Index into the connector's conveyorConnectionPointOffsets, used by
		/// GetConveyorConnectorAdjacentTo; -1 makes HandleOutputBelt do nothing.
		/// </summary>
		public int startingIndex;

		public Vector3Int myPos;

		public Vector3Int lookupPoint;

		public MachineInstanceRef<ConveyorInstance> currentConnection;

		public bool isOutgoing;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(int myStartingIndex)
		{
			startingIndex = myStartingIndex;
			curResCount = 0;
			displayedResType = 0;
			displayedResPos = 0f;
			myPos = Vector3Int.zero;
			lookupPoint = Vector3Int.zero;
			currentConnection = new MachineInstanceRef<ConveyorInstance>();
			isOutgoing = false;
		}
	}

	[Serializable]
	public struct SlotNumAmount
	{
		public int slotNum;
		public int amount;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SlotNumAmount(int slotNum, int amount)
		{
			this.slotNum = slotNum;
			this.amount = amount;
		}
	}

	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public TransitDepotDefinition _myDef;

	/// <summary>
	/// SimUpdate clamps the leading batch's position to this value (the literal 3.5f there) when
	/// the batch switches to TransprintingInDepot.
	/// </summary>
	public const float MIN_BATCH_DISTANCE = 3.5f;

	/// <summary>
	/// The literal 1.6f in GetIncomingBatchETA and GetPackingSpeed has this value; it is used as
	/// the station leg when no batch is unpacking.
	/// </summary>
	public const float DISTANCE_INTO_STATION = 1.6f;

	public const float SLOW_DOWN_BATCH_DISTANCE = 10f;

	public ProdTerminalConfig attachedTerminalConfig;

	public uint attachedTerminalId;

	public float batchTransitionTime;

	public float initialPackingTime;

	public float packingTimeExponent;

	public float batchMovementSpeed;

	public int baseMaxCapacity;

	public TransitBatchVisuals batchPrefab;

	public DepotConveyorState[] conveyorStates;

	public MachineInstanceRef<TransitCableInstance> cableConn;

	public MachineInstanceRef<TransitDepotInstance> pairedDepot;

	/// <summary>
	/// Sorted by ascending distance in HandleCableChanges. cables[0] is the nearest, and its
	/// distance feeds the travel-time estimates.
	/// </summary>
	public CableSummary[] cables;

	public bool isPrimaryDepot;

	/// <summary>
	/// Length 3 is treated specially by GetFirstBatchIndex, and ExpandBatchArraySize caps at 3.
	/// HandleIncomingBatchToUnpack and AddBatch append one slot when GetNextBatchIndex finds no
	/// free one.
	/// </summary>
	public TransitBatchInstance[] myBatches;

	/// <summary>
	/// The batch currently being filled. TransferBatchOwnershipToPairedDepot moves it into
	/// myBatches and replaces it with a fresh one.
	/// </summary>
	public TransitBatchInstance packingBatch;

	/// <summary>
	/// Set to myBatches.Length after every resize.
	/// </summary>
	public int curBatchArraySize;

	/// <summary>
	/// Countdown with several uses. It spaces terminal transfers by 0.09, and the unpacking,
	/// right-lift and packing paths set it to 2, 3.5 and 7.5 respectively.
	/// </summary>
	public float transitionTime;

	public bool lastActionWasPack;

	public bool hasPair;

	public MachineInstanceRef<TransitDepotInstance> selfRef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => new MachineInstanceRef<TransitDepotInstance>(commonInfo.index, commonInfo.instanceId, commonInfo.typeIndex);
	}

	public int idx
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => commonInfo.index;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool Exists() => commonInfo.isActive;

	public int closestIncomingBatchIndex;

	public string playerSetName;

	public float prevNumUnpacked;

	public float prevNumPacked;

	/// <summary>
	/// Countdown shared by both lift state machines and also written by the partner's
	/// HandleIncomingBatchToUnpack. A value of -1 counts as already expired in CountDownTime.
	/// </summary>
	public float transitionTimeLeft;

	/// <summary>
	/// Playback times of the two lift animations, compared against the animationData start and end
	/// times of the visuals.
	/// </summary>
	public float animStateLeft;

	public float animStateRight;

	public LiftState liftStateLeft;

	public LiftState liftStateRight;

	/// <summary>
	/// Index into myBatches of the batch being unpacked, or -1 when there is none; the partner
	/// depot reads and sets it.
	/// </summary>
	public int curBatchUnpackIndex;

	/// <summary>
	/// Indices into myBatches waiting behind curBatchUnpackIndex. The partner's right-lift Raising
	/// case dequeues from this queue.
	/// </summary>
	public Queue<int> queuedBatches;

	public int curNumUnpacked;

	public float unpackingDurationForCurType;

	public float unpackingTimeLeftForCurType;

	public Queue<float> queuedUnpackingTypeDurations;

	public float totalUnpackingDuration;

	public float totalNumUnpacked;

	public float packingDurationForCurType;

	public float packingTimeLeftForCurType;

	/// <summary>
	/// Resource ids in the current pack. StartNextPackType refuses to add more once it holds 20,
	/// and CompletePackingType clears it.
	/// </summary>
	public HashSet<int> packedTypes;

	public List<SlotNumAmount> lockedSlotAmountsForPacking;

	public int curNumPacked;

	public Queue<float> queuedPackingTypeDurations;

	public float totalPackingDuration;

	public float totalNumPacked;

	/// <summary>
	/// Cleared at the start of every SimUpdate.
	/// </summary>
	public bool spikeRequestMadeLastFrame;

	/// <summary>
	/// The lift state machines toggle element 0 as the cart visual; UpdateDimensionGameObjsValue
	/// toggles element 0 or 1.
	/// </summary>
	public GameObject[] gridGameObjectRefs;

	public uint poleID;

	public int inventoryPoolIndex;

	public TransitDepotDefinition myDef
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _myDef;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			_myDef = value;
		}
	}

	public FunctionContainerForMachineInstance<TransitDepotInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return CreateResourceContainerImplementationStatic();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref TransitDepotInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref TransitDepotInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref TransitDepotInstance inst)
	{
		return ref inst.powerInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public GridInfo GetMyGridInfo()
	{
		return gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetMyGridInfo(GridInfo newGridInfo)
	{
		gridInfo = newGridInfo;
	}

	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return 3;
		}
	}

	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Fixed at 1. Every (1 - curEfficiency) term in the speed formulas is therefore zero,
			// and curEfficiency * ITEMS_PER_TYPE is just ITEMS_PER_TYPE.
			return 1f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		// The object, possibly null, goes to every batch; the packing batch is skipped while it
		// has no prefab.
		if (myBatches != null)
		{
			for (int i = 0; i < myBatches.Length; i++)
			{
				myBatches[i].SetGameObjReference(obj);
			}
		}
		if (packingBatch.batchPrefab != null)
		{
			packingBatch.SetGameObjReference(obj);
		}
	}

	public int maxCapacity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// Starts at 1 and takes the largest connection-point count among input connectors from
			// index 1 on, so connector 0 is never counted. It then adds 3 per point: counts 2 and
			// 4 give num 4 and a capacity of baseMaxCapacity + 12.
			int num = 1;
			for (int i = 1; i < myDef.conveyorOffsetsInput.Length; i++)
			{
				num = ((num < myDef.conveyorOffsetsInput[i].conveyorConnectionPointOffsets.Length) ? myDef.conveyorOffsetsInput[i].conveyorConnectionPointOffsets.Length : num);
			}
			float num2 = (float)num * 3f;
			return (int)((float)baseMaxCapacity + num2);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in TransitDepotInstance src)
	{
		// Only logs an error; no fields are copied.
		UnityEngine.Debug.LogError("This function is not supported: " + nameof(CopyFrom));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetOutputInventory()
	{
		// Both inventory accessors return references into batch 0, so myBatches must have at least
		// one element.
		return ref myBatches[0].outputInventory;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetInputInventory()
	{
		return ref myBatches[0].inputInventory;
	}

	public bool isOn
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool AttachedToTerminal()
	{
		return GetAttachedTerminal().IsValid();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetConveyorConnectorAdjacentTo(Vector3Int adjacentPos)
	{
		int num = -1;
		// Maps each input connector's starting connection point (from index 1) to world space and
		// returns the first one adjacent to adjacentPos, or -1.
		for (int i = 1; i < myDef.conveyorOffsetsInput.Length; i++)
		{
			Vector3Int worldPos = gridInfo.ThisMatrixTimesOffset(myDef.conveyorOffsetsInput[i].conveyorConnectionPointOffsets[conveyorStates[i].startingIndex]);
			if (gridInfo.IsAdjacent(worldPos, new GridInfo(adjacentPos)))
			{
				num = i;
				break;
			}
		}
		return num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> GetAllResourcesOnDeconstruct()
	{
		return TakeAll(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool ValidateAddResources(ref TransitDepotInstance me, int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		// inventoryIndex is not used; validation always targets batch 0's input inventory.
		Inventory inputInventory = me.GetInputInventory();
		return inputInventory.ValidateAddResource(resId, false, out slotNum, validationType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool ValidateAddResources(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
	{
		Inventory inputInventory = GetInputInventory();
		return inputInventory.ValidateAddResource(resId, false, out slotNum, validationType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> TakeAll(ref TransitDepotInstance me)
	{
		int num = 0;
		while (true)
		{
			if (num < me.myBatches.Length)
			{
				if (!me.myBatches[num].isEmpty)
				{
					break;
				}
				num++;
				continue;
			}
			return new List<ResourceStack>();
		}
		List<ResourceStack> list = new List<ResourceStack>();
		for (; num < me.myBatches.Length; num++)
		{
			list.AddRange(me.myBatches[num].TakeInputResources());
		}
		return list;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> TakeAll()
	{
		return TakeAll(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// Order each frame: conveyor displays, draining the packing output, right lift, left lift,
		// batch movement (primary only), then terminal feeding (non-primary only).
		spikeRequestMadeLastFrame = false;
		SimUpdateMyConveyorStates(dt);
		// True only when an attached terminal exists and has a valid recipe. It decides whether
		// packing output goes to the terminal or through RemoveOneStack.
		bool num = AttachedToTerminal() && GetAttachedTerminal().IsValid() && GetAttachedTerminal().Get().hasValidRecipe;
		// num2 starts at 4 for a primary depot attached to a terminal and 3 otherwise. It is
		// passed to RemoveOneStack, then overwritten with the removed slot's resource id.
		int num2 = ((isPrimaryDepot && AttachedToTerminal()) ? 4 : 3);
		if (packingBatch.numOutputAvailable > 0)
		{
			Inventory outputInventory = packingBatch.outputInventory;
			for (int i = 0; i < outputInventory.numSlots; i++)
			{
				// Drains a slot one item at a time. The loop leaves the slot when the terminal
				// refuses an item or RemoveOneStack fails.
				while (outputInventory.myStacks[i].count > 0)
				{
					if (num)
					{
						if (TransferOutputToTerminal(outputInventory.myStacks[i].id))
						{
							outputInventory.RemoveResourcesFromSlot(i, 1);
							continue;
						}
						break;
					}
					if (outputInventory.RemoveOneStack(outputInventory.myStacks[i].id, out var slotNum, num2))
					{
						num2 = outputInventory.myStacks[i].id;
						continue;
					}
					break;
				}
			}
			// Empty stacks are removed once, after every slot has been visited. Then the packing
			// batch checks whether it should be destroyed.
			InventoryHelper.RemoveAllEmptyStacksFrom(ref outputInventory);
			packingBatch.CheckIfBatchShouldBeDestroyed();
		}
		UpdateRightLiftState(ref dt);
		UpdateLeftLiftState(ref dt);
		if (isPrimaryDepot)
		{
			// Only the primary moves its leading batch in. The position drops by speed*dt and is
			// clamped at 3.5. For example, at 5 with speed 2 and dt 1 it would reach 3, so it is
			// set to 3.5 and the batch becomes TransprintingInDepot.
			if (myBatches[GetFirstBatchIndex()].GetMovementType() == TransitBatchMovementState.TransprintingToDepot)
			{
				float num3 = myBatches[GetFirstBatchIndex()].batchPosition - batchMovementSpeed * dt;
				if (num3 <= 3.5f)
				{
					num3 = 3.5f;
					myBatches[GetFirstBatchIndex()].SetMovementType(TransitBatchMovementState.TransprintingInDepot);
				}
				myBatches[GetFirstBatchIndex()].SetBatchPosition(num3);
			}
			UpdateAllBatches(dt);
		}
		// A non-primary depot with a terminal that has a valid recipe and a definition counts
		// transitionTime down and then tries to feed the terminal.
		if (AttachedToTerminal() && num && !isPrimaryDepot && GetAttachedTerminal().IsValid() && (bool)GetAttachedTerminal().Get().myDef)
		{
			if (transitionTime > 0f)
			{
				transitionTime -= dt;
			}
			TrySendResourcesToTerminal();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TrySendResourcesToTerminal()
	{
		// Does nothing while transitionTime is positive. Every slot gets one transfer attempt per
		// call. The first success while the timer is spent plays the export sound and adds 0.09,
		// which holds off the next call rather than the remaining slots.
		if (!(transitionTime > 0f))
		{
			Inventory inputInventory = GetInputInventory();
			int curNumSlots = inputInventory.numSlots;
			bool flag = false;
			for (int i = 0; i < curNumSlots; i++)
			{
				if (TransferOutputToTerminal(GetInputInventory().myStacks[i].id))
				{
					inputInventory.RemoveResourcesFromSlot(i, 1);
					flag = true;
					if (transitionTime <= 0f)
					{
						AudioHelper.PlaySFXFromListAtPosition("ExportResource", commonInfo.transform.position);
						transitionTime += 0.09f;
					}
				}
			}
			if (flag)
			{
				lastActionWasPack = false;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleCableChanges(in List<CableSummary> newCables, in MachineInstanceRef<TransitDepotInstance> newPairedDepot)
	{
		// The previous cables array is kept for comparison. Cable, pair and primary fields are
		// cleared before being rebuilt from the arguments.
		CableSummary[] array = cables;
		bool flag = false;
		cableConn = new MachineInstanceRef<TransitCableInstance>();
		cables = new CableSummary[0];
		pairedDepot = new MachineInstanceRef<TransitDepotInstance>();
		isPrimaryDepot = false;
		if (newPairedDepot.IsValid())
		{
			pairedDepot = newPairedDepot;
			// The larger instance id becomes primary. For example, ids 12 and 7 make 12 primary
			// and put its left lift in WaitingTop.
			isPrimaryDepot = commonInfo.instanceId > newPairedDepot.Get().commonInfo.instanceId;
			if (isPrimaryDepot)
			{
				liftStateLeft = LiftState.WaitingTop;
			}
		}
		if (newCables != null && newCables.Count > 0)
		{
			SM.AddMissingWarning("Transit Depot selected multiple cables", MachineTypeEnum.NONE);
			// Sorting makes newCables[0], and therefore cableConn, the nearest cable; the caller's
			// list is sorted in place.
			newCables.Sort((CableSummary x, CableSummary y) => x.distance.CompareTo(y.distance));
			cableConn = newCables[0].cableRef;
			cables = newCables.ToArray();
			for (int i = 0; i < newCables.Count; i++)
			{
				// flag is set when three things hold for cable i. First, there is no pair or cable
				// i's end point 1 selects the pair. Second, either end point of cableConn selects
				// cable i. Third, cable i differs from the previous array's entry at the same
				// index, or that entry is missing.
				if ((!pairedDepot.IsValid() || !(pairedDepot.Get().commonInfo.instanceId != cables[i].cableRef.Get().endPoints[1].GetSelectedInstanceId())) && (!(cableConn.Get().endPoints[1].GetSelectedInstanceId() != cables[i].cableRef.Get().commonInfo.instanceId) || !(cableConn.Get().endPoints[0].GetSelectedInstanceId() != cables[i].cableRef.Get().commonInfo.instanceId)) && (array == null || array.Length <= i || !array[i].Equals(cables[i])))
				{
					flag = true;
				}
			}
			if (flag)
			{
				// Without a pair, the depot reached through the second-nearest cable becomes the
				// pair.
				if (!pairedDepot.IsValid() && cables.Length > 1)
				{
					pairedDepot = cables[1].cableRef.Get().FindConnectedDepot(commonInfo.instanceId, out var _);
				}
				poleID = 0u;
				// If cableConn's end point 1 does not select the nearest cable's id, the cable's
				// depot relation is flipped.
				if (cableConn.Get().endPoints[1].GetSelectedInstanceId() != newCables[0].cableRef.Get().commonInfo.instanceId)
				{
					cableConn.Get().FlipDepotRelationToCable();
					poleID = 0u;
				}
			}
		}
		// Without a pair the batches lose their game object and the Active animator flag is
		// cleared; with a pair the flag is set.
		if (!pairedDepot.IsValid())
		{
			SetGameObjReference(null);
			SetAnimatorBoolAllGameObjRefs("Active", val: false);
		}
		else
		{
			SetAnimatorBoolAllGameObjRefs("Active", val: true);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool AddResources(ref TransitDepotInstance me, int resId, out int remainder, int count = 1)
	{
		return me.GetInputInventory().AddResources(resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool AddResources(int resId, out int remainder, int count)
	{
		return GetInputInventory().AddResources(resId, out remainder, count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HandleIntakeBelt(int resId, float offsetPos, int index)
	{
		// Accepts an item only while fewer items are shown than the connector has connection
		// points, and only when offsetPos is at most 1. The shown count and type advance even if
		// AddResources fails; the result is that call's return value.
		DepotConveyorState depotConveyorState = conveyorStates[index];
		bool result = false;
		if (depotConveyorState.curResCount < myDef.conveyorOffsetsInput[index].conveyorConnectionPointOffsets.Length && offsetPos <= 1f)
		{
			depotConveyorState.displayedResPos = offsetPos;
			result = GetInputInventory().AddResources(resId, out var _, 1);
			depotConveyorState.curResCount++;
			depotConveyorState.displayedResType = resId;
		}
		conveyorStates[index] = depotConveyorState;
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleOutputBelt(float maxPos, int index, ref ConveyorInstance belt)
	{
		DepotConveyorState depotConveyorState = conveyorStates[index];
		// Acts only when the connector has a starting index, the belt position is non-negative and
		// items are shown. The whole state is then replaced by a fresh outgoing one tied to this
		// belt, which resets curResCount to 0, and the belt's displayed position is pushed on by
		// 10.
		if (depotConveyorState.startingIndex != -1 && !(belt.displayedResPos < 0f) && depotConveyorState.curResCount != 0 && depotConveyorState.startingIndex != -1)
		{
			DepotConveyorState initialState = default(DepotConveyorState);
			initialState.Init(depotConveyorState.startingIndex);
			initialState.currentConnection = new MachineInstanceRef<ConveyorInstance>(belt);
			initialState.displayedResType = belt.displayedResType;
			initialState.displayedResPos = 0f;
			initialState.isOutgoing = true;
			belt.displayedResPos += 10f;
			conveyorStates[index] = initialState;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateAllBatches(float dt)
	{
		// Each batch is simulated, then handled by movement state. State 2 goes to the partner,
		// or, without a cable, packing ownership is transferred and the state cleared. State 7
		// moves toward 0 and adds the same distance to the cable's traveled total. Empty batches
		// outside states 5 and 6 are cleared unless they lead or are being unpacked. Any other
		// batch checks whether it should be destroyed.
		for (int i = 0; i < myBatches.Length; i++)
		{
			myBatches[i].SimUpdate(dt);
			if (myBatches[i].movementState == 2)
			{
				if (cableConn.IsValid())
				{
					myBatches[i].SetMovementType(TransitBatchMovementState.MovingToDepot);
					pairedDepot.Get().HandleIncomingBatchToUnpack(ref myBatches[i], dt);
					continue;
				}
				TransferBatchOwnershipToPairedDepot();
				myBatches[i].SetMovementType(TransitBatchMovementState.None);
			}
			else if (myBatches[i].movementState == 7)
			{
				myBatches[i].SetBatchPosition(myBatches[i].batchPosition - dt * batchMovementSpeed);
				if (cableConn.IsValid())
					cableConn.Get().massTransitCurrentDistanceTraveled += dt * batchMovementSpeed;
				if (myBatches[i].batchPosition <= 0f)
				{
					if (isPrimaryDepot && GetFirstBatchIndex() == i)
					{
						myBatches[i].SetMovementType(TransitBatchMovementState.TransprintingToDepot);
					}
					else if (pairedDepot.Get().curBatchUnpackIndex != i && pairedDepot.Get().queuedBatches.Contains(i))
					{
						// The queue is rebuilt without index i, because Queue offers no removal
						// from the middle.
						pairedDepot.Get().queuedBatches = new Queue<int>(pairedDepot.Get().queuedBatches.Where((int x) => x != i));
						myBatches[i].SetMovementType(TransitBatchMovementState.None);
					}
					else
					{
						pairedDepot.Get().HandleIncomingBatchToUnpack(ref myBatches[i], dt);
					}
				}
			}
			else if (myBatches[i].isEmpty && myBatches[i].movementState != 5 && myBatches[i].movementState != 6)
			{
				if ((isPrimaryDepot && GetFirstBatchIndex() != i) || (!isPrimaryDepot && pairedDepot.Get().curBatchUnpackIndex != i))
				{
					myBatches[i].SetMovementType(TransitBatchMovementState.None);
				}
			}
			else
			{
				myBatches[i].CheckIfBatchShouldBeDestroyed();
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void HandleIncomingBatchToUnpack(ref TransitBatchInstance incomingBatch, float dt)
	{
		// With no batch being unpacked, the incoming data moves into a free slot (growing
		// myBatches if none is found) and becomes the current unpack target in state 5. A left
		// lift waiting at the top starts lowering. Otherwise the data goes into a queued slot in
		// state 6.
		if (curBatchUnpackIndex == -1)
		{
			curBatchUnpackIndex = GetNextBatchIndex();
			if (curBatchUnpackIndex < 0)
			{
				curBatchUnpackIndex = myBatches.Length;
				Array.Resize(ref myBatches, curBatchUnpackIndex + 1);
				curBatchArraySize = myBatches.Length;
			}
			TransitBatchInstance.MigrateData(ref myBatches[curBatchUnpackIndex], ref incomingBatch);
			myDef.myInventories[1].myLayout.EnforceLayout(ref myBatches[curBatchUnpackIndex].outputInventory);
			myBatches[curBatchUnpackIndex].movementState = 5;
			if (liftStateLeft == LiftState.WaitingTop)
			{
				animStateLeft = 2.5f;
				liftStateLeft = LiftState.Lowering;
			}
		}
		else
		{
			queuedBatches.Enqueue(GetNextBatchIndex());
			TransitBatchInstance.MigrateData(ref myBatches[queuedBatches.Last()], ref incomingBatch);
			myDef.myInventories[1].myLayout.EnforceLayout(ref myBatches[queuedBatches.Last()].outputInventory);
			myBatches[queuedBatches.Last()].movementState = 6;
		}
		transitionTime = 2f;
		lastActionWasPack = false;
		// num is this depot's ETA and num2 the time for the unpack batch to cover its position.
		// num3 is 25 per unpacked count beyond the first: curNumUnpacked 3 gives 50, and 0 gives
		// -25.
		float num = GetIncomingBatchETA();
		float num2 = myBatches[curBatchUnpackIndex].batchPosition / batchMovementSpeed;
		float num3 = (curNumUnpacked - 1) * 25;
		// Drives the partner's right lift. Its countdown is spent first, then its right animation
		// advances up to animationData[4].endTime. Past that point the lift is forced to Raising.
		if (pairedDepot.Get().transitionTimeLeft > 0f)
		{
			pairedDepot.Get().transitionTimeLeft -= dt;
		}
		else if (pairedDepot.Get().animStateRight < pairedDepot.Get().myDef.visuals.rightAnimData.animationData[4].endTime)
		{
			if (pairedDepot.Get().liftStateRight == LiftState.WaitingBottomWithCarts)
			{
				pairedDepot.Get().liftStateRight = LiftState.RemovingCartsBottom;
				pairedDepot.Get().animStateRight = pairedDepot.Get().myDef.visuals.rightAnimData.animationData[4].startTime;
			}
			pairedDepot.Get().animStateRight += dt;
			switch (pairedDepot.Get().liftStateRight)
			{
			default:
				UnityEngine.Debug.LogError("Error: Right Lift State " + pairedDepot.Get().liftStateRight.ToString() + " not supported");
				break;
			case LiftState.RemovingCartsBottom:
				if (!pairedDepot.Get().myDef.visuals.rightAnimData.animIsOverTime(pairedDepot.Get().animStateRight, pairedDepot.Get().myDef.visuals.rightAnimData.animationData[4].endTime))
				{
					break;
				}
				pairedDepot.Get().gridGameObjectRefs[0].SetActive(value: false);
				if (num <= 10f)
				{
					pairedDepot.Get().liftStateRight = LiftState.WaitingBottomWithoutCarts;
					break;
				}
				pairedDepot.Get().liftStateRight = LiftState.Raising;
				break;
			case LiftState.WaitingBottomWithCarts:
				pairedDepot.Get().animStateRight = pairedDepot.Get().myDef.visuals.rightAnimData.animationData[4].startTime;
				// Raising is delayed by the ETA minus 4.8333335 (the value of timeForRaisingLeft)
				// minus travel and unpack time. For example, ETA 20, num2 5 and num3 0 leave about
				// 10.17; a non-positive remainder raises at once.
				pairedDepot.Get().transitionTimeLeft = num - 4.8333335f - (num2 + num3);
				if (!(pairedDepot.Get().transitionTimeLeft <= 0f))
				{
					break;
				}
				pairedDepot.Get().liftStateRight = LiftState.Raising;
				break;
			case LiftState.WaitingBottomWithoutCarts:
				pairedDepot.Get().transitionTimeLeft = num - 4.816666f - (num2 + num3);
				if (!(pairedDepot.Get().transitionTimeLeft <= 0f))
				{
					break;
				}
				pairedDepot.Get().liftStateRight = LiftState.Raising;
				break;
			}
		}
		else
		{
			pairedDepot.Get().liftStateRight = LiftState.Raising;
		}
		// Marks the pair as present and refreshes showAsOn for this depot.
		hasPair = true;
		RefreshMachineVisuals(commonInfo.instanceId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetIncomingBatchETA()
	{
		// For a primary, the result is half the time the partner's leading batch needs to cover
		// its position, or 10 without a pair. Otherwise it is path plus batch position over speed,
		// plus twice a station leg, plus 15 and the cable's lift tile count. For example, position
		// 10, speed 2, no unpack batch and no cable give 5 + 1.6 + 15 = 21.6.
		if (isPrimaryDepot)
		{
			if (pairedDepot.IsValid())
			{
				return pairedDepot.Get().myBatches[pairedDepot.Get().GetFirstBatchIndex()].batchPosition / batchMovementSpeed / 2f;
			}
			return 10f;
		}
		TransitBatchInstance transitBatchInstance = ((curBatchUnpackIndex != -1) ? myBatches[curBatchUnpackIndex] : packingBatch);
		float num = transitBatchInstance.pathPosition + transitBatchInstance.batchPosition;
		float num2 = batchMovementSpeed;
		float num3 = ((curBatchUnpackIndex == -1) ? 1.6f : (cables[0].distance + 7.2f - 1.6f)) / batchMovementSpeed;
		float num4 = ((cableConn.IsValid()) ? cableConn.Get().GetNoTilesCanLift() : 0) + 15;
		return num / num2 + num3 * 2f + num4;
	}

	/// <summary>
	/// Returns true when the timer is already at or below zero, or when it expires this step (it is
	/// then set to 0); dt itself is never changed. For example, timer 0.5 and dt 0.2 leave 0.3 and
	/// return false, while timer 0.1 and dt 0.2 give 0 and true.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool CountDownTime(ref float countdownTimer, ref float dt)
	{
		if (countdownTimer > 0f)
		{
			if (countdownTimer > dt)
			{
				countdownTimer -= dt;
				return false;
			}
			countdownTimer = 0f;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public LiftState UpdateLeftLiftState(ref float dt)
	{
		LiftState liftState = liftStateLeft;
		switch (liftStateLeft)
		{
		case LiftState.RemovingCartsTop:
			// This phase does not advance animStateLeft itself; it waits until the time is past
			// animationData[0].endTime, then hides the carts. When the countdown expires, a
			// non-primary depot with a pair lowers once the partner's batch at curBatchUnpackIndex
			// is in state 5; otherwise the lift waits at the top. If the countdown has not
			// expired, the lift goes to WaitingTop at once.
			if (!myDef.visuals.leftAnimData.animIsOverTime(animStateLeft, myDef.visuals.leftAnimData.animationData[0].endTime))
			{
				break;
			}
			gridGameObjectRefs[0].SetActive(value: false);
			if (CountDownTime(ref transitionTimeLeft, ref dt))
			{
				if (hasPair && !isPrimaryDepot)
				{
					if (pairedDepot.Get().myBatches[curBatchUnpackIndex].movementState == 5)
					{
						liftStateLeft = LiftState.Lowering;
					}
					else
					{
						UnityEngine.Debug.Log("Waiting for batch: " + pairedDepot.Get().myBatches[curBatchUnpackIndex].movementState);
					}
				}
				else
				{
					liftStateLeft = LiftState.WaitingTop;
				}
			}
			else
			{
				liftStateLeft = LiftState.WaitingTop;
			}
			break;
		case LiftState.WaitingTop:
			// A new pack starts only when nothing is packed and no type durations are queued.
			if (curNumPacked == 0 && queuedPackingTypeDurations.Count == 0 && curEfficiency > 0f)
			{
				StartPacking();
			}
			break;
		case LiftState.Lowering:
			animStateLeft += dt;
			if (!myDef.visuals.leftAnimData.animIsOverTime(animStateLeft, myDef.visuals.leftAnimData.animationData[1].endTime))
			{
				break;
			}
			// After the lowering animation, the countdown is reset every frame to half of batch
			// 0's travel time plus 4.8333335. The lift reaches the bottom only once batch 0's
			// position is below 0.01.
			transitionTimeLeft = myBatches[0].batchPosition / batchMovementSpeed / 2f + 4.8333335f;
			if (myBatches[0].batchPosition < 0.01f)
			{
				myBatches[0].movementState = 4;
				if (pairedDepot.IsValid())
				{
					pairedDepot.Get().myBatches[pairedDepot.Get().GetFirstBatchIndex()].SetMovementType(TransitBatchMovementState.TransprintingToDepot);
				}
				animStateLeft = myDef.visuals.leftAnimData.animationData[2].startTime;
				liftStateLeft = LiftState.AddingCartsBottom;
			}
			break;
		case LiftState.AddingCartsBottom:
			animStateLeft += dt;
			// Waits a fixed 2, the value of timeForAddingCartsBottom, rather than an animationData
			// end time.
			if (myDef.visuals.leftAnimData.animIsOverTime(animStateLeft, 2f))
			{
				liftStateLeft = LiftState.WaitingBottomWithCarts;
				gridGameObjectRefs[0].SetActive(value: true);
			}
			break;
		case LiftState.WaitingBottomWithCarts:
			// At the bottom, packing advances; it finishes once the total packing time has run out
			// and at least one item is packed.
			TryUpdatePacking(dt);
			if (totalPackingDuration <= 0f && curNumPacked > 0)
			{
				OnFinishPacking();
			}
			break;
		case LiftState.Raising:
		{
			// Raising can only move to RemovingCartsBottom. This switch has no case for that
			// state, so the left lift leaves it only when another method sets a new state.
			animStateLeft += dt;
			if (!myDef.visuals.leftAnimData.animIsOverTime(animStateLeft, myDef.visuals.leftAnimData.animationData[0].endTime))
			{
				break;
			}
			if (CountDownTime(ref transitionTimeLeft, ref dt))
			{
				gridGameObjectRefs[0].SetActive(value: false);
				liftStateLeft = LiftState.RemovingCartsBottom;
			}
			break;
		}
		}
		return liftState;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static ref TransitBatchInstance GetBatchInfo(ref TransitDepotInstance me, int index)
	{
		return ref me.myBatches[index];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public LiftState UpdateRightLiftState(ref float dt)
	{
		// Advances the right lift one step and returns the state it had on entry.
		LiftState liftState = liftStateRight;
		switch (liftStateRight)
		{
		case LiftState.AddingCartsBottom:
			// Waits until animStateRight is within 2 of animationData[3].endTime, without
			// advancing it here. It then shows the carts, puts the leading batch in state 7 and
			// moves to RemovingCartsBottom.
			if (animStateRight < myDef.visuals.rightAnimData.animationData[3].endTime - 2f)
			{
				break;
			}
			gridGameObjectRefs[0].SetActive(value: true);
			myBatches[GetFirstBatchIndex()].movementState = 7;
			liftStateRight = LiftState.RemovingCartsBottom;
			break;
		case LiftState.Lowering:
			animStateRight += dt;
			if (!myDef.visuals.rightAnimData.animIsOverTime(animStateRight, myDef.visuals.rightAnimData.animationData[3].endTime))
			{
				break;
			}
			// After lowering, the lift waits with carts when there is no cable or the cable is
			// moving. Otherwise it jumps to animationData[5].startTime and removes the carts.
			if (!cableConn.IsValid() || cableConn.Get().isMoving)
			{
				liftStateRight = LiftState.WaitingBottomWithCarts;
				break;
			}
			animStateRight = myDef.visuals.rightAnimData.animationData[5].startTime;
			liftStateRight = LiftState.RemovingCartsBottom;
			gridGameObjectRefs[0].SetActive(value: false);
			break;
		case LiftState.WaitingBottomWithCarts:
			// Holds the countdown at -1, which CountDownTime treats as expired.
			transitionTimeLeft = -1f;
			break;
		case LiftState.RemovingCartsBottom:
			animStateRight += dt;
			if (!myDef.visuals.rightAnimData.animIsOverTime(animStateRight, myDef.visuals.rightAnimData.animationData[4].endTime))
			{
				break;
			}
			gridGameObjectRefs[0].SetActive(value: false);
			if (CountDownTime(ref transitionTimeLeft, ref dt))
			{
				// Raises only if the partner's batch at this depot's first-batch index is
				// TransprintingInDepot.
				if (pairedDepot.Get().myBatches[GetFirstBatchIndex()].GetMovementType() == TransitBatchMovementState.TransprintingInDepot)
				{
					liftStateRight = LiftState.Raising;
				}
				else
				{
					liftStateRight = LiftState.WaitingBottomWithoutCarts;
				}
			}
			else
			{
				liftStateRight = LiftState.WaitingBottomWithoutCarts;
			}
			break;
	case LiftState.Raising:
		// Promotes the partner's next queued batch to current, in state 7, when this depot's ETA
		// is under 10 plus the time to cover the partner's unpack batch position and 25 per
		// unpacked-count difference.
		if (pairedDepot.IsValid() && pairedDepot.Get().queuedBatches.Count > 0 && GetIncomingBatchETA() < 10f + (pairedDepot.Get().myBatches[pairedDepot.Get().curBatchUnpackIndex].batchPosition + (pairedDepot.Get().curNumUnpacked - curNumUnpacked) * 25) / batchMovementSpeed)
		{
			pairedDepot.Get().curBatchUnpackIndex = pairedDepot.Get().queuedBatches.Dequeue();
			pairedDepot.Get().myBatches[pairedDepot.Get().curBatchUnpackIndex].movementState = 7;
		}
		// Without a terminal, a leading batch already in the depot is reset to position 0 with its
		// visual centred. The lift then goes to AddingCartsBottom with transitionTime 3.5.
		if (!AttachedToTerminal() && myBatches[GetFirstBatchIndex()].GetMovementType() == TransitBatchMovementState.TransprintingInDepot)
		{
			transitionTime = 3.5f;
			liftStateRight = LiftState.AddingCartsBottom;
			animStateRight = myDef.visuals.rightAnimData.animationData[2].startTime;
			myBatches[GetFirstBatchIndex()].batchPosition = 0f;
			myBatches[GetFirstBatchIndex()].assignedVisuals.transform.localPosition = Vector3.zero;
			myBatches[GetFirstBatchIndex()].SetMovementType(TransitBatchMovementState.None);
			myBatches[GetFirstBatchIndex()].SetPathPosition(0u);
		}
		animStateRight += dt;
		// Once the animation passes animationData[0].endTime, the lift loops back to Lowering from
		// animationData[0].startTime.
		if (myDef.visuals.rightAnimData.animIsOverTime(animStateRight, myDef.visuals.rightAnimData.animationData[0].endTime))
		{
			transitionTimeLeft = -1f;
			animStateRight = myDef.visuals.rightAnimData.animationData[0].startTime;
			liftStateRight = LiftState.Lowering;
		}
		break;
	}
		return liftState;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetPackingDuration(int numToPack)
	{
		// Item count divided by packing speed, or float.MaxValue for a non-positive speed; 20
		// items at speed 4 take 5.
		float time = numToPack;
		float packingSpeed = GetPackingSpeed();
		if (packingSpeed <= 0f)
		{
			return float.MaxValue;
		}
		return 1f / packingSpeed * time;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetNumPackedForCurType(float timeElapsed)
	{
		// The count reached after timeElapsed, capped at the end of the current type block. With
		// 10 items per type and curNumPacked 13, the cap is 20.
		return Mathf.Min((Mathf.Floor(curNumPacked / TransitBatchInstance.ITEMS_PER_TYPE) + 1f) * (float)TransitBatchInstance.ITEMS_PER_TYPE, timeElapsed * GetPackingSpeedForType(timeElapsed) + (float)curNumPacked);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetPackingSpeedForType(float timeElapsed)
	{
		// Base speed divided by (timeElapsed + 1) raised to packingTimeExponent. With exponent 1
		// and 3 elapsed, the result is a quarter of the base speed.
		return GetPackingSpeed() * (1f / Mathf.Pow(timeElapsed + 1f, packingTimeExponent));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetUnpackingSpeed()
	{
		// With curEfficiency fixed at 1 the second term vanishes. The time is initialPackingTime
		// raised to at least 0.96, so 0.5 becomes 0.96 and the speed is about 1.04. The clamp also
		// toggles grid object 0.
		float num = initialPackingTime + (1f - curEfficiency) * (1f / myDef.visuals.leftAnimData.animationData[2].endTime * 5f);
		UpdateDimensionGameObjsValue(ref num, 0, 0.96f);
		return 1f / num;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetPackingSpeed()
	{
		// When the partner is not primary, the speed is the reciprocal of the clamped
		// initialPackingTime, and grid object 1 is toggled. Otherwise GetNewPackingSpeed spreads
		// ITEMS_PER_TYPE over a modelled round trip: lift time, a travel leg each way, and the
		// wait for earlier unpacking.
		if (pairedDepot.IsValid() && !pairedDepot.Get().isPrimaryDepot)
		{
			float value = initialPackingTime + (1f - curEfficiency) * batchTransitionTime / myDef.visuals.leftAnimData.animationData[2].endTime * 5f;
			UpdateDimensionGameObjsValue(ref value, 1, 0.96f);
			return 1f / value;
		}
		float num = ((curBatchUnpackIndex == -1 || cables.Length == 0) ? 1.6f : (cables[0].distance + 7.2f - 1.6f)) / batchMovementSpeed;
		float num2 = ((cableConn.IsValid()) ? cableConn.Get().GetNoTilesCanLift() : 0) + 15;
		// Items still to unpack ahead of this pack: with 10 per type and curNumUnpacked 3, 20. The
		// wait adds 2 and one per packed type.
		float num3 = ((curBatchUnpackIndex == -1) ? TransitBatchInstance.ITEMS_PER_TYPE : TransitBatchInstance.ITEMS_PER_TYPE * (curNumUnpacked - 1));
		float currentWaitTime = num3 / GetUnpackingSpeed() + 2f + (float)packedTypes.Count;
		return GetNewPackingSpeed(num2, num, currentWaitTime);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryUpdateUnpacking(float dt)
	{
		// Runs only for a non-primary depot with a pair. It also requires the partner's packed
		// progress in items (finished and queued types plus the in-progress fraction) to be at
		// least this depot's unpacked count in items, so unpacking cannot get ahead of packing.
		if (isPrimaryDepot || !pairedDepot.IsValid() || !((float)(pairedDepot.Get().curNumPacked + pairedDepot.Get().queuedPackingTypeDurations.Count) * (float)TransitBatchInstance.ITEMS_PER_TYPE + pairedDepot.Get().packingTimeLeftForCurType * pairedDepot.Get().GetPackingSpeedForType((float)pairedDepot.Get().packedTypes.Count - 1f) * (float)TransitBatchInstance.ITEMS_PER_TYPE >= (float)curNumUnpacked * (float)TransitBatchInstance.ITEMS_PER_TYPE))
		{
			return;
		}
		unpackingTimeLeftForCurType -= dt * GetUnpackingSpeed();
		curNumUnpacked = (int)(totalNumUnpacked - (float)((curNumUnpacked - 1) * TransitBatchInstance.ITEMS_PER_TYPE) / (float)TransitBatchInstance.ITEMS_PER_TYPE);
		totalUnpackingDuration -= dt;
		if (!(unpackingTimeLeftForCurType <= 0f) && !(totalUnpackingDuration <= 0f))
		{
			return;
		}
		// When the overall time runs out or nothing is queued, completion hands the output over,
		// plays the finish sound and starts an idle left lift lowering. Completion means
		// OnFinishUnpackingType returns true, or nothing is unpacked and there are no cables.
		// Otherwise the next queued duration starts.
		if (totalUnpackingDuration <= 0f || queuedUnpackingTypeDurations.Count == 0)
		{
			if (OnFinishUnpackingType() || (curNumUnpacked == 0f && cables.Length == 0))
			{
				TransferUnpackedInventory();
				lastActionWasPack = false;
				AudioHelper.PlaySFXFromListAtPosition("Depot_Finish", commonInfo.transform.position);
				if (liftStateLeft == LiftState.WaitingTop)
				{
					liftStateLeft = LiftState.Lowering;
				}
			}
			else
			{
				unpackingDurationForCurType = queuedUnpackingTypeDurations.Dequeue();
				unpackingTimeLeftForCurType = unpackingDurationForCurType;
			}
		}
		else
		{
			// While both timers run, the unpacked total is recomputed from the elapsed time.
			float time = totalUnpackingDuration - unpackingTimeLeftForCurType / GetUnpackingSpeed();
			totalNumUnpacked = GetNumPackedForCurType(time);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartUnpacking()
	{
		// Non-primary only. Unpacking starts from zero while the partner is still packing,
		// otherwise from its prevNumPacked. If nothing remains, the partner's unpack index is
		// cleared and packing ownership is transferred instead.
		if (isPrimaryDepot || !pairedDepot.IsValid())
		{
			return;
		}
		if (pairedDepot.Get().totalPackingDuration > 0f)
		{
			totalNumUnpacked = 0f;
		}
		else
		{
			totalNumUnpacked = pairedDepot.Get().prevNumPacked;
		}
		float num = GetNumPackedForCurType(pairedDepot.Get().totalPackingDuration) - totalNumUnpacked;
		if (num <= 0f)
		{
			pairedDepot.Get().curBatchUnpackIndex = -1;
			TransferBatchOwnershipToPairedDepot();
			return;
		}
		unpackingDurationForCurType = num / GetUnpackingSpeed();
		unpackingTimeLeftForCurType = unpackingDurationForCurType;
		totalUnpackingDuration = pairedDepot.Get().totalPackingDuration;
		queuedUnpackingTypeDurations = new Queue<float>();
		float num2 = pairedDepot.Get().GetNumPackedForCurType(pairedDepot.Get().totalPackingDuration);
		float currentPackingSpeed = pairedDepot.Get().GetPackingSpeedForType(pairedDepot.Get().totalPackingDuration);
		// Queues one duration per remaining type block of the partner. Each is the item gap to the
		// next block end over the partner's packing speed at that point in its timeline. A
		// non-positive duration falls back to one item at unpacking speed.
		for (int i = (int)(num2 / (float)TransitBatchInstance.ITEMS_PER_TYPE) + 1; i < pairedDepot.Get().curNumPacked / TransitBatchInstance.ITEMS_PER_TYPE + pairedDepot.Get().queuedPackingTypeDurations.Count + 1; i++)
		{
			float numPacked = Mathf.Min((float)((i + 1) * TransitBatchInstance.ITEMS_PER_TYPE) + num2 % (float)TransitBatchInstance.ITEMS_PER_TYPE, pairedDepot.Get().curNumPacked);
			float num3 = GetNewUnpackingDuration(numPacked, num2, currentPackingSpeed, progressAlreadyMade: true);
			if (num3 <= 0f)
			{
				num3 = 1f / GetUnpackingSpeed();
			}
			queuedUnpackingTypeDurations.Enqueue(num3);
			currentPackingSpeed = pairedDepot.Get().GetPackingSpeedForType(pairedDepot.Get().totalPackingDuration + totalUnpackingDuration);
			totalUnpackingDuration += num3;
			num2 = numPacked;
		}
		// A final 1.5 is added after all queued blocks.
		totalUnpackingDuration += 1.5f;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool OnFinishUnpackingType()
	{
		// curNumUnpacked is clamped to the partner's packed count. With nothing queued there, a
		// count one short of a block boundary while more remain packed adds one to
		// totalNumUnpacked and returns false: with 10 per type, 9 of 12 does this. The result is
		// true only when everything is unpacked and nothing is queued.
		float num = (curNumUnpacked = (int)Mathf.Min(pairedDepot.Get().curNumPacked, totalNumUnpacked));
		if (pairedDepot.Get().queuedPackingTypeDurations.Count == 0 && num % (float)TransitBatchInstance.ITEMS_PER_TYPE >= TransitBatchInstance.ITEMS_PER_TYPE - 1 && num < pairedDepot.Get().curNumPacked)
		{
			totalNumUnpacked += 1f;
			return false;
		}
		if (num < pairedDepot.Get().curNumPacked || pairedDepot.Get().queuedPackingTypeDurations.Count != 0)
		{
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TransferUnpackedInventory()
	{
		// Each output slot is set to the partner's i-th packed type (-1 past the last),
		// overflowing when it cannot fit. A slot with a locked packing amount updates the
		// partner's locks and reduces that amount by what arrived. Slots whose set failed return
		// their pooled inventories in reverse order, and the result reports whether any failed.
		Inventory inventory = myBatches[curBatchUnpackIndex].outputInventory;
		List<int> list = new List<int>();
		bool result = false;
		for (int i = 0; i < inventory.numSlots; i++)
		{
			int num = ((pairedDepot.Get().packedTypes.Count <= i) ? (-1) : pairedDepot.Get().packedTypes.ElementAt(i));
			int remainder;
			bool num2 = inventory.SetSlotToResource(i, num, 3, addIfNonEmpty: true, overflowIfCantFit: true, out remainder);
			int num3 = inventory.myStacks[i].count - remainder;
			int num4 = 0;
			for (int j = 0; j < pairedDepot.Get().lockedSlotAmountsForPacking.Count; j++)
			{
				if (pairedDepot.Get().lockedSlotAmountsForPacking[j].slotNum == i)
				{
					int num5 = pairedDepot.Get().packingBatch.myLockedInv.UpdateLockedRequest(i, num3);
					// Locking this object serializes the lock add and the resource replace with
					// other code that locks the same locked inventory.
					lock (pairedDepot.Get().packingBatch.myLockedInv)
					{
						pairedDepot.Get().packingBatch.myLockedInv.QueueAddLock(num, shouldPurgeBeforeAdding: false, out var _);
						inventory.QueueReplaceResource(num3 / num5, num, i, shouldUpdateLocks: false);
						List<SlotNumAmount> list2 = pairedDepot.Get().lockedSlotAmountsForPacking;
						list2[j] = new SlotNumAmount(i, pairedDepot.Get().lockedSlotAmountsForPacking[j].amount - num3);
						num4++;
					}
					break;
				}
			}
			if (!num2)
			{
				list.Add(i);
				result = true;
			}
		}
		for (int num6 = list.Count - 1; num6 >= 0; num6--)
		{
			FactoryManager.instance.ReturnInventoryToInventoryPool(myBatches[curBatchUnpackIndex].ConvertIndex(list[num6]));
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TryUpdatePacking(float dt)
	{
		// Primary only. curNumPacked is recomputed on every call as prevNumUnpacked plus all
		// locked slot amounts, or 0 when no types are packed.
		if (!isPrimaryDepot)
		{
			return;
		}
		curNumPacked = ((packedTypes.Count != 0) ? ((int)(prevNumUnpacked + lockedSlotAmountsForPacking.Sum((SlotNumAmount x) => x.amount))) : 0);
		packingTimeLeftForCurType -= dt * GetPackingSpeed();
		totalPackingDuration -= dt;
		if (!(packingTimeLeftForCurType <= 0f) && !(totalPackingDuration <= 0f))
		{
			return;
		}
		if (totalPackingDuration <= 0f || queuedPackingTypeDurations.Count == 0)
		{
			// The type timer is reset unless CompletePackingType succeeds with nothing queued and
			// at least one full type packed.
			if (!CompletePackingType() || queuedPackingTypeDurations.Count != 0 || curNumPacked < TransitBatchInstance.ITEMS_PER_TYPE)
			{
				packingTimeLeftForCurType = packingDurationForCurType;
			}
		}
		else
		{
			float timeElapsed = totalPackingDuration - packingTimeLeftForCurType / GetPackingSpeed();
			totalNumPacked = GetNumPackedForCurType(timeElapsed);
		}
		// Whenever no type durations are queued, another pack type is attempted, even right after
		// a reset.
		if (queuedPackingTypeDurations.Count == 0)
		{
			StartNextPackType();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartPacking()
	{
		// The total covers curEfficiency * ITEMS_PER_TYPE items, one full type at the fixed
		// efficiency. The rest runs unless the partner's own pair has a moving cable. It times one
		// item, picks the first type, reserves slots, sets transitionTime to 7.5 and jumps the
		// left lift to AddingCartsBottom.
		totalPackingDuration = GetPackingDuration((int)(curEfficiency * (float)TransitBatchInstance.ITEMS_PER_TYPE));
		queuedPackingTypeDurations = new Queue<float>();
		if (!pairedDepot.IsValid() || !pairedDepot.Get().pairedDepot.IsValid() || !pairedDepot.Get().pairedDepot.Get().cableConn.Get().isMoving)
		{
			packingDurationForCurType = 1f / GetPackingSpeed();
			packingTimeLeftForCurType = packingDurationForCurType;
			StartNextPackType();
			ReserveSlotsForPacking();
			transitionTime = 7.5f;
			liftStateLeft = LiftState.AddingCartsBottom;
			animStateLeft = myDef.visuals.leftAnimData.animationData[2].startTime;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CompletePackingType()
	{
		// myBatches is copied to a local because a lambda in a struct method cannot capture this.
		// The pack completes when the reservations for all packed types reach ITEMS_PER_TYPE each;
		// two types at 10 per type need 20. Otherwise totalNumPacked gains one.
		TransitBatchInstance[] batches = myBatches;
		if ((float)packedTypes.Sum((int x) => batches[0].myLockedInv.GetCurReservedFor(x)) >= (float)TransitBatchInstance.ITEMS_PER_TYPE * (float)packedTypes.Count)
		{
			packedTypes.Clear();
			lockedSlotAmountsForPacking.Clear();
			return true;
		}
		totalNumPacked += 1f;
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool StartNextPackType()
	{
		// Gives up at 20 packed types or while async inventories are not ready. If any output
		// layout slot's type is already packed, nothing new is chosen and false is returned.
		if (packedTypes.Count == 20)
		{
			return false;
		}
		if (!FactoryManager.instance.retrieveAsyncInventoriesSuccessful)
		{
			return false;
		}
		Inventory inventory = GetInputInventory();
		int num2 = 0;
		while (true)
		{
			if (num2 < myDef.myInventories[1].myLayout.inventoryLayoutSlots.Length)
			{
				if (myDef.myInventories[1].myLayout.inventoryLayoutSlots[num2].isOutput && packedTypes.Contains(myDef.myInventories[1].myLayout.inventoryLayoutSlots[num2].mySlotType))
				{
					break;
				}
				num2++;
				continue;
			}
			int num3 = inventory.maxStackSize;
			// Item limit for this type, the smallest of three values. Example: 12 slots with 2
			// types packed, 10 per type, and 3 free slots of stack 50 give min(10, min(10, 150)) =
			// 10. Already packed types plus -1 are passed as exclusions.
			int num4 = Mathf.Min(inventory.numSlots - packedTypes.Count, Mathf.Min(TransitBatchInstance.ITEMS_PER_TYPE * (int)curEfficiency, myBatches[0].myLockedInv.numFreeSlotsIfAllLocksWereResolved(packedTypes.Append(-1).ToArray()) * num3));
			if (!inventory.LightVersionSetup(out var _, 1, 3, overclock: true, spikesAllowed: false, GetTotalPackResCount, packInventory: true, num4, 1, packedTypes.Append(-1).ToArray()))
			{
				return false;
			}
			// The ready flag is checked again after setup. The inventory then gets the layout, its
			// resources are auto-locked into the packing batch, and each non-empty slot's amount
			// and type are recorded. It then moves into the packing batch and is pushed to the
			// partner's terminal if there is one.
			if (FactoryManager.instance.retrieveAsyncInventoriesSuccessful)
			{
				myDef.myInventories[1].myLayout.EnforceLayout(ref inventory);
				inventory = packingBatch.myLockedInv.AutoLockResources(inventory, out var _);
				lockedSlotAmountsForPacking = new List<SlotNumAmount>();
				for (int i = 0; i < inventory.numSlots; i++)
				{
					ResourceStack resourceStack = inventory.myStacks[i];
					if (resourceStack.id >= 0)
					{
						lockedSlotAmountsForPacking.Add(new SlotNumAmount(i, resourceStack.count));
						packedTypes.Add(resourceStack.id);
					}
				}
				packingBatch.MigrateData(ref inventory);
				packingBatch.outputLayout = myDef.myInventories[1].myLayout;
				if (pairedDepot.IsValid() && pairedDepot.Get().AttachedToTerminal())
				{
					inventory.PushToTerminal(pairedDepot.Get().GetAttachedTerminal());
				}
				packingBatch.InitializeFromDef();
				packingBatch.PlayAudioOnMyBatchVisual("LoadOntoCart");
				return true;
			}
			return false;
		}
		return false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ReserveSlotsForPacking()
	{
		// Each output layout slot whose type has not been seen yet links the next locked slot of
		// the packing batch to slot i of batch 0's locked inventory. The HashSet counts each slot
		// type once, and num walks the packing batch's locks in step.
		HashSet<int> hashSet = new HashSet<int>();
		int num = 0;
		for (int i = 0; i < myDef.myInventories[1].myLayout.inventoryLayoutSlots.Length; i++)
		{
			if (myDef.myInventories[1].myLayout.inventoryLayoutSlots[i].isOutput && hashSet.Add(myDef.myInventories[1].myLayout.inventoryLayoutSlots[i].mySlotType))
			{
				myBatches[0].myLockedInv.SetLock(packingBatch.myLockedInv.lockedSlots[num], myBatches[0].myLockedInv, packingBatch.myLockedInv.lockedSlots[num], packingBatch.myLockedInv, i, -1, myBatches[0].myLockedInv.lockedSlots[i].myResource);
				num++;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnFinishPacking()
	{
		// An empty packing batch returns its pooled inventory and is reset before the handover.
		// With a cable, the left animation starts at the end of lowering, and the countdown uses
		// the fresh packing batch's position plus 4.8333335.
		if (packingBatch.outputInventory.isEmpty)
		{
			FactoryManager.instance.ReturnInventoryToInventoryPool(packingBatch.inventoryPoolIndex);
			packingBatch = default(TransitBatchInstance);
		}
		TransferBatchOwnershipToPairedDepot();
		lastActionWasPack = true;
		liftStateLeft = LiftState.RemovingCartsTop;
		animStateLeft = myDef.visuals.leftAnimData.animationData[0].startTime;
		if (cableConn.IsValid())
		{
			animStateLeft = myDef.visuals.leftAnimData.animationData[1].endTime;
			transitionTimeLeft = packingBatch.batchPosition / batchMovementSpeed / 2f + 4.8333335f;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void TransferBatchOwnershipToPairedDepot()
	{
		// The batch goes into this depot's own myBatches in state 2, and UpdateAllBatches later
		// hands it to the partner; a fresh packing batch replaces it.
		packingBatch.movementState = 2;
		AddBatch(packingBatch);
		CreateNewPackingBatch();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetFirstBatchIndex()
	{
		// A choice is made only with exactly three batches; num is the last batch with initialized
		// visuals and num2 the last without. If either is missing, or num2 has no visuals,
		// whichever exists is returned. Otherwise the one with smaller local x wins, and ties go
		// to num2. Any other length gives 0.
		if (myBatches.Length == 3)
		{
			int num = -1;
			int num2 = -1;
			for (int i = 0; i < myBatches.Length; i++)
			{
				if (myBatches[i].assignedVisualsInitialized)
				{
					num = i;
				}
				else
				{
					num2 = i;
				}
			}
			if (num == -1 || num2 == -1 || myBatches[num2].assignedVisuals == null)
			{
				return (num == -1) ? num2 : num;
			}
			if (myBatches[num].assignedVisuals.transform.localPosition.x >= myBatches[num2].assignedVisuals.transform.localPosition.x)
			{
				return num2;
			}
			return num;
		}
		return 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void LoadBatchSaveData(in TransitDepotDefinition.BatchSaveData batchData)
	{
		// Always builds three batches, all from batch1's saved fields; in state 2 the position is
		// the saved pos minus batchPosition. Only batch 1 gets the saved inventories. The packing
		// batch comes from batch2, with its locks rebuilt from the saved totals.
		myBatches = new TransitBatchInstance[3];
		for (int i = 0; i <= 2; i++)
		{
			myBatches[i] = TransitBatchInstance.CreateFromOther(myDef.visuals.batchPrefab);
			if (batchData.batch1.movementState == 2)
			{
				myBatches[i].batchPosition = batchData.batch1.pos - batchData.batch1.batchPosition;
			}
			else
			{
				myBatches[i].batchPosition = batchData.batch1.batchPosition;
			}
			myBatches[i].pathPosition = batchData.batch1.pathPosition;
			myBatches[i].movementState = batchData.batch1.movementState;
			myBatches[i].inventoryPoolIndex = batchData.batch1.inventoryPoolIndex;
		}
		myBatches[1].inputInventory = FactoryManager.instance.GetInventoryForPool(batchData.input1);
		myBatches[1].outputInventory = FactoryManager.instance.GetInventoryForPool(batchData.output1);
		packingBatch = TransitBatchInstance.CreateFromOther(myDef.visuals.batchPrefab);
		packingBatch.batchPosition = batchData.batch2.batchPosition;
		packingBatch.pathPosition = batchData.batch2.pathPosition;
		packingBatch.movementState = batchData.batch2.movementState;
		packingBatch.outputInventory = FactoryManager.instance.GetInventoryForPool(batchData.output2);
		packingBatch.inventoryPoolIndex = batchData.batch2.inventoryPoolIndex;
		packingBatch.myLockedInv.SetFromTotalDictionary(batchData.packingLocks);
		// The locks prefab is instantiated only while batch 0's visual has no children, so
		// repeated loads do not stack copies.
		if (myBatches[0].assignedVisuals.euler.transform.childCount == 0)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(myDef.visuals.packingLocksPrefab, myBatches[0].assignedVisuals.euler.transform);
			for (int j = 0; j < gameObject.transform.childCount; j++)
			{
				gameObject.transform.GetChild(j).gameObject.SetActive(value: true);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CreateNewPackingBatch()
	{
		// The new batch starts in state 2. Its pooled inventory is configured, every slot is
		// emptied to its max stack size, and the output layout is enforced.
		packingBatch = TransitBatchInstance.CreateFromOther(myDef.visuals.batchPrefab);
		packingBatch.movementState = 2;
		int inventoryPoolIndex = packingBatch.inventoryPoolIndex;
		Inventory rePackInv = FactoryManager.instance.GetInventoryForPool(inventoryPoolIndex);
		rePackInv.LoadConfig(curEfficiency == 1f, 1, 3);
		for (int i = 0; i < rePackInv.numSlots; i++)
		{
			rePackInv.SetSlotToResource(i, -1, maxStackSizeOfSlot(i, rePackInv), overflowIfCantFit: false);
		}
		myDef.myInventories[1].myLayout.EnforceLayout(ref rePackInv);
		packingBatch.outputLayout = myDef.myInventories[1].myLayout;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FixErrorsAfterLoad()
	{
		// A non-primary depot whose partner last packed, with its right lift neither removing
		// carts nor raising, has its lifts realigned. Its right lift removes carts or waits
		// without them, the partner's right lift lowers with carts shown, and its own left lift
		// parks at the bottom with carts.
		if (!isPrimaryDepot && pairedDepot.IsValid() && pairedDepot.Get().lastActionWasPack && liftStateRight != LiftState.RemovingCartsBottom && liftStateRight != LiftState.Raising)
		{
			if (liftStateRight == LiftState.WaitingBottomWithCarts)
			{
				liftStateRight = LiftState.RemovingCartsBottom;
			}
			else
			{
				gridGameObjectRefs[0].SetActive(value: false);
				liftStateRight = LiftState.WaitingBottomWithoutCarts;
			}
			animStateRight = myDef.visuals.rightAnimData.animationData[4].endTime;
			if ((bool)pairedDepot.Get().gridGameObjectRefs[0])
			{
				pairedDepot.Get().gridGameObjectRefs[0].SetActive(value: true);
			}
			pairedDepot.Get().animStateRight = pairedDepot.Get().myDef.visuals.rightAnimData.animationData[1].endTime;
			pairedDepot.Get().liftStateRight = LiftState.Lowering;
			animStateLeft = myDef.visuals.leftAnimData.animationData[2].endTime;
			animStateLeft = myDef.visuals.leftAnimData.animationData[2].endTime;
			liftStateLeft = LiftState.WaitingBottomWithCarts;
			Debug.LogError("Left: " + liftStateLeft.ToString() + " > " + liftStateRight.ToString());
		}
		else if (packingBatch.batchPosition >= 0.5f && liftStateLeft != LiftState.RemovingCartsTop && liftStateLeft != LiftState.RemovingCartsTop && liftStateLeft != LiftState.Lowering)
		{
			TransferBatchOwnershipToPairedDepot();
		}
		else if (!isPrimaryDepot)
		{
			myBatches[curBatchUnpackIndex].movementState = 5;
			// Position is derived from the unpacked count; 2 unpacked with 10 per type gives 500.
			myBatches[curBatchUnpackIndex].batchPosition = curNumUnpacked * TransitBatchInstance.ITEMS_PER_TYPE * 25;
		}
		ReserveSlotsForPacking();
		if ((isPrimaryDepot && !FactoryManager.instance.retrieveAsyncInventoriesSuccessful) || (!isPrimaryDepot && (!pairedDepot.IsValid() || !FactoryManager.instance.retrieveAsyncInventoriesSuccessful)))
		{
			FactoryManager.instance.StartCoroutine(FactoryManager.instance.ValidateInventoryPool(myBatches[0].inventoryPoolIndex, 3, 1));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ExpandBatchArraySize(int newSize)
	{
		// The requested size plus one bonus (when granted) is capped at the upgrade level, then
		// clamped to 1 through 3. For example, request 2 with a bonus at level 2 gives 2, and
		// request 0 at level 0 becomes 1.
		PersistentFactoryInfo persistentData = FactoryManager.instance.GetPersistentData();
		int num = persistentData.GetUpgradeLevel(MachineTypeEnum.TransitDepot, (int)curEfficiency);
		int num2 = persistentData.GetBonusUpgrades(MachineTypeEnum.TransitDepot, num) ? 1 : 0;
		newSize = ((newSize + num2 > num) ? num : (newSize + num2));
		if (newSize < 1)
		{
			newSize = 1;
		}
		newSize = ((newSize > 3) ? 3 : newSize);
		if (newSize > myBatches.Length)
		{
			TransitBatchInstance[] array = myBatches;
			myBatches = new TransitBatchInstance[newSize];
			for (int i = 0; i < array.Length; i++)
			{
				myBatches[i] = array[i];
			}
			// Each new batch gets a pooled inventory and the packing batch's unlocked amounts. It
			// starts in state 3 at position 0, which GetNextBatchIndex counts as free, and has one
			// empty lock per output slot.
			for (int j = array.Length; j < newSize; j++)
			{
				myBatches[j] = TransitBatchInstance.CreateFromOther(myDef.visuals.batchPrefab);
				if (!myBatches[j].isEmpty)
				{
					Debug.LogError("New instance of batch: " + j + ", was not empty");
				}
				myBatches[j].inventoryPoolIndex = FactoryManager.instance.RequestAdditionalInventoryForCurrentPool();
				myBatches[j].Init(FactoryManager.instance.GetInventoryForPool(myBatches[j].inventoryPoolIndex), new Inventory(), myDef.visuals.isLargeCable, this);
				myBatches[j].unlockedSlotAmountsForPacking = packingBatch.unlockedSlotAmountsForPacking;
				myBatches[j].movementState = 3;
				myBatches[j].batchPosition = 0f;
				myBatches[j].myLockedInv = new LockedInventory
				{
					inputLayout = myDef.myInventories[0].myLayout,
					outputLayout = myDef.myInventories[1].myLayout
				};
				for (int k = 0; k < myDef.myInventories[1].myLayout.inventoryLayoutSlots.Length; k++)
				{
					if (myDef.myInventories[1].myLayout.inventoryLayoutSlots[k].isOutput)
					{
						ResourceStack resourceStack = new ResourceStack();
						resourceStack.InitAsEmpty(false);
						myBatches[j].myLockedInv.QueueAddLock(resourceStack, shouldPurgeBeforeAdding: false, out var _);
						myBatches[j].myLockedInv.TryResolveMyLocks();
					}
				}
			}
		}
		else if (newSize < myBatches.Length)
		{
			TransitBatchInstance[] array2 = myBatches;
			myBatches = new TransitBatchInstance[newSize];
			for (int l = 0; l < newSize; l++)
			{
				myBatches[l] = array2[l];
			}
			// Batches cut off by shrinking return their pooled inventories.
			for (int m = newSize; m < array2.Length; m++)
			{
				FactoryManager.instance.ReturnInventoryToInventoryPool(array2[m].inventoryPoolIndex);
			}
		}
		curBatchArraySize = newSize;
		// With three batches, batches 1 and 2 sit at plus and minus batchOffset in x, the values
		// GetFirstBatchIndex compares.
		if (newSize == 3 && myBatches[0].assignedVisuals != null)
		{
			myBatches[1].assignedVisuals.transform.localPosition = new Vector3(myDef.visuals.batchOffset, 0f, 0f);
			myBatches[2].assignedVisuals.transform.localPosition = new Vector3(myDef.visuals.batchOffset * -1f, 0f, 0f);
		}
		// A primary copies the positions of the partner's batches 1 and 2, which requires the
		// partner to have three batches.
		if (isPrimaryDepot && newSize == 3)
		{
			myBatches[1].batchPosition = pairedDepot.Get().myBatches[1].batchPosition;
			myBatches[2].batchPosition = pairedDepot.Get().myBatches[2].batchPosition;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetNextBatchIndex()
	{
		// Returns the first batch associated with a cable and in state 3 or 7. If there is none it
		// logs and returns -1, which AddBatch and the first branch of HandleIncomingBatchToUnpack
		// handle by growing myBatches.
		for (int i = 0; i < myBatches.Length; i++)
		{
			if (myBatches[i].liftState == TransitBatchLiftState.AssociatedWithCable && (myBatches[i].movementState == 3 || myBatches[i].movementState == 7))
			{
				return i;
			}
		}
		UnityEngine.Debug.LogError("Could not find an empty batch to assign this to...");
		return -1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static FunctionContainerForMachineInstance<TransitDepotInstance> CreateResourceContainerImplementationStatic()
	{
		return new FunctionContainerForMachineInstance<TransitDepotInstance>();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MachineInstanceRef<ProductionTerminalInstance> GetAttachedTerminal()
	{
		// Resolved by id on every call rather than cached.
		MachineManager.instance.GetRefFromId(attachedTerminalId, out MachineInstanceRef<ProductionTerminalInstance> terminal);
		return terminal;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool TransferOutputToTerminal(int resId)
	{
		MachineInstanceRef<ProductionTerminalInstance> terminal = GetAttachedTerminal();
		// Ids of 0 or below are refused. Success means the terminal's input took the single item
		// with nothing left over.
		if (resId <= 0 || !terminal.IsValid())
		{
			return false;
		}
		return terminal.Get().GetInputInventory().AddResources(resId, out int remainder, 1) && remainder == 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetAnimatorBoolAllGameObjRefs(string paramName, bool val)
	{
		// Skips null entries and objects without an Animator.
		if (gridGameObjectRefs == null)
		{
			return;
		}
		for (int i = 0; i < gridGameObjectRefs.Length; i++)
		{
			if (gridGameObjectRefs[i] != null && gridGameObjectRefs[i].TryGetComponent(out Animator animator))
			{
				animator.SetBool(paramName, val);
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdateMyConveyorStates(float dt)
	{
		// Each connector showing items advances its displayed position by dt. On reaching 1 the
		// position resets and one item leaves, so each item takes one unit of dt.
		if (conveyorStates == null)
		{
			return;
		}
		for (int i = 0; i < conveyorStates.Length; i++)
		{
			if (conveyorStates[i].curResCount <= 0)
			{
				continue;
			}
			conveyorStates[i].displayedResPos += dt;
			if (conveyorStates[i].displayedResPos >= 1f)
			{
				conveyorStates[i].displayedResPos = 0f;
				conveyorStates[i].curResCount--;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshMachineVisuals(uint instanceId)
	{
		// Acts only when the id is this depot's own.
		if (commonInfo.instanceId == instanceId)
		{
			commonInfo.showAsOn = hasPair;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetTotalPackResCount(int resId)
	{
		// Passed to LightVersionSetup as a delegate; returns 0 while the packing output has no
		// stacks array.
		return packingBatch.outputInventory.myStacks == null ? 0 : packingBatch.outputInventory.GetResourceCount(resId);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetNewUnpackingDuration(float numPacked, float prevNumPacked, float currentPackingSpeed, bool progressAlreadyMade)
	{
		// (numPacked - prevNumPacked) / speed, plus initialPackingTime unless progress was already
		// made; 0 for a non-positive speed. For example, 20 - 10 at speed 2 gives 5.
		if (currentPackingSpeed <= 0f)
		{
			return 0f;
		}
		float duration = (numPacked - prevNumPacked) / currentPackingSpeed;
		return progressAlreadyMade ? duration : duration + initialPackingTime;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float GetNewPackingSpeed(float liftTime, float travelTime, float currentWaitTime)
	{
		// ITEMS_PER_TYPE over liftTime + 2 * travelTime + wait, or 0 if that sum is not positive.
		// For example, 15 + 1.6 + 3.4 = 20, so 10 per type gives 0.5.
		float roundTrip = liftTime + travelTime * 2f + currentWaitTime;
		return roundTrip <= 0f ? 0f : (float)TransitBatchInstance.ITEMS_PER_TYPE / roundTrip;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static int maxStackSizeOfSlot(int slotNum, Inventory inventory)
	{
		// The per-slot override applies only in PerSlotOverride mode with an override array that
		// covers the slot; otherwise the inventory's max stack size is used.
		if (inventory.slotSizeMode == Inventory.SlotSizeSettings.PerSlotOverride && inventory.customSlotOverrides != null && slotNum < inventory.customSlotOverrides.Length)
		{
			return inventory.customSlotOverrides[slotNum];
		}
		return inventory.maxStackSize;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateDimensionGameObjsValue(ref float value, int liftIndex, float minValue)
	{
		// Clamps value to at least minValue. The lift object is shown only when the value is
		// strictly above minValue, so a clamped value hides it.
		value = Mathf.Max(value, minValue);
		if (gridGameObjectRefs != null && liftIndex < gridGameObjectRefs.Length && gridGameObjectRefs[liftIndex] != null)
		{
			gridGameObjectRefs[liftIndex].SetActive(value > minValue);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void AddBatch(TransitBatchInstance batch)
	{
		// Uses the first free slot, or appends one and keeps curBatchArraySize in step.
		int index = GetNextBatchIndex();
		if (index < 0)
		{
			index = myBatches.Length;
			Array.Resize(ref myBatches, index + 1);
			curBatchArraySize = myBatches.Length;
		}
		myBatches[index] = batch;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<TransitDepotInstance>.CopyFrom(in TransitDepotInstance src)
	{
		// The explicit interface member forwards to the public CopyFrom, which only logs.
		CopyFrom(src);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void VisualsDestroyed()
	{
		// Clears the initialized flag on batches whose visuals reference is now null, which
		// GetFirstBatchIndex reads.
		if (myBatches == null)
		{
			return;
		}
		for (int i = 0; i < myBatches.Length; i++)
		{
			if (myBatches[i].assignedVisuals == null)
			{
				myBatches[i].assignedVisualsInitialized = false;
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool IsActiveOnMap()
	{
		return commonInfo.isActive;
	}
}
