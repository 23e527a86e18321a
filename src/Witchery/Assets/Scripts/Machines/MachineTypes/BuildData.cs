/*
 * Placement data for one machine: its type, rotation, grid offset and visual offset size. It
 * offers a field-by-field copy and a check that the player holds at least one of the machine's
 * item.
 */
using UnityEngine;

[System.Serializable]
public class BuildData
{
    public MachineTypeEnum machineType;
    public int buildRot;
    public Vector3Int gridOffset;
    public Vector3 visualOffsetSize;

    public BuildData Clone()
    {
        return new BuildData() {
            machineType = machineType,
            buildRot = buildRot,
            gridOffset = gridOffset,
            visualOffsetSize = visualOffsetSize
        };
    }

    public bool CanBuildMachine(bool removeResources, bool forceBuild, string extraString)
    {
        // A forced build skips both the inventory check and the removal.
        if (forceBuild)
            return true;
        var info = MachineManager.instance.GetDefinition(machineType);
        // Fails when the machine type has no definition or the player holds none of its item. With
        // zero items, the method logs and returns false without removing anything.
        if (info == null || Player.instance.inventory.GetResourceCount(info.uniqueId) < 1)
        {
            Debug.Log($"Cannot build {machineType} {extraString}");
            return false;
        }
        // Exactly one item is removed, and only when asked; with removeResources false, the method
        // is a pure check.
        if (removeResources)
            Player.instance.inventory.TryRemoveResources(info.uniqueId, 1);
        return true;
    }

    public GridInfo EmptyPlaceholderGridInfo()
    {
        return new GridInfo(Vector3Int.zero);
    }
}
