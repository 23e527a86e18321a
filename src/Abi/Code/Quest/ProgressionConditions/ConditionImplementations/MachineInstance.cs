/*
 * A machine record that pairs a full-name string with a Transform.
 */
using UnityEngine;

public class MachineInstance
{
    public string fullname;
    public Transform data;
}
