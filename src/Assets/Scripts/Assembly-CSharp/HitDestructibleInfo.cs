/*
 * Marks streamed props as destroyed in the save state, one for each lookup entry. The host runs
 * this through HitDestructibleAction, and other clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class HitDestructibleInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public HitDestructibleInfo() { }

    public PropStreaming.InstanceLookup[] propLookups;

    public int hitStrength;

    public float impactRadius;

    public UnityEngine.Vector3[] impactPos;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        HitDestructibles();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool HitDestructibles()
    {
        // Null or empty lookups return false. Otherwise every entry is marked and true is
        // returned, whatever each mark does.
        if (propLookups == null || propLookups.Length == 0)
        {
            return false;
        }
        for (int i = 0; i < propLookups.Length; i++)
        {
            SaveState.instance.MarkPropDestroyed(propLookups[i]);
        }
        return true;
    }
}
