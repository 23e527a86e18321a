using UnityEngine;

/// <summary>
/// Component that holds a reference to one transit cable instance.
/// </summary>
public class TransitCableColliderComponent : MonoBehaviour {
    public MachineInstanceRef<TransitCableInstance> instanceRef;
}
