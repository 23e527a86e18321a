/*
 * Models one transit cable as a cubic Bezier curve between two end points, with endPoints[0] as
 * the A (upstream) end and endPoints[1] as the B (downstream) end. Whenever the end points change,
 * ResetAttachPointsFromCurrentEndPoints must run before RecalculateDistance, because the latter
 * samples the curve from the attach and control points. That sampling fills three parallel lists:
 * curve parameters, left-track distances and right-track distances. Position queries then turn a
 * distance along one side back into a curve parameter through those lists. Cables chain through
 * poles, and the walk methods follow GetUpstreamCable/GetDownstreamCable toward depots, using a
 * set of visited ids to stop on loops.
 */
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
    /// <summary>
    /// Index 0 is the start (A) end and index 1 the finish (B) end; the methods here index both
    /// without checking the length.
    /// </summary>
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
    /// <summary>
    /// leftDistanceMapping, paramMapping and rightDistanceMapping are filled in step by
    /// RecalculateDistance, so entry i pairs one curve parameter with the cumulative distance along
    /// each side track.
    /// </summary>
    public List<float> leftDistanceMapping;
    public List<float> paramMapping;
    public List<float> rightDistanceMapping;
    public List<TransitBatchInstance> stalledBatches;
    /// <summary>
    /// Flipped each time EnsureDirection swaps the end points, so it records whether the current
    /// order is reversed relative to the starting one.
    /// </summary>
    public bool hasReversedEndPts;
    public TransitCableVisuals[] cablesPool;
    public bool isMoving;
    public float massTransitCurrentDistanceTraveled;
    /// <summary>
    /// BEZIER_CONSTANT_BIG is how far control points sit out from each machine;
    /// BEZIER_CONSTANT_SMALL scales the handle lengths in SetControlPointHandles.
    /// </summary>
    public const float BEZIER_CONSTANT_BIG = 2f;
    public const float BEZIER_CONSTANT_SMALL = 0.2f;
    public TransitCableDefinition myDef {get => _myDef; set => _myDef = value;}
    public FunctionContainerForMachineInstance<TransitCableInstance> funcStruct => myDef.funcContainer;

    public ref CommonMachineInfo GetCommonInfoRef(ref TransitCableInstance inst) => ref inst.commonInfo;

    public ref GridInfo GetGridInfoRef(ref TransitCableInstance inst) => ref inst.gridInfo;

    public ref PowerInfo GetPowerInfoRef(ref TransitCableInstance inst) => ref inst.powerInfo;

    public GridInfo GetMyGridInfo() => gridInfo;

    public void SetMyGridInfo(GridInfo newGridInfo) => gridInfo = newGridInfo;

    public int numInventories {get => 0;}
    public float curEfficiency {get => 1f;}
    public void SetGameObjReference(GameObject obj) => commonInfo.SetGameObjReference(obj);

    /// <summary>
    /// Whole-struct assignment, so reference-typed fields such as the lists and arrays end up
    /// shared with src.
    /// </summary>
    public void CopyFrom(in TransitCableInstance src) => this = src;

    public TransitDepotInstance.CableSummary MakeSummary() => new TransitDepotInstance.CableSummary {
        cableRef = new MachineInstanceRef<TransitCableInstance>(this),
        distance = distance
    };

    /// <summary>
    /// Reorients the cable so that prevConn is its start. Nothing happens if prevConn is already
    /// endPoints[0] or matches neither end; only a match at endPoints[1] swaps them.
    /// </summary>
    public void EnsureDirection(ref CableEndPoint prevConn) {
        if (endPoints[0].IsSameRef(prevConn) || !endPoints[1].IsSameRef(prevConn)) {
            return;
        }
        CableEndPoint prevStart = endPoints[0];
        endPoints[0] = endPoints[1];
        endPoints[1] = prevStart;
        isFrontAttachedA = endPoints[0].isFrontConnection;
        isFrontAttachedB = endPoints[1].isFrontConnection;
        // Reset must follow the swap because it reads endPoints, and the distance rebuild must
        // follow Reset because it samples the new attach and control points.
        hasReversedEndPts = !hasReversedEndPts;
        ResetAttachPointsFromCurrentEndPoints();
        RecalculateDistance();
    }

    public void ResetAttachPointsFromCurrentEndPoints() {
        attachPointA = endPoints[0].GetCablePt();
        controlPointA = endPoints[0].GetControlPoint();
        attachPointB = endPoints[1].GetCablePt();
        controlPointB = endPoints[1].GetControlPoint();
        SetControlPointHandles(in attachPointA, in controlPointA, in controlPointB, in attachPointB, out controlAIn, out controlAOut, out controlBIn, out controlBOut);
        // A depot ref is kept only for a depot end; a pole end leaves a default reference.
        primaryDepot = endPoints[0].type == MachineTypeEnum.TransitDepot ? endPoints[0].myRef : new GenericMachineInstanceRef();
        secondaryDepot = endPoints[1].type == MachineTypeEnum.TransitDepot ? endPoints[1].myRef : new GenericMachineInstanceRef();
    }

    public void RecalculateDistance() {
        // Each list starts at 0, so the helper can always read a previous cumulative value and
        // lookups have a segment that starts at t = 0.
        paramMapping = new List<float> { 0f };
        leftDistanceMapping = new List<float> { 0f };
        rightDistanceMapping = new List<float> { 0f };
        // The side offset is half a unit across the starting direction, taken from a short step to
        // t = 0.01 and kept horizontal by crossing with world up; the left track starts at
        // attachPointA minus this offset.
        Vector3 side = Vector3.Cross(Vector3.up, (BezierLine.GetBezierPosition(0.01f, attachPointA, controlPointA, controlPointB, attachPointB) - attachPointA)).normalized * 0.5f;
        // The centre length comes back as distance, while each side's total is read from the last
        // entry of its mapping.
        distance = RailDistanceMappingHelper(0f, 1f, in attachPointA, attachPointA - side, attachPointA + side, out _, out _, out _);
        leftDistance = leftDistanceMapping[leftDistanceMapping.Count - 1];
        rightDistance = rightDistanceMapping[rightDistanceMapping.Count - 1];
    }

    /// <summary>
    /// Adaptive subdivision over the parameters [start, end]. A span's length is estimated as the
    /// two chords through its midpoint, and the span is halved until it is under 0.01 long or no
    /// wider than 1/32. For a cable where no span falls under 0.01, splitting stops at width 1/32
    /// and the mappings end with 33 entries (0, 1/32, …, 1).
    /// </summary>
    public float RailDistanceMappingHelper(float start, float end, in Vector3 startPos, Vector3 lstartPos, Vector3 rstartPos, out Vector3 endPos, out Vector3 lPos, out Vector3 rPos) {
        float mid = (start + end) / 2f;
        Vector3 midPt = BezierLine.GetBezierPosition(mid, attachPointA, controlPointA, controlPointB, attachPointB);
        endPos = BezierLine.GetBezierPosition(end, attachPointA, controlPointA, controlPointB, attachPointB);
        float retLen = (startPos - midPt).magnitude + (endPos - midPt).magnitude;
        if (retLen < 0.01f || end - start <= 1f / 32f) {
            // Side tracks are offset along the tangent at the leaf's end, estimated from points
            // 0.01 either side clamped to [0, 1]. Each side's cumulative distance grows by the
            // straight step from its previous side point.
            Vector3 side = Vector3.Cross(Vector3.up, (BezierLine.GetBezierPosition(Mathf.Min(end + 0.01f, 1f), attachPointA, controlPointA, controlPointB, attachPointB) - BezierLine.GetBezierPosition(Mathf.Max(end - 0.01f, 0f), attachPointA, controlPointA, controlPointB, attachPointB))).normalized * 0.5f;
            lPos = endPos - side;
            rPos = endPos + side;
            paramMapping.Add(end);
            leftDistanceMapping.Add(leftDistanceMapping[leftDistanceMapping.Count - 1] + (lPos - lstartPos).magnitude);
            rightDistanceMapping.Add(rightDistanceMapping[rightDistanceMapping.Count - 1] + (rPos - rstartPos).magnitude);
            return retLen;
        }
        // The first half runs before the second, so entries are appended in increasing parameter
        // order, and its end positions become the second half's start positions.
        retLen = RailDistanceMappingHelper(start, mid, in startPos, lstartPos, rstartPos, out Vector3 midPos, out Vector3 lMidPos, out Vector3 rMidPos);
        return retLen + RailDistanceMappingHelper(mid, end, in midPos, lMidPos, rMidPos, out endPos, out lPos, out rPos);
    }

    /// <summary>
    /// Each control point gets an in/out handle pair along a chord, scaled by
    /// BEZIER_CONSTANT_SMALL. For example, attachPointA (0,0,0) and controlPointB (10,0,0) give
    /// handleA (2,0,0), so controlAIn is controlPointA − (2,0,0) and controlAOut is controlPointA +
    /// (2,0,0).
    /// </summary>
    public static void SetControlPointHandles(in Vector3 attachPointA, in Vector3 controlPointA, in Vector3 controlPointB, in Vector3 attachPointB, out Vector3 controlAIn, out Vector3 controlAOut, out Vector3 controlBIn, out Vector3 controlBOut) {
        Vector3 handleA = (controlPointB - attachPointA) * BEZIER_CONSTANT_SMALL;
        Vector3 handleB = (attachPointB - controlPointA) * BEZIER_CONSTANT_SMALL;
        controlAIn = controlPointA - handleA;
        controlAOut = controlPointA + handleA;
        controlBIn = controlPointB - handleB;
        controlBOut = controlPointB + handleB;
    }

    /// <summary>
    /// Walks from this cable toward its start, one cable per pole, and returns true once a cable's
    /// start end point refers to testRef. The walk returns false at a non-pole start or at a pole
    /// with no other cable, and the visited set ends it if the chain loops back.
    /// </summary>
    public bool IsUpstream(MachineInstanceRef<TransitDepotInstance> testRef) {
        HashSet<uint> visited = new HashSet<uint>();
        TransitCableInstance cur = this;
        while (visited.Add(cur.commonInfo.instanceId)) {
            // This overload compares the machine reference only, not the connection face.
            if (cur.endPoints[0].Equals(testRef)) {
                return true;
            }
            MachineInstanceRef<TransitCableInstance> upstream = cur.GetUpstreamCable();
            if (!upstream.IsValid()) {
                return false;
            }
            cur = upstream.Get();
        }
        return false;
    }

    /// <summary>
    /// Same walk as the depot overload, matching the pole by reference alone.
    /// </summary>
    public bool IsUpstream(MachineInstanceRef<TransitPoleInstance> testRef) {
        HashSet<uint> visited = new HashSet<uint>();
        TransitCableInstance cur = this;
        while (visited.Add(cur.commonInfo.instanceId)) {
            if (cur.endPoints[0].myRef.Equals(testRef.AsGeneric())) {
                return true;
            }
            MachineInstanceRef<TransitCableInstance> upstream = cur.GetUpstreamCable();
            if (!upstream.IsValid()) {
                return false;
            }
            cur = upstream.Get();
        }
        return false;
    }

    /// <summary>
    /// Follows the chain forward (toward endPoints[1]) or backward, appending one summary per cable
    /// whose distance is the running total including that cable; cables of 5 and 7 units give 5 and
    /// then 12. Returns the first depot reached at the chosen end, or a default ref if the chain
    /// stops at a pole with no other cable or revisits a cable. The list is appended to, never
    /// cleared.
    /// </summary>
    public MachineInstanceRef<TransitDepotInstance> GetDepot(bool goForward, ref List<TransitDepotInstance.CableSummary> cables) {
        cables ??= new List<TransitDepotInstance.CableSummary>();
        HashSet<uint> visited = new HashSet<uint>();
        TransitCableInstance cur = this;
        float totalDistance = 0f;
        while (visited.Add(cur.commonInfo.instanceId)) {
            TransitDepotInstance.CableSummary summary = cur.MakeSummary();
            totalDistance += summary.distance;
            summary.distance = totalDistance;
            cables.Add(summary);
            CableEndPoint end = cur.endPoints[goForward ? 1 : 0];
            if (end.type == MachineTypeEnum.TransitDepot) {
                return end.myRef.Cast<TransitDepotInstance>();
            }
            MachineInstanceRef<TransitCableInstance> next = goForward ? cur.GetDownstreamCable() : cur.GetUpstreamCable();
            if (!next.IsValid()) {
                break;
            }
            cur = next.Get();
        }
        return new MachineInstanceRef<TransitDepotInstance>();
    }

    /// <summary>
    /// Returns the other cable on the pole at the start end, found by excluding this cable's own
    /// id; a depot start or missing end points give a default ref.
    /// </summary>
    public MachineInstanceRef<TransitCableInstance> GetUpstreamCable() {
        if (endPoints == null || endPoints[0].type != MachineTypeEnum.TransitPole) {
            return new MachineInstanceRef<TransitCableInstance>();
        }
        return endPoints[0].myRef.GetTyped<TransitPoleInstance>().GetOtherCable(commonInfo.instanceId);
    }

    public MachineInstanceRef<TransitCableInstance> GetDownstreamCable() {
        if (endPoints == null || endPoints[1].type != MachineTypeEnum.TransitPole) {
            return new MachineInstanceRef<TransitCableInstance>();
        }
        return endPoints[1].myRef.GetTyped<TransitPoleInstance>().GetOtherCable(commonInfo.instanceId);
    }

    /// <summary>
    /// Returns the ratio of a side track's length to the centre line's length over the mapping
    /// segment that contains dist; a left segment of 0.9 against a centre of 1.0 gives 0.9 on the
    /// inside of a bend. The search stops at the last segment, so distances past the end use it,
    /// and missing mappings or a zero-length centre give 1.
    /// </summary>
    public float GetInsideCurveRatio(float dist, bool isOnLeft) {
        List<float> distMap = isOnLeft ? leftDistanceMapping : rightDistanceMapping;
        if (distMap == null || distMap.Count < 2) {
            return 1f;
        }
        int i = 0;
        while (i < distMap.Count - 2 && distMap[i + 1] < dist) {
            i++;
        }
        float centerLength = (BezierLine.GetBezierPosition(paramMapping[i + 1], attachPointA, controlPointA, controlPointB, attachPointB) - BezierLine.GetBezierPosition(paramMapping[i], attachPointA, controlPointA, controlPointB, attachPointB)).magnitude;
        return centerLength > 0f ? (distMap[i + 1] - distMap[i]) / centerLength : 1f;
    }

    public Vector3 GetPosForCar(ref float dist, float offset, bool isOnLeft, out Quaternion rot, ref Vector3 prevPos, float thresholdDistSqr) {
        rot = default;
        return default;
    }

    /// <summary>
    /// A reversed traveller measures from the B end, and its left is the cable's right. So the
    /// distance is mirrored against that side's total and the rotation is turned 180 degrees about
    /// up: reversed on the left with rightDistance 10 and dist 3 becomes GetPos(7, false).
    /// </summary>
    public Vector3 GetNonDirectionalPosAlongCable(in float dist, bool isOnLeft, bool isReversed, out Quaternion rot) {
        if (!isReversed) {
            return GetPos(dist, isOnLeft, out rot);
        }
        bool cableSideIsLeft = !isOnLeft;
        Vector3 pos = GetPos((cableSideIsLeft ? leftDistance : rightDistance) - dist, cableSideIsLeft, out rot);
        rot *= Quaternion.Euler(0f, 180f, 0f);
        return pos;
    }

    /// <summary>
    /// Finds the first mapping entry at or beyond targetDistance and interpolates the parameter
    /// linearly within that segment. With distances [0, 4, 8] and parameters [0, 0.5, 1], a
    /// distance of 6 gives InverseLerp 0.5 and so 0.75. Non-positive distances give 0 and distances
    /// past the end give 1; paramMapping must line up index for index with distMapForDir.
    /// </summary>
    public float ConvertDistanceToBezierParameter(float targetDistance, List<float> distMapForDir) {
        if (distMapForDir == null || distMapForDir.Count < 2 || targetDistance <= 0f) {
            return 0f;
        }
        for (int i = 1; i < distMapForDir.Count; i++) {
            if (targetDistance <= distMapForDir[i]) {
                return Mathf.Lerp(paramMapping[i - 1], paramMapping[i], Mathf.InverseLerp(distMapForDir[i - 1], distMapForDir[i], targetDistance));
            }
        }
        return 1f;
    }

    public Vector3 GetPositionOnCable(float orientedDistance, bool isOnLeft, out Vector3 fwd, float offset = 0.5f) {
        fwd = default;
        return default;
    }

    /// <summary>
    /// The tangent is estimated from points 0.01 either side of t, clamped to [0, 1], and a zero
    /// tangent falls back to the identity rotation. Cross(up, forward) points to the traveller's
    /// right, so the left track takes the negative offset, matching RecalculateDistance.
    /// </summary>
    public Vector3 GetPos(float dist, bool isOnLeft, out Quaternion rot) {
        float t = ConvertDistanceToBezierParameter(dist, isOnLeft ? leftDistanceMapping : rightDistanceMapping);
        Vector3 fwd = (BezierLine.GetBezierPosition(Mathf.Min(t + 0.01f, 1f), attachPointA, controlPointA, controlPointB, attachPointB) - BezierLine.GetBezierPosition(Mathf.Max(t - 0.01f, 0f), attachPointA, controlPointA, controlPointB, attachPointB)).normalized;
        rot = fwd == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(fwd);
        Vector3 side = Vector3.Cross(Vector3.up, fwd).normalized * 0.5f;
        return BezierLine.GetBezierPosition(t, attachPointA, controlPointA, controlPointB, attachPointB) + (isOnLeft ? -side : side);
    }

    public void SimUpdate(float dt) {}

    public void OnDestroy(GenericMachineInstanceRef selfRef) {
        List<TransitDepotInstance.CableSummary> cables = null;
        // Finds the depot at each end of the cable chain and notifies it; both walks append to the
        // same summary list.
        foreach (MachineInstanceRef<TransitDepotInstance> depot in new[] { GetDepot(true, ref cables), GetDepot(false, ref cables) }) {
            if (depot.IsValid()) depot.Get().HandleCableChanges(null, new MachineInstanceRef<TransitDepotInstance>());
        }
    }

    public List<ResourceStack> GetAllResourcesOnDeconstruct() => output ?? new List<ResourceStack>();

    /// <summary>
    /// Rounds the cable length up, so 7.2 units gives 8.
    /// </summary>
    public int GetNoTilesCanLift() => Mathf.CeilToInt(distance);

    public void FlipDepotRelationToCable() {
        GenericMachineInstanceRef prevPrimary = primaryDepot;
        primaryDepot = secondaryDepot;
        secondaryDepot = prevPrimary;
    }

    /// <summary>
    /// Prefers the primary depot unless it is the excluded one, then tries the secondary.
    /// depotDistance is this cable's own length whichever is returned, including when none is
    /// found.
    /// </summary>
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

    void IMachineInstance<TransitCableInstance>.CopyFrom(in TransitCableInstance src) => CopyFrom(src);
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

    /// <summary>
    /// Uses exact vector equality, so a point that differs only by rounding will not match.
    /// </summary>
    public bool ConnectsTo(in Vector3 point) => attachPointA == point || attachPointB == point;

    /// <summary>
    /// Reuses the existing lists when present and allocates them only on first use.
    /// </summary>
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

    /// <summary>
    /// Direction in which the curve leaves the A end: from the attach point toward its control
    /// point.
    /// </summary>
    public Vector3 attachNormal => (controlPointA - attachPointA).normalized;

    /// <summary>
    /// Bit i of mask selects the neighbour at gridMin + WorldGrid.gridDirections[i]; the result is
    /// true only if every selected neighbour is in occupiedSpaces. A mask of 0 gives true, bits
    /// beyond the direction count are ignored, and a missing list gives false.
    /// </summary>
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
