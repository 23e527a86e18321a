/*
 * Lazily created singleton component reached through _instance. It holds queued string data that
 * starts empty and a save-finished flag that starts false.
 */
using UnityEngine;

public class OctreeUpdate : MonoBehaviour
{
    public static OctreeUpdate instanceRef;
    public static OctreeUpdate _instance
    {
        get
        {
            if (instanceRef == null)
            {
                instanceRef = new GameObject("OctreeUpdate").AddComponent<OctreeUpdate>();
            }
            return instanceRef;
        }
    }

    public string queuedData = string.Empty;
    public bool currentSaveStateFinished;
}

