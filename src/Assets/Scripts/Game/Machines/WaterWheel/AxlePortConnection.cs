using System;
using UnityEngine;

[Serializable]
public struct AxlePortConnection
{
    public int portIndex;
    public Vector3 connectionPosition;
    public AxlePort port;
    public InOutEnum interactDir;
    public GenericMachineInstanceRef connectedMachine;
    public bool connectedToOtherPort;
    public GenericMachineInstanceRef machineReference;
}
