/*
 * Declares stilts as passive equipment and exposes them through the owner's equipment hoverPack
 * slot. All callbacks are empty.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class StiltInfo : EquippableResourceInfo
{
    public override bool isPassiveEquipment => true;
    public Stilts stilts => owner.equipment.hoverPack;
    
    public override void OnEquip() { }

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnUnequip() { }

    public override void OnUpdate(bool isSelected) { }
}
