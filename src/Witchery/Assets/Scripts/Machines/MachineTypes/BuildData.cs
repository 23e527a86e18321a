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
}
