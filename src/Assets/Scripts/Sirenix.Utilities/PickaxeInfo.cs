/*
 * Asset holding pickaxe tuning values and a swing flag. A press marks the pickaxe as swinging and
 * starts a swing on the owner's pickaxe equipment. Unequipping clears the flag.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "EquippableResourceInfo_Pickaxe", menuName = "Resources/Equippable/Equippable Resource Info (Pickaxe)")]
public class PickaxeInfo : EquippableResourceInfo
{
    public int digPower;
    /// <summary>
    /// machineTier lets pickaxe mining be compared on the same ore tier scale that Drills use.
    /// </summary>
    [Tooltip("Used for equivalent ore mining tier to Drills")]
    public int machineTier;
    public bool isSwinging;

    public override void OnHold() { }

    public override void OnPress()
    {
        isSwinging = true;
        owner.equipment.pickaxe.OnSwing();
    }

    public override void OnEquip() { }

    public override void OnUnequip()
    {
        // Clearing here stops an interrupted swing from staying flagged after the item is put
        // away.
        isSwinging = false;
    }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }
}
