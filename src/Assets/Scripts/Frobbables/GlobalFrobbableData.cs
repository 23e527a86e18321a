/*
 * Per-resource settings for frobbable items: size, pickup spacing, fling forces, rotation, flight
 * and pickup timings, and an animation asset. These mirror the fields of
 * UberPhysics.FlyingObjectEffect.
 */
using UnityEngine;

public class GlobalFrobbableData : ResourceInfo
{
    public float itemWidth;
    public float itemLength;
    public float spaceOnPickupY;
    public float spaceOnPickupXZ;
    public float explosionForce;
    public float explosionForceRandomness;
    public float upForce;
    public float upForceRandomness;
    public float rotationSpeed;
    public float rotationSpeedRandomness;
    public float maxFlyingTime;
    public float delayedPickupTime;
    public float delayedPickupFlyingTime;
    public ScriptableObject animData;
}
