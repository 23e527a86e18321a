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
}
