using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CheatInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public CheatInfo() { }

    public KeyCode keyPressed;
}
