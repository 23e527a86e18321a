/*
 * Holds the center and shape values for a pooled prop collider, with references to a box, sphere
 * and capsule collider. The SetSettings overloads write the box, sphere or capsule values.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class StreamedPropCollider : MonoBehaviour
{
    /// <summary>
    /// Because it is NonSerialized, the pool index isn't saved and starts at 0 on an instantiated
    /// copy.
    /// </summary>
    [System.NonSerialized] 
    public int poolIndex;
    public Vector3 currentCenter;
    public Vector3 currentSize;

    public float currentRadius;
    public float currentHeight;
    public int currentDirection;

    public BoxCollider boxCollider;
    public SphereCollider sphereCollider;
    public CapsuleCollider capsuleCollider;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in Vector3 size)
    {
        currentCenter = center;
        currentSize = size;
    }

    /// <summary>
    /// Each overload writes only its own fields, so values from an earlier shape remain; for
    /// example, currentSize survives a sphere call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in float radius)
    {
        currentCenter = center;
        currentRadius = radius;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetSettings(in Vector3 center, in float radius, in float height, in int direction)
    {
        currentCenter = center;
        currentRadius = radius;
        currentHeight = height;
        currentDirection = direction;
    }
}
