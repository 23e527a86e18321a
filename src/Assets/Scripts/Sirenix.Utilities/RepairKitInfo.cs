/*
 * Carries repair kit state flags. The only active callback is unequip, which clears isSwinging.
 * hasResources is only stored here.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class RepairKitInfo : EquippableResourceInfo
{
    public bool isSwinging;
    public bool hasResources;

    public override void OnEquip() { }

    public override void OnUnequip()
    {
        isSwinging = false;
    }

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }
}
