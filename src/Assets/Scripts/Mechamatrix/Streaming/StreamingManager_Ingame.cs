/*
 * Lazily created singleton that tracks which streamed items want drawing, keyed by the type V and
 * an index. AddToQueue and ReleaseFromDisplayList add and remove keys. SetEligibleForDrawing must
 * run after changes to refresh eligibleForDrawing, which is true while any key remains. T and
 * priority do not affect the key.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class StreamingManager_Ingame : MonoBehaviour {
    public static StreamingManager_Ingame _instance;

    public static StreamingManager_Ingame Instance {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            if (_instance == null) {
                // With no Awake here, a scene instance is not picked up; first access builds the
                // manager and a StreamedVisuals child under it.
                _instance = new GameObject("StreamingManager_Ingame").AddComponent<StreamingManager_Ingame>();
                _instance.visualsParent = new GameObject("StreamedVisuals");
                _instance.visualsParent.transform.SetParent(_instance.transform);
            }
            return _instance;
        }
    }

    public GameObject visualsParent;
    public bool eligibleForDrawing;
    public HashSet<(Type, int)> displayList = new HashSet<(Type, int)>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void AddToQueue<T, V>(int index, int priority) {
        // The set keeps one entry per (V, index), so queuing twice and releasing once leaves
        // nothing.
        displayList.Add((typeof(V), index));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ReleaseFromDisplayList<T, V>(int index) {
        displayList.Remove((typeof(V), index));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetEligibleForDrawing() {
        eligibleForDrawing = displayList.Count > 0;
    }
}
