/*
 * Holds hidden inspector lists of chunk collections and colliders, and removes this component from
 * its GameObject on its first Start.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PropStreaming;
using UnityEngine;

public class ColliderOwner : MonoBehaviour
{
    [HideInInspector]
    public List<SpawnDataCollection> chunkCollections;

    [HideInInspector]
    public List<Collider> knownColliders;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start() 
    {
        Destroy(GetComponent<ColliderOwner>());
    }
}
