/*
 * A trigger zone carrying a serialized zone tag string. Its LateStart and OnPlayerEnter only call
 * the TriggerZone base behaviour and add nothing of their own.
 */
using UnityEngine;
using NaughtyAttributes;

public class PlayerTriggerZone : TriggerZone
{
    [Header("Player Trigger Zone Settings")]
    [TriggerZoneTag]
    [SerializeField] public string zoneTag;

    //--------------------------------------------------------------------------------------------

    public override void LateStart()
    {
        base.LateStart();


    }

    //--------------------------------------------------------------------------------------------

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();

    }

    //--------------------------------------------------------------------------------------------

}
