using UnityEngine;

public class MachineVisuals<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V> {
    public V myDef;

    public virtual void UpdateVisuals(ref T machineInstance, float dt) {
    }
}
