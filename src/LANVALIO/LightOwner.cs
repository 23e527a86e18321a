/*
 * Holds serialized lists of chunk collections, lights and fast GI lights, and removes this
 * component from its GameObject on its first Start.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PropStreaming;
using UnityEngine;

public class LightOwner : MonoBehaviour
{
    [HideInInspector] 
    public List<SpawnDataCollection> chunkCollections;

    [HideInInspector]
    public List<Light> knownLights;

    public List<UL_FastGI> knownFastLights;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Destroy(GetComponent<LightOwner>());
    }
}
