/*
 * Identifies one end of a transit cable: a reference to the depot or pole it attaches to, plus
 * which face of that machine it uses. TrySet accepts only those two machine types and clears
 * itself for anything else. The query methods read the attached machine to count its used cable
 * slots, pick the nearer of a pole's two cables, or derive the world points where a cable's curve
 * starts and which way it bends.
 */
using System;
using UnityEngine;

[Serializable]
public struct CableEndPoint
{
    public GenericMachineInstanceRef myRef;
    public bool isFrontConnection;

    public MachineTypeEnum type => myRef.typeIndex;

    public bool IsValid() => myRef.IsValid();

    public void Clear() {
        myRef = GenericMachineInstanceRef.INVALID_REFERENCE;
        isFrontConnection = false;
    }

    /// <summary>
    /// Dispatches on the machine type. A depot always ends up front-connected whatever the argument
    /// says, and any other type, including an invalid reference, resets the end point.
    /// </summary>
    public void TrySet(in GenericMachineInstanceRef newRef, bool isFrontConnection = false) {
        if (newRef.typeIndex == MachineTypeEnum.TransitDepot) {
            Set(newRef.Cast<TransitDepotInstance>());
        } else if (newRef.typeIndex == MachineTypeEnum.TransitPole) {
            Set(newRef.Cast<TransitPoleInstance>(), isFrontConnection);
        } else {
            Clear();
        }
    }

    public void Set(in MachineInstanceRef<TransitDepotInstance> newRef) {
        myRef = newRef.AsGeneric();
        isFrontConnection = true;
    }

    public void Set(in MachineInstanceRef<TransitPoleInstance> newRef, bool isFrontConnection) {
        myRef = newRef.AsGeneric();
        this.isFrontConnection = isFrontConnection;
    }

    public uint GetSelectedInstanceId() => IsValid() ? myRef.instanceId : 0;

    /// <summary>
    /// Equality needs both the same machine and the same face, while IsSameRef compares the machine
    /// alone.
    /// </summary>
    public bool Equals(CableEndPoint other) => IsSameRef(other) && isFrontConnection == other.isFrontConnection;

    public bool IsSameRef(CableEndPoint other) => myRef.Equals(other.myRef);

    public bool Equals(MachineInstanceRef<TransitDepotInstance> newRef) => myRef.Equals(newRef.AsGeneric());

    public bool Equals(MachineInstanceRef<TransitPoleInstance> newRef, bool isFrontConnection) => myRef.Equals(newRef.AsGeneric()) && this.isFrontConnection == isFrontConnection;

    public bool Verify() => IsValid() && myRef.Verify();

    /// <summary>
    /// Counts occupied cable slots on the attached machine, skipping any cable whose id equals
    /// excludingInstance. A depot has one slot (cableConn) and a pole has two (upstream and
    /// downstream), so the result is 0–1 or 0–2, and other types give 0.
    /// </summary>
    public int GetNumConnections(uint excludingInstance = 0) {
        if (type == MachineTypeEnum.TransitDepot) {
            ref TransitDepotInstance depot = ref myRef.GetTyped<TransitDepotInstance>();
            return depot.cableConn.IsValid() && depot.cableConn.instanceId != excludingInstance ? 1 : 0;
        }
        if (type == MachineTypeEnum.TransitPole) {
            ref TransitPoleInstance pole = ref myRef.GetTyped<TransitPoleInstance>();
            int count = pole.upstreamCable.IsValid() && pole.upstreamCable.instanceId != excludingInstance ? 1 : 0;
            return count + (pole.downstreamCable.IsValid() && pole.downstreamCable.instanceId != excludingInstance ? 1 : 0);
        }
        return 0;
    }

    /// <summary>
    /// For a pole, only the face this end point uses matters: it is free when that face's cable is
    /// empty or is the excluded one. Other machines need a valid reference and no counted
    /// connection, so a depot with a different cable attached is not free.
    /// </summary>
    public bool HasFreeConnection(uint excludingInstance = 0) {
        if (type == MachineTypeEnum.TransitPole) {
            ref TransitPoleInstance pole = ref myRef.GetTyped<TransitPoleInstance>();
            MachineInstanceRef<TransitCableInstance> sideCable = isFrontConnection ? pole.frontCable : pole.backCable;
            return !sideCable.IsValid() || sideCable.instanceId == excludingInstance;
        }
        return IsValid() && GetNumConnections(excludingInstance) == 0;
    }

    public MachineInstanceRef<TransitCableInstance> GetClosestCable(Vector3 hitPos) {
        if (type == MachineTypeEnum.TransitDepot) {
            return myRef.GetTyped<TransitDepotInstance>().cableConn;
        }
        if (type != MachineTypeEnum.TransitPole) {
            return new MachineInstanceRef<TransitCableInstance>();
        }
        ref TransitPoleInstance pole = ref myRef.GetTyped<TransitPoleInstance>();
        // With zero or one cable attached there is no choice: the valid one is returned, or the
        // invalid downstream ref when both are empty.
        if (!pole.upstreamCable.IsValid() || !pole.downstreamCable.IsValid()) {
            return pole.upstreamCable.IsValid() ? pole.upstreamCable : pole.downstreamCable;
        }
        ref TransitCableInstance up = ref pole.upstreamCable.Get();
        ref TransitCableInstance down = ref pole.downstreamCable.Get();
        // Distance is measured to the midpoint of each cable's straight chord between its attach
        // points, not to the curve. Squared lengths keep the comparison without square roots, and
        // a tie goes to the upstream cable.
        float upDistSqr = ((up.attachPointA + up.attachPointB) * 0.5f - hitPos).sqrMagnitude;
        float downDistSqr = ((down.attachPointA + down.attachPointB) * 0.5f - hitPos).sqrMagnitude;
        return upDistSqr <= downDistSqr ? pole.upstreamCable : pole.downstreamCable;
    }

    /// <summary>
    /// The point is raised by half the machine height: a grid position of (10, 0, 5) with size.y 4
    /// gives (10, 2, 5).
    /// </summary>
    public Vector3 GetCablePt() {
        ref GridInfo gridInfo = ref myRef.GetGridInfo();
        return gridInfo.worldGridPosition + Vector3.up * (gridInfo.size.y * 0.5f);
    }

    public Vector3 GetControlPoint() {
        // Front connections lead out along the machine's rotated forward axis and back connections
        // the opposite way. The control point sits BEZIER_CONSTANT_BIG (2) units out, so the cable
        // leaves the machine straight before it curves.
        Vector3 dir = VectorUtils.AngleTimesQuaternion(myRef.GetGridInfo().rotationIndex) * (isFrontConnection ? Vector3.forward : Vector3.back);
        return GetCablePt() + dir * TransitCableInstance.BEZIER_CONSTANT_BIG;
    }

    /// <summary>
    /// Floors each coordinate, so (10, 2.5, 5) becomes (10, 2, 5); an invalid end point yields the
    /// origin.
    /// </summary>
    public Vector3Int GetAttachPoint() => IsValid() ? Vector3Int.FloorToInt(GetCablePt()) : Vector3Int.zero;
}
