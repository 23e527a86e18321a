using System;
using UnityEngine;

[Serializable]
public struct AxlePortConnection
{
    public int portIndex;
    public Vector3 connectionPosition;
}
