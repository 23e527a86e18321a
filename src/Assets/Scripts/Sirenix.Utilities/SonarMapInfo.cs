/*
 * Sonar map asset whose only state is the mapOut flag. Every input, equip and selection callback
 * is empty, so nothing here changes that flag.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "EquippableResourceInfo_SonarMap", menuName = "Resources/Equippable/Equippable Resource Info (Sonar Map)")]
public class SonarMapInfo : EquippableResourceInfo
{
    public bool mapOut;

    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }
}
