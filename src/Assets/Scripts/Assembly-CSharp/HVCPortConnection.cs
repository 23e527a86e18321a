/*
 * Describes a port by grid coordinate, yaw and an integer sub-position. The facing comes from
 * rotating forward by the yaw and rounding to integers. The world position adds the rotated,
 * halved sub-position to the coordinate.
 */
using UnityEngine;

public struct HVCPortConnection
{
    public Vector3Int portCoord;
    public int yawRotation;
    public Vector3Int portDirSubPosInInt;

    public Vector3Int startPortDir
    {
        get { return VectorUtils.V3ToV3Int(VectorUtils.AngleTimesQuaternion(yawRotation) * Vector3.forward); }
    }

    public static HVCPortConnection DEBUG_InitWithGrid(Vector3Int portCoord, int yawRotation)
    {
        return new HVCPortConnection { portCoord = portCoord, yawRotation = yawRotation, portDirSubPosInInt = VectorUtils.FORWARD };
    }

    public Vector3 GetLocalPos()
    {
        // Halving means a unit sub-position moves the point half a grid unit away from portCoord.
        return startPortDir.DirectionRotatedByZAxisQuaternion() * portDirSubPosInInt * 0.5f;
    }

    public Vector3 GetWorldPos()
    {
        // portCoord is used directly as a world position; no grid origin or scale is applied.
        return (Vector3)portCoord + GetLocalPos();
    }
}
