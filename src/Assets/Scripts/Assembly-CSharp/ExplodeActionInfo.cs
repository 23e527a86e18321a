/*
 * Detonates a list of explosives by id. The host reaches Detonate through ExplodeAction, and other
 * clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class ExplodeActionInfo : NetworkActionInfo
{
    public enum Shape : int
    {
        Invalid,
        Line,
        Cuboid,
        Cylinder,
        Sphere
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExplodeActionInfo() { }

    public uint[] explosiveIDs;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        Detonate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Detonate()
    {
        bool detonatedAny = false;
        // Ids that do not resolve to an explosive are skipped. The result is true if at least one
        // detonated, and false for an empty list.
        for (int i = 0; i < explosiveIDs.Length; i++)
        {
            if (MachineManager.instance.GetRefFromId(explosiveIDs[i], out MachineInstanceRef<ExplosiveInstance> explosive) && explosive.typeIndex == MachineTypeEnum.Explosive)
            {
                explosive.Get().Detonate();
                detonatedAny = true;
            }
        }
        return detonatedAny;
    }
}
