/*
 * Component marking a machine as default or container and holding its data.
 */
using UnityEngine;

public class MachineEntity : MonoBehaviour
{
    public MachineType type;
    public MachineData data;

    public enum MachineType
    {
        Default,
        Container
    }
}
