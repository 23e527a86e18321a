/*
 * Keeps the camera's depth texture mode at the chosen value while enabled, in edit mode too, and
 * resets it to None when disabled.
 */
using UnityEngine;

[ExecuteAlways]
[RequireComponent(typeof(Camera))]
public class CameraDepth : MonoBehaviour
{
    public Camera    cam;
    
    [SerializeField] public DepthTextureMode depthTextureMode = DepthTextureMode.None;

    public void OnEnable()
    {
	    if (!cam) cam = GetComponent<Camera>();
        cam.depthTextureMode = depthTextureMode;
    }

    public void OnDisable()
    {
        cam.depthTextureMode = DepthTextureMode.None;
    }
}
