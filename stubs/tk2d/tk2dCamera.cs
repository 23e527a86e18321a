// Stand-in for 2D Toolkit's tk2dCamera: the 2D camera; nothing is drawn here, the viewport clipping keeps what is set.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    static tk2dCamera s_Instance;

    bool m_ViewportClipping;

    public static tk2dCamera Instance
    {
        get
        {
            if (s_Instance == null) s_Instance = new GameObject("tk2dCamera").AddComponent<tk2dCamera>();
            return s_Instance;
        }
    }

    public void EnableViewportClipping(bool enable) => m_ViewportClipping = enable;
}
