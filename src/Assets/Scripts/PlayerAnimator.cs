/*
 * Animator component declaring player animation events such as tool swings and impacts.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    public enum PlayerAnimationEvent {
        PickaxeImpact,
        PickaxeSwing,
        ShovelImpact,
        ShovelSwing,
        FlashlightClick,
        RepairKitSwing,
        RepairKitUse
    }
}
