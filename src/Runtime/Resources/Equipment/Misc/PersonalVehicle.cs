/*
 * Equipment with an empty OnUpdate, so being active has no per-frame effect.
 */
using UnityEngine;

public class PersonalVehicle : Equipment
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
        
    }

}
