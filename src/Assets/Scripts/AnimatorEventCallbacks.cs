/*
 * Each public method here forwards one animation moment to NetMessages for the local
 * Player.instance. The methods take no arguments, so they can be bound as animation event
 * callbacks. Each tool method sends PlayAnimationEvent with its matching
 * PlayerAnimator.PlayerAnimationEvent value. PlayFootstep instead sends a construction step.
 */
using UnityEngine;

public class AnimatorEventCallbacks : MonoBehaviour
{
     public void OnPickaxeImpact() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.PickaxeImpact); 
    }     

    public void OnPickaxeSwing() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.PickaxeSwing);
    }   

    public void OnShovelImpact() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.ShovelImpact);
    }   

    public void OnShovelSwing() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.ShovelSwing);
    }   


    public void OnFlashlightClick() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.FlashlightClick);
    }       
    
    public void OnRepairKitSwing() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.RepairKitSwing);
    }     
    
    public void OnRepairKitUse() {
        NetMessages.PlayAnimationEvent(Player.instance, PlayerAnimator.PlayerAnimationEvent.RepairKitUse);
    }

    public void PlayFootstep() {
        // Reads the player's equipment.vehicle, so a vehicle must be set; with none, the chained
        // access throws.
        NetMessages.PlayerConstructionStep(Player.instance, Player.instance.equipment.vehicle.gameObject);
    }
}
