using UnityEngine;

public class StreamingManager_Ingame : MonoBehaviour {
    public static StreamingManager_Ingame _instance;

    public static StreamingManager_Ingame Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("StreamingManager_Ingame").AddComponent<StreamingManager_Ingame>();
            }
            return _instance;
        }
    }

    public GameObject visualsParent;

    public void Awake() {
        if (visualsParent == null) {
            visualsParent = new GameObject("MachineVisuals");
            visualsParent.transform.SetParent(transform, false);
        }
    }
}
