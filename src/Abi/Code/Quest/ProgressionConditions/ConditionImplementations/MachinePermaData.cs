/*
 * A ScriptableObject naming a machine by full name and type; GameRuleset.MachineTable matches
 * entries on that name.
 */
using UnityEngine;

public class MachinePermaData : ScriptableObject
{
    public string fullname;
    public MachineTypeEnum type;
}
