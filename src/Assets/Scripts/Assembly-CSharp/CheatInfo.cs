/*
 * Carries the key a player pressed; applying it only logs that no cheat is bound to that key.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CheatInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CheatInfo() { }

    public KeyCode keyPressed;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        ApplyCheat();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ApplyCheat()
    {
        // Logs the action type and key, changes no state and returns false, so CheatAction's
        // ProcessOnHost reports failure.
        Debug.Log(string.Format("{0}: no cheat is bound to {1}", actionType, keyPressed));
        return false;
    }
}
