/*
 * Declares the rail runner as passive equipment and exposes the owner's rail runner component. All
 * input and lifecycle callbacks are empty.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class RailRunnerInfo : EquippableResourceInfo
{
    public override bool isPassiveEquipment => true;
    public RailRunner railRunner => owner.equipment.railRunner;

    public override void OnEquip() { }

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnUnequip() { }

    public override void OnUpdate(bool isSelected) { }
}
