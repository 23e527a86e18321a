/*
 * Serializable data for one axle port link: the port index, a position, the port itself, an in/out
 * direction and whether it joins another port.
 */
using System;
using UnityEngine;

[Serializable]
public partial struct AxlePortConnection
{
    public int portIndex;
    public Vector3 connectionPosition;
    public AxlePort port;
    public InOutEnum interactDir;
    public bool connectedToOtherPort;
}
