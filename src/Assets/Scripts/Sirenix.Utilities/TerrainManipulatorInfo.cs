/*
 * Turns input into terrain manipulator actions. A press, and each hold call routed through
 * OnPress, casts a 100-unit ray from the owner's camera against the interaction default mask and
 * passes any hit to the manipulator's Use. The special input cycles modes.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class TerrainManipulatorInfo : EquippableResourceInfo
{
    public TerrainManipulator terrainManipulator => owner.equipment.GetEquipment<TerrainManipulator>(this);
    public override void OnHold()
    {
        OnPress();
    }

    public override void OnPress()
    {
        if (Physics.Raycast(owner.cam.transform.position, owner.cam.transform.forward, out RaycastHit hit, 100f, owner.interaction.defaultMask))
        {
            terrainManipulator.Use(hit);
        }
    }

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnSelect() { }
    public override void OnDeselect() { }

    public override void OnUpdate(bool isSelected) { }

    public override bool ProcessSpecialInput()
    {
        // Switches to the next manipulator mode and always returns true.
        terrainManipulator.NextMode();
        return true;
    }
}
