using UnityEngine;
using Mirror;

/// <summary>
/// Serializable so Unity can save this class and show it as a field of another component.
/// </summary>
[System.Serializable]
public class MouseCursorBuffer {
    /// <summary>
    /// Currently held type
    /// </summary>
    public int type;

    /// <summary>
    /// Count of stack of held resources.
    /// </summary>
    public int count;

    public bool isActive;

    public int prevCount;
    public int prevType;

    public int pendingCountChange;
    public int desiredCountChange;
    public GenericMachineInstanceRef sourceMachine;
    public int sourceInventoryNum;
    public int sourceSlotNum;

    public float _timeSinceLastIncrementChange = 0f;
}
