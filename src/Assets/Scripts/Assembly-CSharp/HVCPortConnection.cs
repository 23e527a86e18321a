using UnityEngine;

public struct HVCPortConnection
{
    public Vector3Int portCoord;
    public int yawRotation;

    public static HVCPortConnection DEBUG_InitWithGrid(Vector3Int portCoord, int yawRotation)
    {
        return new HVCPortConnection { portCoord = portCoord, yawRotation = yawRotation };
    }
}
