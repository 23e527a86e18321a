using System;
using UnityEngine;

[Serializable]
public struct CableEndPoint
{
    public GenericMachineInstanceRef myRef;
    public bool isFrontConnection;

    public MachineTypeEnum type => default;

    public bool IsValid() => default;

    public void Clear() {}

    public void TrySet(in GenericMachineInstanceRef newRef, bool isFrontConnection = false) {}

    public void Set(in MachineInstanceRef<TransitDepotInstance> newRef) {}

    public void Set(in MachineInstanceRef<TransitPoleInstance> newRef, bool isFrontConnection) {}

    public uint GetSelectedInstanceId() => default;

    public bool Equals(CableEndPoint other) => default;

    public bool IsSameRef(CableEndPoint other) => default;

    public bool Equals(MachineInstanceRef<TransitDepotInstance> newRef) => default;

    public bool Equals(MachineInstanceRef<TransitPoleInstance> newRef, bool isFrontConnection) => default;

    public bool Verify() => default;

    public int GetNumConnections(uint excludingInstance = 0) => default;

    public bool HasFreeConnection(uint excludingInstance = 0) => default;

    public MachineInstanceRef<TransitCableInstance> GetClosestCable(Vector3 hitPos) => default;

    public Vector3 GetCablePt() => default;

    public Vector3 GetControlPoint() => default;

    public Vector3Int GetAttachPoint() => default;
}
