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
        if (Player.instance == null || Player.instance.cheats == null || !Player.instance.cheats.enabled)
        {
            return false;
        }
        Debug.Log(string.Format("{0} cheat {1} from {2}", actionType, keyPressed, senderDisplayNameRichText));
        return true;
    }
}
