/*
 * Spawn record that pairs a position with the prefab to place there.
 */
using UnityEngine;

namespace PropStreaming
{
    public struct SpawnData
    {
        public Vector3 position;
        public GameObject prefab;
    }
}
