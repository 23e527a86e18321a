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
    public ConveyorDefinition myDef { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; [MethodImpl(MethodImplOptions.AggressiveInlining)] set => throw null; }
    public FunctionContainerForMachineInstance<ConveyorInstance> funcStruct { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref CommonMachineInfo GetCommonInfoRef(ref ConveyorInstance inst) => throw null;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref GridInfo GetGridInfoRef(ref ConveyorInstance inst) => throw null;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public ref PowerInfo GetPowerInfoRef(ref ConveyorInstance inst) => throw null;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public GridInfo GetMyGridInfo() => throw null;
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public void SetMyGridInfo(GridInfo newGridInfo) => throw null;


    public float beltSpeed; // u/s
    public BeltShape beltShape;
    public float myLength;
    public Vector3Int outputPosition;

    public int numInventories { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }
    public int curResCount;
    public float displayedResPos;
    public int displayedResType;
    public ResTransportData[] curResPositions;

    public float curEfficiency { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }
    [MethodImpl(MethodImplOptions.AggressiveInlining)] public void SetGameObjReference(GameObject obj) => throw null;


    public bool isRamp;
    public bool changedShape;
    
    public int beltIndex;
    public int numBelts;
    public bool buildBackwards;

    // Hub data
    public bool isHub { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }
    
    public int numHubConns;
    public ConveyorConnection[] hubConns;
    public HubConnType[] hubStates;
    
    public int nextTakeIndex;
    public int nextGiveIndex;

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
    public bool canUseOutputRef;
    public bool canUseInputRef;

    public static Vector3 up;


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SimUpdate(float dt)
    {
        throw null;
    }


    #region Static Functions

    public static List<ResourceStack> GetAllResourcesOnDeconstruct(ref ConveyorInstance me) => throw null;
    
    public static  List<ResourceStack> PeekResourcesToTake(ref ConveyorInstance me) => throw null;
    public List<ResourceStack> TakeAll(bool shouldTake, bool includeRootObj) => throw null;
    public static  List<ResourceStack> TakeAll(ref ConveyorInstance me) => throw null;


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TakeAvailableRes(ref ConveyorInstance me, out ResourceStack stack, int filterType, int maxCount) => throw null;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool TakeAvailableRes(out ResourceStack stack, int filterType, int maxCount) => throw null;

    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool AddResources(ref ConveyorInstance me, int resId, out int remainder, int count = 1) => throw null;
    public bool AddResources(int resId, out int remainder, int count) => throw null;
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool CanAcceptResourceFromInserter(ref ConveyorInstance me, int resId) => throw null;

    #endregion

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool FindInserterDropSpot(int resId, out float beltPos, out int index)
    {
        throw null;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void CopyFrom(in ConveyorInstance src)
    {
        throw null;
    }

    void IMachineInstance<ConveyorInstance>.CopyFrom(in ConveyorInstance src)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddHubConn(in ConveyorConnection newConn, bool isOutput)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddHubConn(in ConveyorConnection newConn, HubConnType connType)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshShape(bool force = false)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CanUseAsHubOutput(ref ConveyorInstance inst)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public BeltShape GetShapeForConnection(in Vector3Int connectionPos, in Vector3Int myInputPos)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void HandleConnectionChange(in GenericMachineInstanceRef obj, bool isConnecting)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PropagateShapeChanges()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetBeltShape(BeltShape newShape)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshOrientation()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Vector3Int GetInputPosition()
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void GetHubConnectionCounts(out int numInputs, out int numOutputs)
    {
        throw null;
    }

    public enum HubConnType
    {
        None,
        Input,
        Output
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, HubConnType newStateVal)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateHubConnState(in GenericMachineInstanceRef conveyorRef, bool isInputForMe)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetValidHubOutputIndex(int startingIndex)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetValidHubInputIndex(int startingIndex)
    {
        throw null;
    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public ResVisualData RecordPosition(int index)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetSpacingAfter()
    {
        throw null;
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public float GetSpacingBefore()
    {
        throw null;
    }

    // 3D Bezier curve functions

    public const float BASE_HEIGHT_OFFSET = 0.26f;
    public const float CURVE_HANDLE_OFFSET = 0.22f;
    public const float DIAGONAL_HANDLE_OFFSET = 0.125f;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RunBezier(float ratio, out Vector3 pos, out Quaternion rot)
    {
        throw null;
    }


    public const double Ft2 = 3.0;
    public const double Ft3 = -3.0;

    public const double Fu1 = 3.0;
    public const double Fu2 = -6.0;
    public const double Fu3 = 3.0;

    public const double Fv1 = -3.0;
    public const double Fv2 = 3.0;

    public Vector3 bezStart, bezStartHandle, bezEnd, bezEndHandle;


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RemoveResAt(int index)
    {
        throw null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddResAt(ResTransportData r, int index)
    {
        throw null;
    }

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

        [NonSerialized] public bool hasStartConnection;
        [NonSerialized] public bool hasEndConnection;

        [NonSerialized] public BeltData _startConnectionOtherData;

        [NonSerialized] public BeltData _endConnectionOtherData;

        public BeltData startConnectionOtherData { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }
        public BeltData endConnectionOtherData { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => throw null; }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetStartConnection(BeltData newConnection)
        {
            throw null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void SetEndConnection(BeltData newConnection)
        {
            throw null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void DisconnectStart()
        {
            throw null;
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void DisconnectEnd()
        {
            throw null;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ConnectStart(BeltData otherData) => throw null;
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool ConnectEnd(BeltData otherData) => throw null;
    }

    public const float LENGTH_SCALE = 0.25f;
    public const int MACHINE_CAPACITY = 4;

    public StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedState;
    public List<ConveyorConnection> connections;

    public MachineInstanceList<ConveyorInstance, ConveyorDefinition> list { [MethodImpl(MethodImplOptions.AggressiveInlining)] get => _myDef.myMachineList; }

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

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public GenericMachineInstanceRef GetGenericRef()
    {
        return new GenericMachineInstanceRef(commonInfo.index, commonInfo.typeIndex, commonInfo.instanceId);
    }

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

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool CanConnect(Vector3 otherForward, GenericMachineInstanceRef myRef, IUntypedMachineInstance other)
    {
        var otherMin = other.GetMyGridInfo().gridMin;
        return Vector3Int.RoundToInt(otherMin + otherForward) == gridInfo.gridMin || outputPosition == otherMin;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddConnectionAndUpdate(ConveyorConnection newConn)
    {
        connections ??= new List<ConveyorConnection>();
        if (!connections.Contains(newConn))
            connections.Add(newConn);
        changedShape = true;
    }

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

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void AddMachine(GenericMachineInstanceRef machineRef, int connectorIndex, out GenericMachineInstanceRef added)
    {
        added = default;
        if (!machineRef.IsValid())
            return;
        AddConnectionAndUpdate(new ConveyorConnection(machineRef, connectorIndex));
        added = machineRef;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int ChangeShape(ref ConveyorInstance inst, BeltShape newShape)
    {
        int oldShape = (int)inst.beltShape;
        inst.beltShape = newShape;
        inst.changedShape = true;
        return oldShape;
    }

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
