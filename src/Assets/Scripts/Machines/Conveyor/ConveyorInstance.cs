/*
 * Models one conveyor cell as a value-type record. Up to MACHINE_CAPACITY items ride along it as
 * positions from 0 at the entry to myLength at the exit, kept in order with index 0 the item
 * furthest along. SimUpdate advances the items while keeping ConveyorMachineList's minimum gap,
 * then hands the lead item to the main output belt, to an intake port, or, for a hub, to the next
 * output connection in round-robin order. Neighbor links live in mainInputRef, mainOutputRef, the
 * hub arrays and the connections list, and link changes set changedShape so that RefreshShape
 * re-resolves neighbors from grid coordinates. RefreshOrientation derives the output cell and the
 * four Bezier points that RunBezier and RecordPosition use to place items visually.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using Vector3Int = UnityEngine.Vector3Int;


/// <summary>
/// Instance struct to hold all values within a machine
/// </summary>
[Serializable]
public struct ConveyorInstance : IMachineInstance<ConveyorInstance, ConveyorDefinition>
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;

    public ConveyorDefinition _myDef;
    public ConveyorDefinition myDef { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _myDef; [MethodImpl(MethodImplOptions.AggressiveInlining)] set => _myDef = value; }
    public FunctionContainerForMachineInstance<ConveyorInstance> funcStruct { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _myDef.funcContainer; }
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref CommonMachineInfo GetCommonInfoRef(ref ConveyorInstance inst) => ref inst.commonInfo;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref GridInfo GetGridInfoRef(ref ConveyorInstance inst) => ref inst.gridInfo;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref PowerInfo GetPowerInfoRef(ref ConveyorInstance inst) => ref inst.powerInfo;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public GridInfo GetMyGridInfo() => gridInfo;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;


    public float beltSpeed; // u/s
    public BeltShape beltShape;
    /// <summary>
    /// Travel distance along the belt; an item is ready to leave once its position reaches this
    /// value. SimUpdate replaces a zero or negative value with 1.
    /// </summary>
    public float myLength;
    /// <summary>
    /// Grid cell this belt feeds. RefreshOrientation recomputes it as the cell in front, moved one
    /// level up or down for ramps.
    /// </summary>
    public Vector3Int outputPosition;
    public bool useScrollBelt;
    public Vector3 scrollDirectionVisualRef;
    public ConveyorVisuals assignedVisuals;

    public int numInventories { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => 0; }
    /// <summary>
    /// Number of live entries at the front of curResPositions; RemoveResAt clears slots from this
    /// count onward to default.
    /// </summary>
    public int curResCount;
    /// <summary>
    /// Position of the lead item as of the last SimUpdate, or -1 when the belt is empty;
    /// displayedResType is 0 in that case.
    /// </summary>
    public float displayedResPos;
    public int displayedResType;
    /// <summary>
    /// Buffer of MACHINE_CAPACITY slots, allocated lazily, ordered from the exit end (index 0) back
    /// toward the entry end.
    /// </summary>
    public ResTransportData[] curResPositions;

    public float curEfficiency { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => 1f; }
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public void SetGameObjReference(GameObject obj) => commonInfo.SetGameObjReference(obj);


    public bool isRamp;
    /// <summary>
    /// Dirty flag set by connection and shape changes. The next SimUpdate sees it and calls
    /// RefreshShape, which clears it.
    /// </summary>
    public bool changedShape;
    
    public int beltIndex;
    public int numBelts;
    public bool buildBackwards;

    // Hub data
    public bool isHub { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => beltShape == BeltShape.Hub; }
    
    /// <summary>
    /// Count of used slots in hubConns and hubStates, which share indexes; the arrays themselves
    /// can be longer.
    /// </summary>
    public int numHubConns;
    public ConveyorConnection[] hubConns;
    public HubConnType[] hubStates;
    
    public int nextTakeIndex;
    /// <summary>
    /// Hub round-robin cursor. SimUpdate starts its output search here and, after a successful
    /// handoff, moves it one past the connection used. It may exceed numHubConns because the search
    /// wraps it.
    /// </summary>
    public int nextGiveIndex;

    /// <summary>
    /// Clockwise and Counterclockwise are corner pieces whose input enters from a side, and Up and
    /// Down are ramps that also move the output cell one level.
    /// </summary>
    public enum BeltShape
    {
        Straight,
        Clockwise,
        Counterclockwise,
        Up,
        Down,
        Hub,
        NumTypes
    }

    public ConveyorConnection mainOutputRef;
    public ConveyorConnection mainInputRef;
    /// <summary>
    /// When this is false or mainOutputRef is invalid, SimUpdate forces RefreshShape before it
    /// tries a handoff.
    /// </summary>
    public bool canUseOutputRef;
    public bool canUseInputRef;

    public static Vector3 up;


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        // Lazy allocation and the count clamp keep a copied or loaded instance with a missing
        // buffer or an oversized count from indexing past the array.
        curResPositions ??= new ResTransportData[MACHINE_CAPACITY];
        curResCount = Mathf.Min(curResCount, curResPositions.Length);
        // With a length of 0 the lead item would count as arrived at once, so 1 is used instead.
        if (myLength <= 0f)
            myLength = 1f;
        // Speed falls back to the definition's value only when unset here. A belt with no
        // definition and no speed keeps 0 and never moves its items.
        if (beltSpeed <= 0f && _myDef != null)
            beltSpeed = _myDef.beltSpeed;
        if (changedShape)
            RefreshShape();

        // Items are walked front to back. Each may advance by beltSpeed*dt but not past maxPos,
        // which is the belt end for the lead item and then 0.42 (MIN_RESOURCE_SEPARATION) behind
        // the item just placed. The outer Max keeps an item from moving backward when that cap is
        // below where it already sits. Example with length 1, speed 2 and dt 0.1: the lead item at
        // 0.95 goes to 1.0, and the next item at 0.7 is capped at 0.58, so Max keeps it at 0.7.
        float maxPos = myLength;
        for (int i = 0; i < curResCount; i++)
        {
            ref var res = ref curResPositions[i];
            res.pos = Mathf.Max(res.pos, Mathf.Min(res.pos + beltSpeed * dt, maxPos));
            // The next cap uses the updated position, so a blocked lead item holds back the whole
            // queue behind it.
            maxPos = res.pos - ConveyorMachineList.MIN_RESOURCE_SEPARATION;
        }

        // Only the lead item can leave, and only after it reaches the end.
        if (curResCount > 0 && curResPositions[0].pos >= myLength)
        {
            var outRef = mainOutputRef;
            int hubIndex = -1;
            if (isHub)
            {
                // A hub picks the first valid Output connection at or after nextGiveIndex. If
                // there is none, outRef is invalid and the item waits.
                hubIndex = GetValidHubOutputIndex(nextGiveIndex);
                outRef = hubIndex < 0 ? ConveyorConnection.INVALID_REFERENCE : hubConns[hubIndex];
            }
            else if (!canUseOutputRef || !mainOutputRef.IsValid())
            {
                // A non-hub belt without a usable output re-resolves its neighbors from the grid
                // immediately instead of waiting for the dirty flag.
                RefreshShape(true);
                outRef = mainOutputRef;
            }

            int resId = curResPositions[0].resId;
            bool handedOff = false;
            // An output that points back at this belt is ignored, so an item never hands off to
            // itself.
            if (outRef.IsValid() && !outRef.machineRef.Equals(GetGenericRef()))
            {
                // A conveyor target accepts at most one item, and only if it has space and its
                // rearmost item has cleared 0.42. A port receives the overshoot past the end (pos
                // minus myLength) as an extra argument.
                if (outRef.IsConveyor())
                    handedOff = AddResources(ref outRef.Get<ConveyorInstance>(), resId, out _, 1);
                else if (outRef.IsPort())
                    handedOff = outRef.TryHandleOutgoingIntoIntakePort(resId, curResPositions[0].pos - myLength);
            }
            // On failure the item stays at the end and the belt stays blocked until a later update
            // succeeds.
            if (handedOff)
            {
                RemoveResAt(0);
                // Moving the cursor past the used slot makes successive items go to successive hub
                // outputs.
                if (hubIndex >= 0)
                    nextGiveIndex = hubIndex + 1;
            }
        }

        // Snapshot of the lead item for visuals; type 0 and position -1 mean the belt is empty.
        displayedResType = curResCount > 0 ? curResPositions[0].resId : 0;
        displayedResPos = curResCount > 0 ? curResPositions[0].pos : -1f;
    }


    #region Static Functions

    /// <summary>
    /// Deconstruction returns the same stacks as a peek; the belt's items are not removed here.
    /// </summary>
    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ConveyorInstance me) => PeekResourcesToTake(ref me);
    
    /// <summary>
    /// Adds one stack per item, counting each item as at least 1 even when its amount field is 0.
    /// </summary>
    public static  List<ResourceStack> PeekResourcesToTake(ref ConveyorInstance me)
    {
        var ret = new List<ResourceStack>();
        for (int i = 0; i < me.curResCount; i++)
            ResourceStack.AddResourceToList(ret, ResourceStack.CreateSimpleStack(me.curResPositions[i].resId, Mathf.Max(me.curResPositions[i].amount, 1)));
        return ret;
    }

    /// <summary>
    /// When shouldTake is true the belt is emptied; otherwise the items stay. includeRootObj adds
    /// one unit of the belt's own definition, and is skipped when _myDef is null.
    /// </summary>
    public List<ResourceStack> TakeAll(bool shouldTake, bool includeRootObj)
    {
        var ret = shouldTake ? TakeAll(ref this) : PeekResourcesToTake(ref this);
        if (includeRootObj && _myDef != null)
            ResourceStack.AddResourceToList(ret, ResourceStack.CreateSimpleStack(_myDef, 1));
        return ret;
    }

    /// <summary>
    /// Reads the stacks first, then clears the whole buffer and zeroes the count, so the returned
    /// list is the only record of the removed items.
    /// </summary>
    public static  List<ResourceStack> TakeAll(ref ConveyorInstance me)
    {
        var ret = PeekResourcesToTake(ref me);
        if (me.curResPositions != null)
            Array.Clear(me.curResPositions, 0, me.curResPositions.Length);
        me.curResCount = 0;
        return ret;
    }


    /// <summary>
    /// Takes up to maxCount items of a single type, front to back. A filterType of -1 or below
    /// accepts any type, and the first item taken then fixes the type. After a removal the next
    /// item slides into slot i, so i only advances on a skip. Example: [A, B, A] with filter -1 and
    /// max 2 takes the A at 0, skips B, then takes the shifted A and returns a stack of 2 A.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TakeAvailableRes(ref ConveyorInstance me, out ResourceStack stack, int filterType, int maxCount)
    {
        stack = default;
        int i = 0;
        while (i < me.curResCount && stack.count < maxCount)
        {
            int resId = me.curResPositions[i].resId;
            if ((filterType > -1 && resId != filterType) || (stack.count > 0 && resId != stack.id))
            {
                i++;
                continue;
            }
            stack = ResourceStack.CreateSimpleStack(resId, stack.count + 1);
            me.RemoveResAt(i);
        }
        return stack.count > 0;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, int filterType, int maxCount) => TakeAvailableRes(ref this, out stack, filterType, maxCount);

    
    /// <summary>
    /// Appends new items at position 0, the entry end. The loop needs the rearmost item to be at
    /// least 0.42 in, and the item just added sits at 0, so one call adds at most one item whatever
    /// count is; remainder reports the rest. Returns true if anything was added.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AddResources(ref ConveyorInstance me, int resId, out int remainder, int count = 1)
    {
        remainder = count;
        while (remainder > 0 && me.curResCount < MACHINE_CAPACITY &&
               (me.curResCount == 0 || me.curResPositions[me.curResCount - 1].pos >= ConveyorMachineList.MIN_RESOURCE_SEPARATION))
        {
            me.AddResAt(new ResTransportData { resId = resId, amount = 1, pos = 0f }, me.curResCount);
            remainder--;
        }
        return remainder < count;
    }
    public bool AddResources(int resId, out int remainder, int count) => AddResources(ref this, resId, out remainder, count);
    
    /// <summary>
    /// An inserter can drop an item only where FindInserterDropSpot finds a gap at the belt's
    /// midpoint.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool CanAcceptResourceFromInserter(ref ConveyorInstance me, int resId) => me.FindInserterDropSpot(resId, out _, out _);

    #endregion

    /// <summary>
    /// Always targets the middle of the belt: half of myLength, or 0.5 if the length is unset.
    /// index becomes the first item at or behind that point, which is where the new item would be
    /// inserted to keep front-to-back order. Both neighboring items must be at least 0.42 away.
    /// Example: length 1 with items at 0.9 and 0.2 gives index 1, and the gap ahead is only 0.4, so
    /// the drop is refused.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool FindInserterDropSpot(int resId, out float beltPos, out int index)
    {
        beltPos = (myLength > 0f ? myLength : 1f) * 0.5f;
        index = 0;
        if (curResCount >= MACHINE_CAPACITY)
            return false;
        while (index < curResCount && curResPositions[index].pos > beltPos)
            index++;
        bool aheadFree = index == 0 || curResPositions[index - 1].pos - beltPos >= ConveyorMachineList.MIN_RESOURCE_SEPARATION;
        bool behindFree = index >= curResCount || beltPos - curResPositions[index].pos >= ConveyorMachineList.MIN_RESOURCE_SEPARATION;
        return aheadFree && behindFree;
    }



    /// <summary>
    /// Copies every simulation field and clones the item buffer, the hub arrays and the connections
    /// list, so the copy shares no mutable buffers with src. useScrollBelt,
    /// scrollDirectionVisualRef and assignedVisuals are left as they were.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in ConveyorInstance src)
    {
        gridInfo = src.gridInfo;
        powerInfo = src.powerInfo;
        commonInfo = src.commonInfo;
        _myDef = src._myDef;
        beltSpeed = src.beltSpeed;
        beltShape = src.beltShape;
        myLength = src.myLength;
        outputPosition = src.outputPosition;
        curResCount = src.curResCount;
        displayedResPos = src.displayedResPos;
        displayedResType = src.displayedResType;
        curResPositions = src.curResPositions == null ? null : (ResTransportData[])src.curResPositions.Clone();
        isRamp = src.isRamp;
        changedShape = src.changedShape;
        beltIndex = src.beltIndex;
        numBelts = src.numBelts;
        buildBackwards = src.buildBackwards;
        numHubConns = src.numHubConns;
        hubConns = src.hubConns == null ? null : (ConveyorConnection[])src.hubConns.Clone();
        hubStates = src.hubStates == null ? null : (HubConnType[])src.hubStates.Clone();
        nextTakeIndex = src.nextTakeIndex;
        nextGiveIndex = src.nextGiveIndex;
        mainOutputRef = src.mainOutputRef;
        mainInputRef = src.mainInputRef;
        canUseOutputRef = src.canUseOutputRef;
        canUseInputRef = src.canUseInputRef;
        bezStart = src.bezStart;
        bezStartHandle = src.bezStartHandle;
        bezEnd = src.bezEnd;
        bezEndHandle = src.bezEndHandle;
        streamedState = src.streamedState;
        connections = src.connections == null ? null : new List<ConveyorConnection>(src.connections);
    }

    void IMachineInstance<ConveyorInstance>.CopyFrom(in ConveyorInstance src)
    {
        CopyFrom(in src);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddHubConn(in ConveyorConnection newConn, bool isOutput)
    {
        AddHubConn(in newConn, isOutput ? HubConnType.Output : HubConnType.Input);
    }

    /// <summary>
    /// Registers a hub link. If an entry for the same machine already exists, only its type is
    /// replaced. Otherwise the link is appended, and when the arrays are full both are grown to
    /// twice the used count, never below MACHINE_CAPACITY (for example 4 becomes 8). Only a new
    /// entry sets changedShape.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddHubConn(in ConveyorConnection newConn, HubConnType connType)
    {
        // Both arrays start at MACHINE_CAPACITY entries and are kept the same length, so one index
        // addresses both a connection and its type.
        hubConns ??= new ConveyorConnection[MACHINE_CAPACITY];
        hubStates ??= new HubConnType[hubConns.Length];
        for (int i = 0; i < numHubConns; i++)
        {
            if (hubConns[i].Equals(newConn.machineRef))
            {
                hubStates[i] = connType;
                return;
            }
        }
        if (numHubConns >= hubConns.Length)
        {
            Array.Resize(ref hubConns, Mathf.Max(numHubConns * 2, MACHINE_CAPACITY));
            Array.Resize(ref hubStates, Mathf.Max(numHubConns * 2, MACHINE_CAPACITY));
        }
        hubConns[numHubConns] = newConn;
        hubStates[numHubConns] = connType;
        numHubConns++;
        changedShape = true;
    }

    /// <summary>
    /// Re-resolves neighbors only when forced or dirty, clearing the flag first. A conveyor in the
    /// output cell is accepted only when it does not feed straight back into this cell; a port
    /// there is accepted as it is. A conveyor in the cell behind is accepted as input only when it
    /// outputs into this cell. Each newly linked conveyor is told through HandleConnectionChange so
    /// both sides agree, and the shape is then recomputed from where the input sits.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshShape(bool force = false)
    {
        if (!force && !changedShape)
            return;
        changedShape = false;
        RefreshOrientation();
        // Hubs are wired through hubConns instead, and without a MachineManager no grid lookup is
        // possible.
        if (isHub || MachineManager.instance == null)
            return;

        var myRef = GetGenericRef();
        if (!mainOutputRef.IsValid() && MachineManager.instance.TryGetMachineAtCoord(outputPosition, out var outRef) && outRef != myRef)
        {
            if (outRef.IsConveyor())
            {
                ref var other = ref outRef.GetTyped<ConveyorInstance>();
                // The neighbor's outputPosition may be stale, so it is recomputed before the
                // comparison.
                other.RefreshOrientation();
                if (other.outputPosition != gridInfo.gridMin)
                {
                    mainOutputRef.Set(outRef);
                    canUseOutputRef = true;
                    other.HandleConnectionChange(myRef, true);
                    AddConnectionAndUpdate(new ConveyorConnection(outRef));
                }
            }
            else if (outRef.IsPort())
            {
                mainOutputRef.Set(outRef);
                canUseOutputRef = true;
            }
        }

        if (!mainInputRef.IsValid() && MachineManager.instance.TryGetMachineAtCoord(GetInputPosition(), out var inRef) && inRef != myRef && inRef.IsConveyor())
        {
            ref var other = ref inRef.GetTyped<ConveyorInstance>();
            // As above, the input neighbor's orientation is refreshed before its output cell is
            // compared with this cell.
            other.RefreshOrientation();
            if (other.outputPosition == gridInfo.gridMin)
            {
                mainInputRef.Set(inRef);
                canUseInputRef = true;
                other.HandleConnectionChange(myRef, true);
                AddConnectionAndUpdate(new ConveyorConnection(inRef));
            }
        }

        // A new shape sets changedShape again through ChangeShape, so a belt whose shape changes
        // gets one more refresh pass on its next update.
        if (mainInputRef.IsValid() && mainInputRef.IsConveyor())
            SetBeltShape(GetShapeForConnection(mainInputRef.machineRef.GetGridInfo().gridMin, GetInputPosition()));
    }

    /// <summary>
    /// A conveyor can serve as a hub output only if it is not a hub and its input cell is this
    /// hub's cell. Its orientation is refreshed first, which writes to inst.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CanUseAsHubOutput(ref ConveyorInstance inst)
    {
        if (inst.isHub)
            return false;
        inst.RefreshOrientation();
        return inst.GetInputPosition() == gridInfo.gridMin;
    }

    /// <summary>
    /// Hubs and ramps keep their shape, and an input straight behind gives Straight. Otherwise the
    /// sign of the 2D cross product of forward with the offset to the connection picks the side.
    /// Example at rotation 0, where forward is (0,0,1): a connection at gridMin+(1,0,0) gives -1,
    /// so Counterclockwise, and one at gridMin+(-1,0,0) gives +1, so Clockwise.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BeltShape GetShapeForConnection(in Vector3Int connectionPos, in Vector3Int myInputPos)
    {
        if (isHub || beltShape == BeltShape.Up || beltShape == BeltShape.Down)
            return beltShape;
        if (connectionPos == myInputPos)
            return BeltShape.Straight;
        var forward = Quaternion.Euler(0f, 90f * gridInfo.rotationIndex, 0f) * Vector3.forward;
        var diff = connectionPos - gridInfo.gridMin;
        float cross = forward.x * diff.z - forward.z * diff.x;
        return cross > 0f ? BeltShape.Clockwise : BeltShape.Counterclockwise;
    }

    /// <summary>
    /// When connecting, a conveyor whose output is this cell becomes the main input; otherwise one
    /// this belt outputs into becomes the main output. Any connecting machine is also added to
    /// connections. When disconnecting, the machine is dropped from connections and from whichever
    /// main ref holds it, and the shape is marked dirty.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting)
    {
        var otherRef = obj;
        if (isConnecting)
        {
            if (otherRef.IsConveyor())
            {
                ref var other = ref otherRef.GetTyped<ConveyorInstance>();
                if (other.outputPosition == gridInfo.gridMin)
                {
                    mainInputRef.Set(otherRef);
                    canUseInputRef = true;
                }
                else if (outputPosition == other.gridInfo.gridMin)
                {
                    mainOutputRef.Set(otherRef);
                    canUseOutputRef = true;
                }
            }
            AddConnectionAndUpdate(new ConveyorConnection(otherRef));
            return;
        }

        connections?.RemoveAll(c => c.Equals(otherRef));
        if (mainInputRef.Equals(otherRef))
        {
            mainInputRef = ConveyorConnection.INVALID_REFERENCE;
            canUseInputRef = false;
        }
        if (mainOutputRef.Equals(otherRef))
        {
            mainOutputRef = ConveyorConnection.INVALID_REFERENCE;
            canUseOutputRef = false;
        }
        changedShape = true;
    }

    /// <summary>
    /// Marks the belts on both sides dirty so they re-check their own shapes after this one
    /// changed.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PropagateShapeChanges()
    {
        if (mainOutputRef.IsValid() && mainOutputRef.IsConveyor())
            mainOutputRef.Get<ConveyorInstance>().changedShape = true;
        if (mainInputRef.IsValid() && mainInputRef.IsConveyor())
            mainInputRef.Get<ConveyorInstance>().changedShape = true;
    }

    /// <summary>
    /// Returns early when the shape is unchanged. Otherwise it flags itself, recomputes its
    /// geometry and flags both neighbors.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetBeltShape(BeltShape newShape)
    {
        if (beltShape == newShape)
            return;
        ChangeShape(ref this, newShape);
        RefreshOrientation();
        PropagateShapeChanges();
    }

    /// <summary>
    /// Derives all geometry from rotationIndex and shape; rotation 0 gives forward (0,0,1) and side
    /// (-1,0,0). The curve starts on the edge where the input enters (the back edge, the side for
    /// Clockwise, the opposite side for Counterclockwise) and ends on the front edge, raised or
    /// lowered a level for ramps. Each handle is pulled 0.22 toward the cell center, so a straight
    /// belt at the origin runs from (0.5,0.26,0) to (0.5,0.26,1) with handles at z 0.22 and 0.78.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshOrientation()
    {
        var forward = Vector3Int.RoundToInt(Quaternion.Euler(0f, 90f * gridInfo.rotationIndex, 0f) * Vector3.forward);
        var side = new Vector3Int(-forward.z, 0, forward.x);
        var rise = beltShape == BeltShape.Up ? Vector3Int.up : (beltShape == BeltShape.Down ? Vector3Int.down : Vector3Int.zero);
        outputPosition = gridInfo.gridMin + forward + rise;

        var center = (Vector3)gridInfo.gridMin + new Vector3(0.5f, BASE_HEIGHT_OFFSET, 0.5f);
        var startDir = beltShape == BeltShape.Clockwise ? (Vector3)side : (beltShape == BeltShape.Counterclockwise ? -(Vector3)side : -(Vector3)forward);
        bezStart = center + startDir * 0.5f;
        bezEnd = center + (Vector3)forward * 0.5f + (Vector3)rise;
        bezStartHandle = bezStart - startDir * CURVE_HANDLE_OFFSET;
        bezEndHandle = bezEnd - (Vector3)forward * CURVE_HANDLE_OFFSET;
    }

    /// <summary>
    /// The cell directly behind the belt on the same level, even for ramps.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3Int GetInputPosition()
    {
        return gridInfo.gridMin - Vector3Int.RoundToInt(Quaternion.Euler(0f, 90f * gridInfo.rotationIndex, 0f) * Vector3.forward);
    }

    /// <summary>
    /// Connections typed None are counted in neither total.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void GetHubConnectionCounts(out int numInputs, out int numOutputs)
    {
        numInputs = 0;
        numOutputs = 0;
        for (int i = 0; i < numHubConns; i++)
        {
            if (hubStates[i] == HubConnType.Input)
                numInputs++;
            else if (hubStates[i] == HubConnType.Output)
                numOutputs++;
        }
    }

    public enum HubConnType
    {
        None,
        Input,
        Output
    }

    /// <summary>
    /// Updates the type of an existing hub entry matched by machine, or adds a new entry when none
    /// matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, HubConnType newStateVal)
    {
        for (int i = 0; i < numHubConns; i++)
        {
            if (hubConns[i].Equals(conveyorRef))
            {
                hubStates[i] = newStateVal;
                return;
            }
        }
        AddHubConn(new ConveyorConnection(conveyorRef), newStateVal);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, bool isInputForMe)
    {
        UpdateHubConnState(in conveyorRef, isInputForMe ? HubConnType.Input : HubConnType.Output);
    }

    /// <summary>
    /// Scans every slot once, starting at startingIndex and wrapping around. The double modulo
    /// keeps the index in range for any start, including negative ones: with 3 connections, a start
    /// of 4 begins at 1 and a start of -1 begins at 2. With no connections the loop does not run
    /// and -1 is returned.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetValidHubOutputIndex(int startingIndex)
    {
        for (int i = 0; i < numHubConns; i++)
        {
            int index = ((startingIndex + i) % numHubConns + numHubConns) % numHubConns;
            if (hubStates[index] == HubConnType.Output && hubConns[index].IsValid())
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Same wrap-around scan as GetValidHubOutputIndex, but for Input entries.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetValidHubInputIndex(int startingIndex)
    {
        for (int i = 0; i < numHubConns; i++)
        {
            int index = ((startingIndex + i) % numHubConns + numHubConns) % numHubConns;
            if (hubStates[index] == HubConnType.Input && hubConns[index].IsValid())
                return index;
        }
        return -1;
    }



    /// <summary>
    /// Maps the item's distance along the belt to a 0-1 ratio on the curve; a zero-length belt maps
    /// to the start point.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ResVisualData RecordPosition(int index)
    {
        RunBezier(myLength > 0f ? curResPositions[index].pos / myLength : 0f, out var pos, out var rot);
        return new ResVisualData { pos = pos, rot = rot };
    }

    /// <summary>
    /// Distance from the entry to the rearmost item, which is the room left for a new item; the
    /// whole length when the belt is empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetSpacingAfter()
    {
        return curResCount > 0 ? curResPositions[curResCount - 1].pos : myLength;
    }


    /// <summary>
    /// Distance the lead item still has to travel to reach the exit; the whole length when the belt
    /// is empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetSpacingBefore()
    {
        return curResCount > 0 ? myLength - curResPositions[0].pos : myLength;
    }

    // 3D Bezier curve functions

    public const float BASE_HEIGHT_OFFSET = 0.26f;
    public const float CURVE_HANDLE_OFFSET = 0.22f;
    public const float DIAGONAL_HANDLE_OFFSET = 0.125f;

    /// <summary>
    /// Evaluates the cubic Bezier at the clamped ratio, and its derivative for direction. The
    /// rotation faces along the tangent and falls back to identity when the tangent is zero, such
    /// as when all four points coincide.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RunBezier(float ratio, out Vector3 pos, out Quaternion rot)
    {
        float t = Mathf.Clamp01(ratio);
        float u = 1f - t;
        pos = u * u * u * bezStart + 3f * u * u * t * bezStartHandle + 3f * u * t * t * bezEndHandle + t * t * t * bezEnd;
        var tangent = 3f * u * u * (bezStartHandle - bezStart) + 6f * u * t * (bezEndHandle - bezStartHandle) + 3f * t * t * (bezEnd - bezEndHandle);
        rot = tangent.sqrMagnitude > 0f ? Quaternion.LookRotation(tangent) : Quaternion.identity;
    }


    public const double Ft2 = 3.0;
    public const double Ft3 = -3.0;

    public const double Fu1 = 3.0;
    public const double Fu2 = -6.0;
    public const double Fu3 = 3.0;

    public const double Fv1 = -3.0;
    public const double Fv2 = 3.0;

    public Vector3 bezStart, bezStartHandle, bezEnd, bezEndHandle;


    /// <summary>
    /// Shifts later items forward one slot and clears the vacated last slot; out-of-range indexes
    /// are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RemoveResAt(int index)
    {
        if (index < 0 || index >= curResCount)
            return;
        for (int i = index; i < curResCount - 1; i++)
            curResPositions[i] = curResPositions[i + 1];
        curResCount--;
        curResPositions[curResCount] = default;
    }

    /// <summary>
    /// Inserts at index and shifts later items back; index may equal curResCount to append. The
    /// buffer is first grown to MACHINE_CAPACITY if needed, and a full buffer or a bad index drops
    /// the item without any signal.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddResAt(ResTransportData r, int index)
    {
        if (curResPositions == null || curResPositions.Length < MACHINE_CAPACITY)
            Array.Resize(ref curResPositions, MACHINE_CAPACITY);
        if (curResCount >= curResPositions.Length || index < 0 || index > curResCount)
            return;
        for (int i = curResCount; i > index; i--)
            curResPositions[i] = curResPositions[i - 1];
        curResPositions[index] = r;
        curResCount++;
    }

    /// <summary>
    /// Links belt segments so that one segment's start connects to another's end, with both sides
    /// holding the reference. Connecting requires both sides to allow it and sets both directions.
    /// Disconnecting clears this side, and clears the other side only if it still points back here.
    /// </summary>
    [Serializable]
    public class BeltData
    {
        public bool canConnectStart;
        public bool canConnectEnd;

        public GameObject beltVisuals;
        public GameObject lightsObj;

        [Header("Spline definition")]
        public bool useBezier; // Determines if cp1/cp2 are bezier control points

        public Transform cp1Handle;
        public Transform cp1;
        public Transform cp2;
        public Transform cp2Handle;

        public float length;

        /// <summary>
        /// These flags mirror whether the matching reference is non-null; the Set methods keep them
        /// in step.
        /// </summary>
        [NonSerialized] public bool hasStartConnection;
        [NonSerialized] public bool hasEndConnection;

        [NonSerialized] public BeltData _startConnectionOtherData;

        [NonSerialized] public BeltData _endConnectionOtherData;

        public BeltData startConnectionOtherData { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _startConnectionOtherData; }
        public BeltData endConnectionOtherData { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _endConnectionOtherData; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetStartConnection(BeltData newConnection)
        {
            _startConnectionOtherData = newConnection;
            hasStartConnection = newConnection != null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetEndConnection(BeltData newConnection)
        {
            _endConnectionOtherData = newConnection;
            hasEndConnection = newConnection != null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void DisconnectStart()
        {
            var other = _startConnectionOtherData;
            SetStartConnection(null);
            if (other != null && other._endConnectionOtherData == this)
                other.SetEndConnection(null);
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void DisconnectEnd()
        {
            var other = _endConnectionOtherData;
            SetEndConnection(null);
            if (other != null && other._startConnectionOtherData == this)
                other.SetStartConnection(null);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ConnectStart(BeltData otherData)
        {
            if (otherData == null || !canConnectStart || !otherData.canConnectEnd)
                return false;
            SetStartConnection(otherData);
            otherData.SetEndConnection(this);
            return true;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ConnectEnd(BeltData otherData)
        {
            if (otherData == null || !canConnectEnd || !otherData.canConnectStart)
                return false;
            SetEndConnection(otherData);
            otherData.SetStartConnection(this);
            return true;
        }
    }

    public const float LENGTH_SCALE = 0.25f;
    /// <summary>
    /// Item capacity of each belt, and also the starting size of the hub connection arrays.
    /// </summary>
    public const int MACHINE_CAPACITY = 4;

    public StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedState;
    /// <summary>
    /// All linked machines, without duplicates; the list is created on the first add.
    /// </summary>
    public List<ConveyorConnection> connections;

    public MachineInstanceList<ConveyorInstance, ConveyorDefinition> list { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _myDef.myMachineList; }

    /// <summary>
    /// Lists neighbors in this order: main output, main input, then each valid hub connection. A
    /// machine held both as a main ref and in hubConns appears twice.
    /// </summary>
    public static Func<MachineInstanceRef<ConveyorInstance>, List<ConveyorConnection>> conveyorPathfinder = instRef =>
    {
        ref var inst = ref instRef.Get();
        var found = new List<ConveyorConnection>();
        if (inst.mainOutputRef.IsValid())
            found.Add(inst.mainOutputRef);
        if (inst.mainInputRef.IsValid())
            found.Add(inst.mainInputRef);
        for (int i = 0; i < inst.numHubConns; i++)
        {
            if (inst.hubConns[i].IsValid())
                found.Add(inst.hubConns[i]);
        }
        return found;
    };

    /// <summary>
    /// Packs the index, type index and instance id from commonInfo into a generic ref used for
    /// identity comparisons.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public GenericMachineInstanceRef GetGenericRef()
    {
        return new GenericMachineInstanceRef(commonInfo.index, commonInfo.typeIndex, commonInfo.instanceId);
    }

    /// <summary>
    /// Makes other this belt's input and makes this belt other's output. The pattern match yields a
    /// boxed copy, so the writes to other go through otherRef.GetTyped to reach the stored
    /// instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Join(MachineInstanceRef<ConveyorInstance> myRef, GenericMachineInstanceRef myGenericRef, IUntypedMachineInstance other)
    {
        if (!(other is ConveyorInstance otherBelt))
            return;
        var otherRef = otherBelt.GetGenericRef();
        mainInputRef.Set(otherRef);
        canUseInputRef = true;
        AddConnectionAndUpdate(new ConveyorConnection(otherRef));

        ref var otherInst = ref otherRef.GetTyped<ConveyorInstance>();
        otherInst.mainOutputRef.Set(myGenericRef);
        otherInst.canUseOutputRef = true;
        otherInst.AddConnectionAndUpdate(new ConveyorConnection(myRef));
    }

    /// <summary>
    /// True when other's cell plus otherForward lands on this cell, meaning other feeds this belt,
    /// or when this belt's output cell is other's cell.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CanConnect(Vector3 otherForward, GenericMachineInstanceRef myRef, IUntypedMachineInstance other)
    {
        var otherMin = other.GetMyGridInfo().gridMin;
        return Vector3Int.RoundToInt(otherMin + otherForward) == gridInfo.gridMin || outputPosition == otherMin;
    }

    /// <summary>
    /// Adds without duplicates, but marks the shape dirty even when the connection was already
    /// present.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddConnectionAndUpdate(ConveyorConnection newConn)
    {
        connections ??= new List<ConveyorConnection>();
        if (!connections.Contains(newConn))
            connections.Add(newConn);
        changedShape = true;
    }

    /// <summary>
    /// Only port connections are told of the state change; conveyor links are skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateConnectionState(bool isIntakePort)
    {
        if (connections == null)
            return;
        var myRef = new MachineInstanceRef<ConveyorInstance>(commonInfo.index, commonInfo.instanceId, commonInfo.typeIndex);
        foreach (var conn in connections)
        {
            if (conn.IsPort())
                conn.PropagateConnectionState(isIntakePort, myRef);
        }
    }

    /// <summary>
    /// Drops every reference to the removed belt. Unlike the disconnect path of
    /// HandleConnectionChange, it does not set changedShape.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnBeltRemoved(ref ConveyorInstance removed)
    {
        var removedRef = removed.GetGenericRef();
        connections?.RemoveAll(c => c.Equals(removedRef));
        if (mainInputRef.Equals(removedRef))
        {
            mainInputRef = ConveyorConnection.INVALID_REFERENCE;
            canUseInputRef = false;
        }
        if (mainOutputRef.Equals(removedRef))
        {
            mainOutputRef = ConveyorConnection.INVALID_REFERENCE;
            canUseOutputRef = false;
        }
    }

    /// <summary>
    /// An invalid machineRef adds nothing and leaves added as default.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddMachine(GenericMachineInstanceRef machineRef, int connectorIndex, out GenericMachineInstanceRef added)
    {
        added = default;
        if (!machineRef.IsValid())
            return;
        AddConnectionAndUpdate(new ConveyorConnection(machineRef, connectorIndex));
        added = machineRef;
    }

    /// <summary>
    /// Sets only the shape and the dirty flag, and returns the old shape as an int for callers that
    /// keep per-shape counts.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ChangeShape(ref ConveyorInstance inst, BeltShape newShape)
    {
        int oldShape = (int)inst.beltShape;
        inst.beltShape = newShape;
        inst.changedShape = true;
        return oldShape;
    }

    /// <summary>
    /// Adjusts per-shape tallies once per element of instances. The old id is decremented if valid,
    /// and then either the new id or, when newShapeId is invalid, that instance's current shape is
    /// incremented. The in modifier does not stop writes to the array's elements.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SplitterHelper(in int[] shapeCounts, ConveyorInstance[] instances, int newShapeId, int oldShapeId)
    {
        foreach (var inst in instances)
        {
            if (oldShapeId != GenericMachineInstanceRef.INVALID_ID)
                shapeCounts[oldShapeId]--;
            shapeCounts[newShapeId != GenericMachineInstanceRef.INVALID_ID ? newShapeId : (int)inst.beltShape]++;
        }
    }

    /// <summary>
    /// Calls action on count cells in a line from start, start included, and stops early on Break.
    /// Here rotation is in degrees, not quarter turns. A negative direction walks backward, and Up
    /// or Down shapes add a level per step in either direction. Example: rotation 90 with count 3
    /// visits start, start+(1,0,0) and start+(2,0,0).
    /// </summary>
    public static void EnumerateChainPoints(Vector3Int start, BeltShape shape, int rotation, Vector3Int from, int count, int direction, Func<Vector3Int, IntActionReturn> action)
    {
        var step = Vector3Int.RoundToInt(Quaternion.Euler(0, rotation, 0) * Vector3.forward) * (direction < 0 ? -1 : 1);
        if (shape == BeltShape.Up)
            step.y = 1;
        else if (shape == BeltShape.Down)
            step.y = -1;
        int num = Mathf.Abs(count);
        for (int i = 0; i < num; i++)
        {
            if (action(start + step * i) == IntActionReturn.Break)
                return;
        }
    }
}
