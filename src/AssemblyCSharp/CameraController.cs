/*
 * A lazily created singleton that caches the shared InputHandler instance in Awake. Awake runs
 * during AddComponent in the getter, before _instance is assigned.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController _instance;
    public static CameraController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("CameraController").AddComponent<CameraController>();
            }
            return _instance;
        }
    }

    public InputHandler playerInput;

    public void Awake()
    {
        playerInput = InputHandler.instance;
    }
}
