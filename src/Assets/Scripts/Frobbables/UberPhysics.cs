/*
 * Groups flying object effect settings with a pooled flying object component.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class UberPhysics
{
    public struct FlyingObjectEffect
    {
        public float spaceY;
        public float spaceXZ;
        public float explosionForce;
        public float explosionForceRandomness;
        public float upForce;
        public float upForceRandomness;
        public float rotationSpeed;
        public float rotationSpeedRandomness;
        public float maxFlyingTime;
        public float delayedPickupTime;
        public float delayedPickupFlyingTime;
        public ScriptableObject animDataAsset;
    }

    public class FlyingObject : MonoBehaviour
    {
        public static readonly Stack<FlyingObject> pool = new Stack<FlyingObject>();
        public static readonly List<FlyingObject> activeObjects = new List<FlyingObject>();

        public bool isPickup;
        public int mpServerNetId;
        public FlyingObjectEffect newFlyingObjectEffect;
        public float currentResourceQuantity;
        public float frobForce;
        public int oreType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FlyingObject RequestFromPool()
        {
            // An empty pool creates a new GameObject named "FlyingObject". Otherwise the most
            // recently pushed object is reused, still in whatever state it was left in.
            return pool.Count > 0 ? pool.Pop() : new GameObject(nameof(FlyingObject)).AddComponent<FlyingObject>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CreateFlyingObject()
        {
            // Activation and registration happen together. The list does not check for duplicates,
            // so calling this twice lists the object twice.
            gameObject.SetActive(true);
            activeObjects.Add(this);
        }
    }
}
