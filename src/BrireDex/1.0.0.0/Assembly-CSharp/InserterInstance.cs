/*
 * Simulates one inserter arm that carries resources from a machine or conveyor behind it to one in
 * front of it. SimUpdate drives each tick. It loads settings from the definition when they are
 * missing, clears the per-frame counters, resolves the two connection spots, keeps a burner
 * fueled, advances the arm state machine, queues a sound, and burns fuel while the arm swings.
 * UpdateArmState calls Take while waiting at the source and Give while waiting at the target.
 * animState runs from 0 to 0.5 on the swing to give, and from 0.5 to 1 (wrapping to 0) on the
 * swing back. A failed Take or Give only sets needRefreshConnections, so targets are looked up
 * again on the next SimUpdate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[System.Serializable]
public struct InserterInstance : IMachineInstance<InserterInstance, InserterDefinition>, IMachineInstance<InserterInstance>, IUntypedMachineInstance
{
	/// <summary>
	/// The cycle runs WaitingToTake, SwingingToGive, WaitingToGive, SwingingToTake and back. A
	/// default instance starts in WaitingToGive, which with nothing held moves straight to
	/// SwingingToTake.
	/// </summary>
	public enum ArmState
	{
		WaitingToGive,

		SwingingToTake,

		WaitingToTake,

		SwingingToGive
	}

	/// <summary>
	/// CheckForSound sets one of these into queuedSound; when several fire in one tick, the last
	/// assignment wins.
	/// </summary>
	public enum InserterSound
	{
		None,

		Retract,

		Rotate,

		Extend
	}

	/// <summary>
	/// Seconds since the start of a swing at which the rotate and extend sounds are queued;
	/// CheckForSound converts animState progress into seconds to compare against them.
	/// </summary>
	[Serializable]
	public class InserterSoundTiming
	{
		public float rotateSoundTime;

		public float extendSoundTime;
	}

	public GridInfo gridInfo;

	public PowerInfo powerInfo;

	public CommonMachineInfo commonInfo;

	public InserterDefinition _myDef;

	/// <summary>
	/// When true, maxStackSize follows the held resource's maxStackCount, so Take can top up the
	/// held stack across ticks.
	/// </summary>
	public bool isStack;

	/// <summary>
	/// isFilter with a filterType above 0 limits what an empty arm picks up, and marks any other
	/// held type as invalid.
	/// </summary>
	public bool isFilter;

	/// <summary>
	/// Cells from gridMin to each connection spot; values below 1 are treated as 1.
	/// </summary>
	public int armLength;

	/// <summary>
	/// Full take-and-give cycles per minute at efficiency 1. A value of 0 or less makes SimUpdate
	/// reload the settings from _myDef.
	/// </summary>
	public float cyclesPerMinute;

	/// <summary>
	/// A burner runs on fuel, so its curEfficiency is 1 with fuel and 0 without, instead of
	/// following power.
	/// </summary>
	public bool isBurner;

	public bool isInfinite;

	public InserterSoundTiming rotateToGiveSoundTiming;

	public InserterSoundTiming rotateToTakeSoundTiming;

	/// <summary>
	/// Remaining burn from the current fuel unit; ConsumeFuel reduces it only while the arm swings.
	/// </summary>
	public float fuelLeft;

	public bool hasTakeObj;

	public bool takeObjIsConveyor;

	/// <summary>
	/// Source found at connectionSpots[0]. takePortNumber is the chosen inventory index: 0 for a
	/// conveyor and -1 when there is no source.
	/// </summary>
	public IMachineInstanceRef takeResourceContainer;

	public int takePortNumber;

	public bool hasGiveObj;

	public bool giveObjIsConveyor;

	/// <summary>
	/// Target found at connectionSpots[1]; givePortNumber is chosen the same way.
	/// </summary>
	public IMachineInstanceRef giveResourceContainer;

	/// <summary>
	/// Generic copy of giveResourceContainer, refreshed by RefreshConnections; it is default when
	/// there is no target.
	/// </summary>
	public GenericMachineInstanceRef DEBUG_giveResourceContainer;

	public int givePortNumber;

	public ResourceInfo currentFuelInfo;

	public bool hasFuel;

	/// <summary>
	/// Index 0 is the take spot behind the inserter, index 1 the give spot in front.
	/// </summary>
	public Vector3Int[] connectionSpots;

	public bool hasRegisteredConnections;

	/// <summary>
	/// 0 means nothing is held; isHoldingResource also requires currentHeldStackCount above 0.
	/// </summary>
	public int currentHeldResType;

	public int currentHeldStackCount;

	/// <summary>
	/// Position in the cycle, from 0 to 1; only the swinging states change it.
	/// </summary>
	public float animState;

	public ArmState armState;

	public InserterSound queuedSound;

	public int filterType;

	/// <summary>
	/// Set by registration, by ClearConnections and by any failed Take or Give; SimUpdate then runs
	/// RefreshConnections.
	/// </summary>
	public bool needRefreshConnections;

	/// <summary>
	/// Counts of items moved this tick; SimUpdate zeroes both before the arm updates.
	/// </summary>
	public int resourceGivenThisFrame;

	public int resourceTakenThisFrame;

	public InserterDefinition myDef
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

	/// <summary>
	/// Reads through _myDef, so a definition must be assigned first.
	/// </summary>
	public FunctionContainerForMachineInstance<InserterInstance> funcStruct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _myDef.funcContainer;
		}
	}

	/// <summary>
	/// Returns a reference into the passed instance rather than this one, so callers can change a
	/// stored struct in place.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref CommonMachineInfo GetCommonInfoRef(ref InserterInstance inst)
	{
		return ref inst.commonInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref GridInfo GetGridInfoRef(ref InserterInstance inst)
	{
		return ref inst.gridInfo;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref PowerInfo GetPowerInfoRef(ref InserterInstance inst)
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

	/// <summary>
	/// 0 when the inventory array is null; the fuel code checks this before calling
	/// GetFuelInventory.
	/// </summary>
	public int numInventories
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return commonInfo.inventories == null ? 0 : commonInfo.inventories.Length;
		}
	}

	/// <summary>
	/// Scales arm speed in SimUpdate. A burner is all or nothing, so without fuel the arm stops
	/// mid-swing; otherwise power satisfaction slows the arm proportionally.
	/// </summary>
	public float curEfficiency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return isBurner ? (hasFuel ? 1f : 0f) : powerInfo.powerSatisfaction;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetGameObjReference(GameObject obj)
	{
		commonInfo.SetGameObjReference(obj);
	}

	/// <summary>
	/// 1 unless a stack inserter already holds something; then it is the resource's maxStackCount,
	/// at least 1. An empty stack arm therefore takes one item first and grows the stack on later
	/// Take calls.
	/// </summary>
	public int maxStackSize
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return isStack && currentHeldResType != 0 ? Mathf.Max(SaveState.GetResInfoFromId(currentHeldResType).maxStackCount, 1) : 1;
		}
	}

	public bool isHoldingResource
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return currentHeldResType != 0 && currentHeldStackCount > 0;
		}
	}

	/// <summary>
	/// Every field is assigned directly except connectionSpots, which is cloned so the two
	/// instances do not share the array.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CopyFrom(in InserterInstance src)
	{
		gridInfo = src.gridInfo;
		powerInfo = src.powerInfo;
		commonInfo = src.commonInfo;
		_myDef = src._myDef;
		isStack = src.isStack;
		isFilter = src.isFilter;
		armLength = src.armLength;
		cyclesPerMinute = src.cyclesPerMinute;
		isBurner = src.isBurner;
		isInfinite = src.isInfinite;
		rotateToGiveSoundTiming = src.rotateToGiveSoundTiming;
		rotateToTakeSoundTiming = src.rotateToTakeSoundTiming;
		fuelLeft = src.fuelLeft;
		hasTakeObj = src.hasTakeObj;
		takeObjIsConveyor = src.takeObjIsConveyor;
		takeResourceContainer = src.takeResourceContainer;
		takePortNumber = src.takePortNumber;
		hasGiveObj = src.hasGiveObj;
		giveObjIsConveyor = src.giveObjIsConveyor;
		giveResourceContainer = src.giveResourceContainer;
		DEBUG_giveResourceContainer = src.DEBUG_giveResourceContainer;
		givePortNumber = src.givePortNumber;
		currentFuelInfo = src.currentFuelInfo;
		hasFuel = src.hasFuel;
		connectionSpots = src.connectionSpots == null ? null : (Vector3Int[])src.connectionSpots.Clone();
		hasRegisteredConnections = src.hasRegisteredConnections;
		currentHeldResType = src.currentHeldResType;
		currentHeldStackCount = src.currentHeldStackCount;
		animState = src.animState;
		armState = src.armState;
		queuedSound = src.queuedSound;
		filterType = src.filterType;
		needRefreshConnections = src.needRefreshConnections;
		resourceGivenThisFrame = src.resourceGivenThisFrame;
		resourceTakenThisFrame = src.resourceTakenThisFrame;
	}

	/// <summary>
	/// Inventory 0 holds fuel. This indexes without checks, so callers test numInventories first.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public ref Inventory GetFuelInventory()
	{
		return ref commonInfo.inventories[0];
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SimUpdate(float dt)
	{
		// A cyclesPerMinute of 0 or less means the settings are not loaded. Without a definition
		// the fields stay as they are, and at 0 the arm does not move.
		if (cyclesPerMinute <= 0f && _myDef != null)
		{
			isStack = _myDef.isStack;
			isFilter = _myDef.isFilter;
			isInfinite = _myDef.isInfinite;
			armLength = _myDef.armLength;
			cyclesPerMinute = _myDef.cyclesPerMinute;
			rotateToGiveSoundTiming = _myDef.rotateToGiveSoundTiming;
			rotateToTakeSoundTiming = _myDef.rotateToTakeSoundTiming;
		}
		// The counters cover one tick only, so they are cleared before Take and Give add to them.
		resourceGivenThisFrame = 0;
		resourceTakenThisFrame = 0;
		// Connection spots are computed once. RegisterForConnections also sets
		// needRefreshConnections, so the lookup below runs in the same tick.
		if (!hasRegisteredConnections)
		{
			RegisterForConnections();
		}
		if (needRefreshConnections)
		{
			RefreshConnections();
		}
		// An empty burner holding a fuel item feeds it to itself, and the second RefreshHasFuel
		// pulls one unit from the fuel inventory.
		if (isBurner)
		{
			RefreshHasFuel();
			if (!hasFuel && CanFeedSelf())
			{
				FeedSelf();
				RefreshHasFuel();
			}
		}
		float prevState = animState;
		// Fraction of a full cycle to advance this tick. For example, dt 0.02 at 60 cycles per
		// minute and efficiency 0.5 gives 0.02 * 60 / 60 * 0.5 = 0.01.
		float deltaState = dt * cyclesPerMinute / 60f * curEfficiency;
		UpdateArmState(deltaState);
		// Compares the positions before and after the update, so a sound fires when a swing
		// crosses its time.
		CheckForSound(prevState, animState);
		// Fuel burns only while the arm swings, not while it waits at either end.
		if (isBurner && hasFuel && (armState == ArmState.SwingingToGive || armState == ArmState.SwingingToTake))
		{
			ConsumeFuel(dt);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float UpdateAnimStateForVisData(ref StreamedMachineData<InserterInstance, InserterDefinition> visData, InserterVisuals visualsPrefab)
	{
		throw null;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public float ConsumeFuel(float deltaTime)
	{
		// The rate falls back to 1 without a definition; for example, fuelLeft 2 with deltaTime
		// 0.5 and rate 1 leaves 1.5.
		fuelLeft -= deltaTime * (_myDef != null ? _myDef.fuelConsumptionRate : 1f);
		// When fuel runs out, the fuel state is cleared so the next RefreshHasFuel pulls a new
		// unit.
		if (fuelLeft <= 0f)
		{
			fuelLeft = 0f;
			currentFuelInfo = null;
			hasFuel = false;
		}
		return fuelLeft;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshHasFuel()
	{
		// Fuel that is still burning counts as fueled without touching the inventory.
		if (fuelLeft > 0f)
		{
			hasFuel = true;
			return;
		}
		hasFuel = false;
		currentFuelInfo = null;
		if (numInventories == 0)
		{
			return;
		}
		ref Inventory fuelInv = ref GetFuelInventory();
		ResourceStack fuelStack = fuelInv.GetFirstResource();
		ResourceInfo fuelInfo = fuelStack.info;
		// Takes exactly one unit of the first stack, and only if it has a positive fuelAmount;
		// otherwise the inserter stays unfueled.
		if (fuelInfo != null && fuelInfo.fuelAmount > 0f && fuelInv.TryRemoveResources(fuelStack.id, 1) == 1)
		{
			currentFuelInfo = fuelInfo;
			fuelLeft = fuelInfo.fuelAmount;
			hasFuel = true;
		}
	}

	/// <summary>
	/// Drops both targets and their flags but keeps connectionSpots; needRefreshConnections makes
	/// the next SimUpdate look them up again.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearConnections()
	{
		ClearPortReference(null, -1, ref takeResourceContainer, ref takePortNumber);
		ClearPortReference(null, -1, ref giveResourceContainer, ref givePortNumber);
		hasTakeObj = false;
		takeObjIsConveyor = false;
		hasGiveObj = false;
		giveObjIsConveyor = false;
		DEBUG_giveResourceContainer = default;
		needRefreshConnections = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RegisterForConnections()
	{
		// Rotates +Z by 90 degrees per rotationIndex about Y. For rotationIndex 1, armLength 1 and
		// gridMin (5,0,5), forward is (1,0,0), the take spot is (4,0,5) and the give spot is
		// (6,0,5).
		Vector3Int forward = Vector3Int.RoundToInt(Quaternion.Euler(0f, 90f * gridInfo.rotationIndex, 0f) * Vector3.forward);
		int reach = Mathf.Max(armLength, 1);
		connectionSpots = new Vector3Int[2];
		connectionSpots[0] = gridInfo.gridMin - forward * reach;
		connectionSpots[1] = gridInfo.gridMin + forward * reach;
		hasRegisteredConnections = true;
		needRefreshConnections = true;
	}

	/// <summary>
	/// Writes both new values into the given slots. It is called with null and -1 to clear a slot,
	/// and with a found reference to set one.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearPortReference(IMachineInstanceRef newContainerRef, int newPortNum, ref IMachineInstanceRef containerRef, ref int portNum)
	{
		containerRef = newContainerRef;
		portNum = newPortNum;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshConnections()
	{
		// Rebuilds the spots if they are missing, since CheckConnectionState indexes them.
		if (connectionSpots == null)
		{
			RegisterForConnections();
		}
		CheckConnectionState(0, gridInfo.rotationIndex, ref takeObjIsConveyor, ref hasTakeObj, ref takeResourceContainer, ref takePortNumber);
		CheckConnectionState(1, gridInfo.rotationIndex, ref giveObjIsConveyor, ref hasGiveObj, ref giveResourceContainer, ref givePortNumber);
		DEBUG_giveResourceContainer = hasGiveObj ? giveResourceContainer.AsGeneric() : default;
		needRefreshConnections = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CheckConnectionState(int connIndex, int connRot, ref bool targetObjIsConveyor, ref bool hasTargetObj, ref IMachineInstanceRef targetMachineRef, ref int targetPortNumber)
	{
		// Both flags are cleared first, so every early exit leaves the slot empty.
		hasTargetObj = false;
		targetObjIsConveyor = false;
		// No manager, nothing at the spot, the inserter itself, or no typed reference: each of
		// these clears the slot.
		if (MachineManager.instance == null || !MachineManager.instance.TryGetMachineAtCoord(connectionSpots[connIndex], out GenericMachineInstanceRef found) ||
			found.instanceId == commonInfo.instanceId || !MachineManager.instance.GetRefFromId(found.instanceId, out IMachineInstanceRef newRef))
		{
			ClearPortReference(null, -1, ref targetMachineRef, ref targetPortNumber);
			return;
		}
		// Conveyors are used directly through port 0, without inspecting inventories.
		if (found.IsConveyor())
		{
			ClearPortReference(newRef, 0, ref targetMachineRef, ref targetPortNumber);
			targetObjIsConveyor = true;
			hasTargetObj = true;
			return;
		}
		Inventory[] inventories = newRef.GetInventoriesList();
		if (inventories == null || inventories.Length == 0)
		{
			ClearPortReference(null, -1, ref targetMachineRef, ref targetPortNumber);
			return;
		}
		// Take (index 0) ends on the last non-input inventory, defaulting to the last one. Give
		// (index 1) stops at the first input inventory, defaulting to 0. With inventories [output,
		// input], take uses port 0 and give uses port 1.
		int portNum = connIndex == 0 ? inventories.Length - 1 : 0;
		for (int i = 0; i < inventories.Length; i++)
		{
			if (inventories[i].isInputInventory == (connIndex == 1))
			{
				portNum = i;
				if (connIndex == 1)
				{
					break;
				}
			}
		}
		ClearPortReference(newRef, portNum, ref targetMachineRef, ref targetPortNumber);
		hasTargetObj = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool HasInvalidResource()
	{
		// True only when filtering on a real type while holding something else; UpdateArmState
		// then stops taking and carries the item away.
		return isHoldingResource && isFilter && filterType > 0 && currentHeldResType != filterType;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateArmState(float deltaState)
	{
		// Waiting states hold animState still. Swinging states add deltaState and clamp at their
		// end point, dropping any overshoot.
		switch (armState)
		{
			case ArmState.WaitingToTake:
				// Takes when empty, or when the held stack is valid and still has room.
				if (!isHoldingResource || (!HasInvalidResource() && CanGrabAdditionalResources()))
				{
					int heldBefore = currentHeldStackCount;
					Take();
					// Keeps waiting while still empty, or while the last Take added items and room
					// remains. For example, a stack arm that gets 10 of 50 waits another tick,
					// while a holding arm that gets nothing swings away.
					if (!isHoldingResource || (currentHeldStackCount > heldBefore && CanGrabAdditionalResources()))
					{
						break;
					}
				}
				armState = ArmState.SwingingToGive;
				break;
			case ArmState.SwingingToGive:
				animState += deltaState;
				if (animState >= 0.5f)
				{
					animState = 0.5f;
					armState = ArmState.WaitingToGive;
				}
				break;
			case ArmState.WaitingToGive:
				// Stays waiting while anything is still held after Give.
				if (isHoldingResource)
				{
					Give();
					if (isHoldingResource)
					{
						break;
					}
				}
				armState = ArmState.SwingingToTake;
				break;
			case ArmState.SwingingToTake:
				animState += deltaState;
				if (animState >= 1f)
				{
					// Wraps to 0 so the next cycle starts from the take position.
					animState = 0f;
					armState = ArmState.WaitingToTake;
				}
				break;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanGrabAdditionalResources()
	{
		// An empty arm can always take; a holding arm can take only if it is a stack inserter
		// below maxStackSize.
		return !isHoldingResource || (isStack && currentHeldStackCount < maxStackSize);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CheckForSound(float prevState, float newState)
	{
		// No movement means no sound; this also covers both waiting states.
		if (newState == prevState)
		{
			return;
		}
		// Below 0.5 means the arm was on the swing to give, which starts at 0; the swing back
		// starts at 0.5.
		bool toGive = prevState < 0.5f;
		InserterSoundTiming timing = toGive ? rotateToGiveSoundTiming : rotateToTakeSoundTiming;
		float swingStart = toGive ? 0f : 0.5f;
		// Seconds per full cycle. At 30 cycles per minute this is 2, so state 0.1 into the give
		// swing is 0.2 seconds.
		float secondsPerState = cyclesPerMinute > 0f ? 60f / cyclesPerMinute : 0f;
		float prevTime = (prevState - swingStart) * secondsPerState;
		// If the state wrapped from near 1 to 0, the swing is treated as having reached 1.
		float newTime = ((newState < prevState ? 1f : newState) - swingStart) * secondsPerState;
		// Retract is queued when a swing begins exactly at its start point.
		if (prevTime <= 0f)
		{
			queuedSound = InserterSound.Retract;
		}
		if (timing == null)
		{
			return;
		}
		// A sound fires once, in the tick its time is crossed; for example, rotateSoundTime 0.3
		// fires when moving from 0.2 to 0.4 seconds. Extend is checked last, so it overrides
		// Rotate in the same tick.
		if (prevTime < timing.rotateSoundTime && newTime >= timing.rotateSoundTime)
		{
			queuedSound = InserterSound.Rotate;
		}
		if (prevTime < timing.extendSoundTime && newTime >= timing.extendSoundTime)
		{
			queuedSound = InserterSound.Extend;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Take()
	{
		// A missing or unverified source only flags a reconnect; the arm keeps waiting.
		if (!hasTakeObj || takeResourceContainer == null || !takeResourceContainer.Verify())
		{
			needRefreshConnections = true;
			return;
		}
		if (!CanGrabAdditionalResources())
		{
			return;
		}
		// A holding arm only accepts more of its current type. An empty one uses filterType when
		// filtering, and -1 otherwise.
		int filter = isHoldingResource ? currentHeldResType : (isFilter && filterType > 0 ? filterType : -1);
		// An empty arm takes one item; a holding one takes up to the remaining room, so a max of
		// 50 while holding 10 allows 40.
		int maxCount = isHoldingResource ? maxStackSize - currentHeldStackCount : 1;
		ResourceStack stack;
		bool took;
		if (takeObjIsConveyor)
		{
			took = ConveyorInstance.TakeAvailableRes(ref takeResourceContainer.GetTyped<ConveyorInstance>(), out stack, filter, maxCount);
		}
		else
		{
			ref Inventory inv = ref takeResourceContainer.GetInventory(takePortNumber);
			took = inv.TakeAvailableRes(out stack, filter, maxCount);
			if (took)
			{
				// The source inventory is refreshed only after something was removed from it.
				takeResourceContainer.RefreshInventoryState();
			}
		}
		if (!took || stack.count <= 0)
		{
			return;
		}
		currentHeldResType = stack.id;
		currentHeldStackCount += stack.count;
		resourceTakenThisFrame += stack.count;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Give()
	{
		if (!isHoldingResource)
		{
			return;
		}
		// This is checked after the held test, so an empty arm never triggers a reconnect here.
		if (!hasGiveObj || giveResourceContainer == null || !giveResourceContainer.Verify())
		{
			needRefreshConnections = true;
			return;
		}
		int given = 0;
		if (giveObjIsConveyor)
		{
			ref ConveyorInstance belt = ref giveResourceContainer.GetTyped<ConveyorInstance>();
			// A conveyor receives one item per call, placed where FindInserterDropSpot reports
			// room; if there is none, nothing moves this tick.
			if (belt.FindInserterDropSpot(currentHeldResType, out float beltPos, out int index))
			{
				belt.AddResAt(new ResTransportData { resId = currentHeldResType, amount = 1, pos = beltPos }, index);
				given = 1;
			}
		}
		else
		{
			giveResourceContainer.AddResources(currentHeldResType, out int remainder, currentHeldStackCount);
			// An inventory takes as much as fits. For example, holding 5 with a remainder of 2
			// gives 3 and leaves 2 held, so the arm keeps waiting.
			given = currentHeldStackCount - remainder;
			if (given > 0)
			{
				giveResourceContainer.RefreshInventoryState();
			}
		}
		if (given <= 0)
		{
			return;
		}
		resourceGivenThisFrame += given;
		currentHeldStackCount -= given;
		// Clears the type once the stack is empty, so isHoldingResource turns false.
		if (currentHeldStackCount <= 0)
		{
			ClearHeldItem();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearHeldItem()
	{
		currentHeldResType = 0;
		currentHeldStackCount = 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetHeldItem(ResourceInfo info)
	{
		// null empties the arm. Otherwise the type changes and the count is kept, raised to 1 if
		// it was 0.
		if (info == null)
		{
			ClearHeldItem();
			return;
		}
		currentHeldResType = info.uniqueId;
		currentHeldStackCount = Mathf.Max(currentHeldStackCount, 1);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CanFeedSelf()
	{
		// Requires a burner holding something, a fuel inventory, a held type with fuelAmount above
		// 0, and room for that type.
		if (!isBurner || !isHoldingResource || numInventories == 0)
		{
			return false;
		}
		ResourceInfo heldInfo = SaveState.GetResInfoFromId(currentHeldResType);
		return heldInfo != null && heldInfo.fuelAmount > 0f && GetFuelInventory().CanAddResources(currentHeldResType);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void FeedSelf()
	{
		// Pushes the whole held stack into the fuel inventory; whatever does not fit stays in the
		// arm.
		GetFuelInventory().AddResources(currentHeldResType, out int remainder, currentHeldStackCount);
		currentHeldStackCount = remainder;
		if (currentHeldStackCount <= 0)
		{
			ClearHeldItem();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> TakeAll(ref InserterInstance me)
	{
		// The list is built before anything is cleared, so it reports the held stack and the fuel
		// contents. The fuel inventory is then passed to TakeAllResources(false), where the peek
		// used true.
		List<ResourceStack> ret = PeekResourcesToTake(ref me);
		me.ClearHeldItem();
		if (me.numInventories > 0)
		{
			me.GetFuelInventory().TakeAllResources(false);
		}
		return ret;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> TakeAll()
	{
		return TakeAll(ref this);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> PeekResourcesToTake(ref InserterInstance me)
	{
		// The held stack goes in first, then each fuel stack is merged in through
		// AddResourceToList.
		List<ResourceStack> ret = new List<ResourceStack>();
		if (me.isHoldingResource)
		{
			ret.Add(ResourceStack.CreateSimpleStack(me.currentHeldResType, me.currentHeldStackCount));
		}
		if (me.numInventories > 0)
		{
			foreach (ResourceStack stack in me.GetFuelInventory().TakeAllResources(true))
			{
				ResourceStack.AddResourceToList(ret, stack);
			}
		}
		return ret;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public List<ResourceStack> PeekResourcesToTake()
	{
		return PeekResourcesToTake(ref this);
	}

	/// <summary>
	/// Returns the same list as PeekResourcesToTake, without clearing the held item.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref InserterInstance me)
	{
		return PeekResourcesToTake(ref me);
	}

	/// <summary>
	/// Routes interface calls to the public CopyFrom.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void IMachineInstance<InserterInstance>.CopyFrom(in InserterInstance src)
	{
		CopyFrom(in src);
	}

	public const int NUM_STACKS_INSERT = 1;
}
