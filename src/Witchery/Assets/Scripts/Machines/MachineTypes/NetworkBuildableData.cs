/*
 * Serializable pair of a start corner cell and a yaw rotation value, both set through the
 * constructor.
 */
using UnityEngine;

[System.Serializable]
public class NetworkBuildableData
{
    public Vector3Int startCorner;
    public int yawRotation;

    public NetworkBuildableData(Vector3Int startCorner, int yawRotation)
    {
        this.startCorner = startCorner;
        this.yawRotation = yawRotation;
    }
}
