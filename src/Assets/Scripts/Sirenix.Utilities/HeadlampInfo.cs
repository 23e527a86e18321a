/*
 * Sends a headlamp toggle request to the server when the item is pressed. A press does nothing
 * while stepIndex is 1 or the owner is dead. Unequipping at step 1 turns the owner's headlamp off.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class HeadlampInfo : EquippableResourceInfo
{
    public int stepIndex;

    public override void OnHold() { }

    public override void OnPress()
    {
        if (stepIndex == 1) return;
        
        if (owner.isDead) return;

        // The toggle flag is true only at step 0, so step 0 asks for on and any other allowed step
        // asks for off.
        equippableItem.owner.ServerEquipmentToggle_RPC(equippableItem.owner.networkedPlayer.netId, stepIndex == 0);
    }

    public override void OnEquip() { }

    public override void OnUnequip()
    {
        if(stepIndex == 1) equippableItem.owner.headlamp.TurnOff();
    }

    public override void OnUpdate(bool isSelected) { }
}
