/*
 * Abstract asset base that gives every subclass an integer id and a guid string.
 */
using UnityEngine;

public abstract class UniqueIdScriptableObject : ScriptableObject
{
    public int uniqueId;
    public string guid;
}
