using System;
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
}
