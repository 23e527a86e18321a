/*
 * Stores shovel strength and two swing input flags, which are read together through ReadyForSwing.
 * Its input and lifecycle callbacks are all empty.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class ShovelInfo : EquippableResourceInfo
{
    [SerializeField] public int _strength;
    public bool canTakeQueuedInput;
    public bool shouldTriggerSwing;

    public int strength { get => _strength; }

    public bool ReadyForSwing()
    {
        // Returns true only when queued input is allowed and no swing trigger is already pending.
        // For example, canTakeQueuedInput true with shouldTriggerSwing true gives false.
        return !shouldTriggerSwing && canTakeQueuedInput;
    }

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }
}
