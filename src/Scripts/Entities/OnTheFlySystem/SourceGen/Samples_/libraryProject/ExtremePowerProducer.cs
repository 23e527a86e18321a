/*
 * Keeps a static registry of enabled producer objects keyed by their rounded world position.
 * Enabling adds or replaces the entry, and disabling removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExtremePowerProducer : MonoBehaviour
{
    public static Dictionary<Vector3Int, GameObject> instances;

    public Vector3 myFlowLocalSpaceBegin;
    public Vector3 myFlowLocalSpaceEnd;

    public void OnEnable()
    {
        if (instances == null)
        {
            instances = new Dictionary<Vector3Int, GameObject>();
        }
        // Two producers rounding to the same cell share one key, so the later one overwrites the
        // earlier.
        instances[Vector3Int.RoundToInt(transform.position)] = gameObject;
    }

    public void OnDisable()
    {
        instances?.Remove(Vector3Int.RoundToInt(transform.position));
    }
}
