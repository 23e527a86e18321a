/*
 * Static network message calls for player animation events and construction steps.
 */
using UnityEngine;

public static class NetMessages
{
    public static void PlayAnimationEvent(Player player, PlayerAnimator.PlayerAnimationEvent animationEvent) { }

    public static void PlayerConstructionStep(Player player, GameObject source) { }
}
