using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorInfo : EquippableResourceInfo
{
    public TerrainManipulator terrainManipulator => owner.equipment.GetEquipment<TerrainManipulator>(this);
    public override void OnHold() { }

    public override void OnPress() { }

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }

    public override bool ProcessSpecialInput()
    {
        terrainManipulator.NextMode();
        return true;
    }
}
