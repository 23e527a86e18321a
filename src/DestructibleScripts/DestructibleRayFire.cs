/*
 * A destructible that holds a reference to a RayFire rigid component.
 */
using UnityEngine;

public class DestructibleRayFire : Destructible
{
    [SerializeField]
    public RayFire.RayfireRigid rfRigid;
}
