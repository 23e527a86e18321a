/*
 * Shows the owner's personal vehicle controller UI while this item is equipped and hides it again
 * on unequip. Press, hold and update do nothing.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class PersonalVehicleInfo : EquippableResourceInfo
{
    public override void OnEquip()
    {
        equippableItem.owner.serverPlayerPersonalVehicleController.SetAllUIActive(true);
    }

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnUnequip()
    {
        equippableItem.owner.serverPlayerPersonalVehicleController.SetAllUIActive(false);
    }

    public override void OnUpdate(bool isSelected) { }
}
