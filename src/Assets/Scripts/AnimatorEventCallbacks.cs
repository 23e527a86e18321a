using UnityEngine;
using QUARIMEX;
using QUARIMEX.Procedural;

public class AnimatorEventCallbacks : MonoBehaviour
{
     public void OnPickaxeImpact() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.PickaxeImpact); 
    }     

    public void OnPickaxeSwing() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.PickaxeSwing);
    }   

    public void OnShovelImpact() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.ShovelImpact);
    }   

    public void OnShovelSwing() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.ShovelSwing);
    }   


    public void OnFlashlightClick() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.FlashlightClick);
    }       
    
    public void OnRepairKitSwing() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.RepairKitSwing);
    }     
    
    public void OnRepairKitUse() {
        NetMessages.PlayAnimationEvent(Player.localPlayer, PlayerAnimator.PlayerAnimationEvent.RepairKitUse);
    }

    public void PlayFootstep() {
        NetMessages.PlayerConstructionStep(Player.localPlayer, Player.localPlayer.vehicle.gameObject);
    }
}
