/*
 * A lazily created singleton exposing an InputHandler field; unlike CameraController, it does not
 * set that field itself.
 */
using UnityEngine;

public class UIInputManager : MonoBehaviour
{
    public static UIInputManager _instance;
    public static UIInputManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("UIInputManager").AddComponent<UIInputManager>();
            }
            return _instance;
        }
    }

    public InputHandler playerInput;
}
