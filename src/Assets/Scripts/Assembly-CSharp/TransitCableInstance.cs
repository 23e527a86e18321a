using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct TransitCableInstance : IMachineInstance<TransitCableInstance, TransitCableDefinition>, IMachineInstance<TransitCableInstance>, IUntypedMachineInstance
{
    public GridInfo gridInfo;
    public PowerInfo powerInfo;
    public CommonMachineInfo commonInfo;
    public TransitCableDefinition _myDef;
    public CableEndPoint[] endPoints;
    public List<Vector3Int> occupiedSpaces;
    public GenericMachineInstanceRef primaryDepot;
    public GenericMachineInstanceRef secondaryDepot;
    public Vector3 attachPointA;
    public Vector3 controlPointA;
    public Vector3 controlAIn;
    public Vector3 controlAOut;
    public Vector3 attachPointB;
    public Vector3 controlPointB;
    public Vector3 controlBIn;
    public Vector3 controlBOut;
    public bool isFrontAttachedA;
    public bool isFrontAttachedB;
    public float distance;
    public float leftDistance;
    public float rightDistance;
    public List<float> leftDistanceMapping;
    public List<float> paramMapping;
    public List<float> rightDistanceMapping;
    public List<TransitBatchInstance> stalledBatches;
    public bool hasReversedEndPts;
    public TransitCableVisuals[] cablesPool;
    public bool isMoving;
    public const float BEZIER_CONSTANT_BIG = 2f;
    public const float BEZIER_CONSTANT_SMALL = 0.2f;
    public TransitCableDefinition myDef {get => _myDef; set => _myDef = value;}
    public FunctionContainerForMachineInstance<TransitCableInstance> funcStruct => default;

    public ref CommonMachineInfo GetCommonInfoRef(ref TransitCableInstance inst) => ref inst.commonInfo;

    public ref GridInfo GetGridInfoRef(ref TransitCableInstance inst) => ref inst.gridInfo;

    public ref PowerInfo GetPowerInfoRef(ref TransitCableInstance inst) => ref inst.powerInfo;

    public GridInfo GetMyGridInfo() => default;

    public void SetMyGridInfo(GridInfo newGridInfo) {}

    public int numInventories {get => default;}
    public float curEfficiency {get => default;}
    public void SetGameObjReference(GameObject obj) {}

    public void CopyFrom(in TransitCableInstance src) {}

    public TransitDepotInstance.CableSummary MakeSummary() => default;

    public void EnsureDirection(ref CableEndPoint prevConn) {}

    public void ResetAttachPointsFromCurrentEndPoints() {}

    public void RecalculateDistance() {}

    public float RailDistanceMappingHelper(float start, float end, in Vector3 startPos, Vector3 lstartPos, Vector3 rstartPos, out Vector3 endPos, out Vector3 lPos, out Vector3 rPos) {
        endPos = default;
        lPos = default;
        rPos = default;
        return default;
    }

    public static void SetControlPointHandles(in Vector3 attachPointA, in Vector3 controlPointA, in Vector3 controlPointB, in Vector3 attachPointB, out Vector3 controlAIn, out Vector3 controlAOut, out Vector3 controlBIn, out Vector3 controlBOut) {
        controlAIn = default;
        controlAOut = default;
        controlBIn = default;
        controlBOut = default;
    }

    public bool IsUpstream(MachineInstanceRef<TransitDepotInstance> testRef) => default;

    public bool IsUpstream(MachineInstanceRef<TransitPoleInstance> testRef) => default;

    public MachineInstanceRef<TransitDepotInstance> GetDepot(bool goForward, ref List<TransitDepotInstance.CableSummary> cables) => default;

    public MachineInstanceRef<TransitCableInstance> GetUpstreamCable() => default;

    public MachineInstanceRef<TransitCableInstance> GetDownstreamCable() => default;

    public float GetInsideCurveRatio(float dist, bool isOnLeft) => default;

    public Vector3 GetPosForCar(ref float dist, float offset, bool isOnLeft, out Quaternion rot, ref Vector3 prevPos, float thresholdDistSqr) {
        rot = default;
        return default;
    }

    public Vector3 GetNonDirectionalPosAlongCable(in float dist, bool isOnLeft, bool isReversed, out Quaternion rot) {
        rot = default;
        return default;
    }

    public float ConvertDistanceToBezierParameter(float targetDistance, List<float> distMapForDir) => default;

    public Vector3 GetPositionOnCable(float orientedDistance, bool isOnLeft, out Vector3 fwd, float offset = 0.5f) {
        fwd = default;
        return default;
    }

    public Vector3 GetPos(float dist, bool isOnLeft, out Quaternion rot) {
        rot = default;
        return default;
    }

    public void SimUpdate(float dt) {}

    public List<ResourceStack> GetAllResourcesOnDeconstruct() => default;

    public int GetNoTilesCanLift() => Mathf.CeilToInt(distance);

    public void FlipDepotRelationToCable() {
        GenericMachineInstanceRef prevPrimary = primaryDepot;
        primaryDepot = secondaryDepot;
        secondaryDepot = prevPrimary;
    }

    public MachineInstanceRef<TransitDepotInstance> FindConnectedDepot(uint excludingInstanceId, out float depotDistance) {
        depotDistance = distance;
        if (primaryDepot.IsValid() && primaryDepot.instanceId != excludingInstanceId) {
            return primaryDepot.Cast<TransitDepotInstance>();
        }
        if (secondaryDepot.IsValid() && secondaryDepot.instanceId != excludingInstanceId) {
            return secondaryDepot.Cast<TransitDepotInstance>();
        }
        return new MachineInstanceRef<TransitDepotInstance>();
    }

    void IMachineInstance<TransitCableInstance>.CopyFrom(in TransitCableInstance src) {}
    public List<MachineInstanceRef<TransitCableInstance>> attachedFrontNeighborList;
    public List<MachineInstanceRef<TransitCableInstance>> attachedBackNeighborList;
    public List<CurvedEdge> attachedPreviewAreas;
    public MachineInstanceRef<TransitCableInstance>[] connectedCables;
    public bool[] nextCableConnectionSides;
    public uint[] nextCableConnections;
    public List<TransitCableDefinition.CableSpan>[] cableSpans;
    public float lastUpdateCheckConnectionsTime;
    public bool isElevated;
    public GameObject railVisuals;
    public IStreamedMachineInstance specialRenderer;
    public List<ResourceStack> output;

    public GridSpace GetMainGridSpace() => new GridSpace(gridInfo.gridMin);

    public bool ConnectsTo(in Vector3 point) => attachPointA == point || attachPointB == point;

    public void ClearNeighborList() {
        if (attachedFrontNeighborList == null) {
            attachedFrontNeighborList = new List<MachineInstanceRef<TransitCableInstance>>();
        } else {
            attachedFrontNeighborList.Clear();
        }
        if (attachedBackNeighborList == null) {
            attachedBackNeighborList = new List<MachineInstanceRef<TransitCableInstance>>();
        } else {
            attachedBackNeighborList.Clear();
        }
    }

    public string debug_displayText;

    public Vector3 attachNormal => (controlPointA - attachPointA).normalized;

    public bool ContainsGridSpaceMask(in int mask) {
        if (occupiedSpaces == null) {
            return false;
        }
        for (int i = 0; i < WorldGrid.gridDirections.Length; i++) {
            if ((mask & (1 << i)) != 0 && !occupiedSpaces.Contains(gridInfo.gridMin + WorldGrid.gridDirections[i])) {
                return false;
            }
        }
        return true;
    }
}
