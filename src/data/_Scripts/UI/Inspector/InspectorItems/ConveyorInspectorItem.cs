/*
 * Holds the slot widgets, name labels and stats panel that InspectorUI fills in when a conveyor is
 * inspected.
 */
using UnityEngine;
using TMPro;

public class ConveyorInspectorItem : InspectorItem
{
    public override Vector2 inspectorSize => _inspectorSize;
    [SerializeField] public Vector2 _inspectorSize;

    public InventoryResourceSlotUI[] items;
    public TextMeshProUGUI[] itemNames;
    public MachineStats machineStats;

}
