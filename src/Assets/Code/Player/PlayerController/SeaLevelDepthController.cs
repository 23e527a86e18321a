/*
 * A lazily created singleton holding a sea-level value, which starts at zero until something sets
 * it.
 */
using UnityEngine;

public class SeaLevelDepthController : MonoBehaviour {
    public static SeaLevelDepthController _instance;

    public static SeaLevelDepthController instance {
        get {
            // A destroyed instance compares equal to null, so a new GameObject is made.
            if (_instance == null) {
                _instance = new GameObject("SeaLevelDepthController").AddComponent<SeaLevelDepthController>();
            }
            return _instance;
        }
    }

    public float seaLevel;
}
